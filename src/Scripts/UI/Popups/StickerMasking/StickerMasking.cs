/*
 * Lets the user pan, scale and rotate the photo on a mesh, keeping it within limits. Pan is
 * handled by hand: the pan handler disables Transformer2D and stores a clamped target position,
 * which Update applies. Scale and rotate re-enable Transformer2D. When a scale gesture ends, the
 * position limits are recomputed and the target is clamped again. Nothing is clamped until
 * Initialize has run; the loader calls it after sizing the object to the image.
 */
using UnityEngine;
using TouchScript.Gestures;
using TouchScript.Behaviors;

[RequireComponent (typeof(BoxCollider))]
[RequireComponent (typeof(PanGesture))]
[RequireComponent (typeof(ScaleGesture))]
[RequireComponent (typeof(Transformer2D))]
public class StickerMasking : MonoBehaviour {
    public Mesh mask;
    private Material _material;
    private PanGesture _panGesture;
    private ScaleGesture _scaleGesture;
    private RotateGesture _rotateGesture;
    private Transformer2D _transformer2d;
    private UIRoot _uiRoot;

    private BoxCollider _boxCollider;
    /// <summary>
    /// Scale bounds relative to the scale at Initialize time, not absolute values.
    /// </summary>
    private Vector3 _minScale = new Vector3 (0.2f, 0.2f, 1f);
    private Vector3 _maxScale = new Vector3 (1.5f, 1.5f, 1f);
    private Vector2 _limitMinScreen;
    private Vector2 _limitMaxScreen;
    private Vector3 _newPosition;
    private Vector3 _localSize = Vector3.one;
    private Vector3 _minSize = Vector3.one;
    private Vector3 _maxSize = Vector3.one;
    /// <summary>
    /// Keeps Update from clamping or moving the object until Initialize sets up the limits.
    /// </summary>
    private bool _isStart;

    /// <summary>
    /// Relies on the fields Awake fills. RotateGesture isn't a required component, so the object
    /// must carry one for this subscription to work.
    /// </summary>
    void OnEnable () {
        _panGesture.StateChanged += OnPanGesture;
        _scaleGesture.StateChanged += OnScaleGesture;
        _rotateGesture.StateChanged += OnRotateGesture;
    }

    void OnDisable () {
        _panGesture.StateChanged -= OnPanGesture;
        _scaleGesture.StateChanged -= OnScaleGesture;
        _rotateGesture.StateChanged -= OnRotateGesture;
        // Destroys whatever texture the shared material holds, including one the loader assigned.
        Destroy (_material.mainTexture);
        _material.mainTexture = null;
    }

    private void OnPanGesture (object sender, TouchScript.Events.GestureStateChangeEventArgs e) {
        if (_transformer2d.enabled) {
            _transformer2d.enabled = false;
        }
        int touchCount = Input.touchCount;
        // Only single-touch pans move the object; with no touches, touchCount is 0 and the pan
        // does nothing. The delta is added to the current position and clamped to the limits.
        // Ended and Cancelled keep the last target.
        if (touchCount == 1) {
            switch (e.State) {
                case Gesture.GestureState.Began:
                case Gesture.GestureState.Changed:
                    PanGesture gesture = sender as PanGesture;
                    Vector3 delta = gesture.LocalDeltaPosition;
                    _newPosition = transform.localPosition + delta;
                    _newPosition.x = Mathf.Clamp (_newPosition.x, _limitMinScreen.x, _limitMaxScreen.x);
                    _newPosition.y = Mathf.Clamp (_newPosition.y, _limitMinScreen.y, _limitMaxScreen.y);
                    _newPosition.z = transform.localPosition.z;
                    break;
                case Gesture.GestureState.Ended:
                case Gesture.GestureState.Cancelled:
                    break;
            }
        }
    }

    private void OnRotateGesture (object sender, TouchScript.Events.GestureStateChangeEventArgs e) {
        if (!_transformer2d.enabled) {
            _transformer2d.enabled = true;
        }
    }

    /// <summary>
    /// The limits scale with the object, so they are rebuilt only once the gesture finishes. The
    /// position that Transformer2D produced is then clamped into them.
    /// </summary>
    private void OnScaleGesture (object sender, TouchScript.Events.GestureStateChangeEventArgs e) {
        if (!_transformer2d.enabled) {
            _transformer2d.enabled = true;
        }
        switch (e.State) {
            case Gesture.GestureState.Began:
            case Gesture.GestureState.Changed:
                break;
            case Gesture.GestureState.Ended:
            case Gesture.GestureState.Cancelled:
                SetupLocalSize ();
                _newPosition = transform.localPosition;
                _newPosition.x = Mathf.Clamp (_newPosition.x, _limitMinScreen.x, _limitMaxScreen.x);
                _newPosition.y = Mathf.Clamp (_newPosition.y, _limitMinScreen.y, _limitMaxScreen.y);
                _newPosition.z = transform.localPosition.z;
                break;
        }
    }

    void Awake () {
        _panGesture = GetComponent<PanGesture> ();
        _scaleGesture = GetComponent<ScaleGesture> ();
        _rotateGesture = GetComponent<RotateGesture> ();
        _transformer2d = GetComponent<Transformer2D> ();
        _boxCollider = GetComponent<BoxCollider> ();
        _uiRoot = gameObject.GetComponentInParents<UIRoot> ();
        _material = GetComponent<MeshRenderer> ().sharedMaterial;
    }

    // Use this for initialization
    void Start () {
        _newPosition = transform.localPosition;
    }

    // Update is called once per frame
    void Update () {
        // Compares squared magnitudes, so an out-of-range scale is replaced by the whole min or
        // max vector rather than clamped axis by axis. Position is overwritten every frame, so it
        // changes only through the pan handler or the clamp at scale end.
        if (_isStart) {
            if (transform.localScale.sqrMagnitude > _maxSize.sqrMagnitude) {
                transform.localScale = _maxSize;
            } else if (transform.localScale.sqrMagnitude < _minSize.sqrMagnitude) {
                transform.localScale = _minSize;
            }
            transform.localPosition = _newPosition;
        }
    }

    /// <summary>
    /// Centers the object at z -1 and clears its rotation. For an initial scale of (1000, 500, 1)
    /// the bounds become (200, 100, 1) and (1500, 750, 1).
    /// </summary>
    public void Initialize () {
        transform.localPosition = new Vector3 (0, 0, -1f);
        transform.rotation = Quaternion.identity;
        _newPosition = transform.localPosition;
        _minSize = new Vector3 (_minScale.x * transform.localScale.x, _minScale.y * transform.localScale.y, _minScale.z * transform.localScale.z);
        _maxSize = new Vector3 (_maxScale.x * transform.localScale.x, _maxScale.y * transform.localScale.y, _maxScale.z * transform.localScale.z);
        SetupLocalSize ();
        _isStart = true;
    }

    /// <summary>
    /// Each limit is ±0.75 of the collider size times the scale times the mask width times the UI
    /// root scale. For example, collider 1, scale 1000, mask 1 and root 0.002 give ±1.5.
    /// </summary>
    private void SetupLocalSize () {
        _localSize = transform.localScale;
        _limitMinScreen.x = _boxCollider.size.x * _localSize.x * (mask.bounds.size.x * _uiRoot.transform.localScale.x) * -0.75f;
        _limitMaxScreen.x = _boxCollider.size.x * _localSize.x * (mask.bounds.size.x * _uiRoot.transform.localScale.x) * 0.75f;
        _limitMinScreen.y = _boxCollider.size.y * _localSize.y * (mask.bounds.size.y * _uiRoot.transform.localScale.y) * -0.75f;
        _limitMaxScreen.y = _boxCollider.size.y * _localSize.y * (mask.bounds.size.y * _uiRoot.transform.localScale.y) * 0.75f;
    }

}
