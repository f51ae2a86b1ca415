/*
 * Button that opens the device camera. A click locks this button, the linked gallery button and
 * the popup, and stops the tutorial and audio. It then plays a voice clip and launches the camera
 * after the returned delay. The photo result arrives through bridge events, subscribed only while
 * enabled, and goes to the base image handlers, which unlock the popup. OnSelected gives the same
 * timed highlight as the other shortcut buttons, but only while isEnabled.
 */
using UnityEngine;
using System.Collections;

public class UICameraPhotoButton : UIButtonReceiver {

    public Color selectedBGColor = Color.white;
    public Color selectedFrameColor = Color.white;
    public Vector3 selectedScale = Vector3.one;
    
    public UIGalleryButton galleryButton;
    
    private Vector3 _normalScale = Vector3.one;
    public UIWidget frame;
    public GameObject background;
    private TweenScale _scale;
    private UIButtonScale _uiButtonScale;
    
    private Color _normalColor;
    private Color _frameColor;
    
    private bool _isSetUp = false;
    private float _waitTime = 3.0f;
    /// <summary>
    /// The setter stores 0.4 s less than it is given. Setting 3.0 makes the highlight hold 2.6 s,
    /// and the getter then returns 2.6.
    /// </summary>
    public float waitTime { get { return _waitTime; } set { _waitTime = value - 0.4f; } }
    
    public override void SetEnableButton(bool isEnabled) {
        base.SetEnableButton(isEnabled);
    }

    protected override void OnClick() {
        if (isEnabled) {
            base.OnClick();
            if (galleryButton != null) {
                galleryButton.isEnabled = false;
            }
            isEnabled = false;
            _sceneManager.currentPopup.DisableButtons();
            // Turns this component back on after the disable calls above. While it is disabled,
            // OnDisable keeps the photo-return handlers detached, so the camera result would not
            // reach OnEventImageLoaded.
            enabled = true;
            
            TutorialManager.Instance.StopTutorial();
            AudioManager.StopAndClearQueue();
            AudioManager.StopSoundOfType(SoundType.VO);
            TrackingManager.TrackCustomEvent("new_photo_button");
			// The value returned by Play is used as the wait before the camera opens.
			float time = AudioManager.Play("PhotoSticker/GBW_PG_04");
            StartCoroutine(WaitForSound(time));
        }
    }

	private IEnumerator WaitForSound(float seconds) {
		yield return new WaitForSeconds(seconds);
		AndroidBridgeManager.Instance.LaunchCamera();
        yield return SceneManager.Instance.sync();
	}
    
    protected override void Awake() {
        base.Awake();
        _uiButtonScale = GetComponent<UIButtonScale>();
    }
    
    /// <summary>
    /// These subscriptions are paired with removals in OnDisable, so each enable adds one handler
    /// per event.
    /// </summary>
    void OnEnable() {
        AndroidBridgeManager.photoReturnSucceededEvent += OnEventImageLoaded;
        AndroidBridgeManager.photoReturnCanceledEvent += OnEventImageCancelled;
        AndroidBridgeManager.photoReturnFailedEvent += OnEventImageFailed;
        
        if (!_isSetUp) {
            _isSetUp = true;
            _normalColor = _uiButton.defaultColor;
            _normalScale = transform.localScale;
            _frameColor = frame.color;
        }
    }
    
    void OnDisable() {
        AndroidBridgeManager.photoReturnSucceededEvent -= OnEventImageLoaded;
        AndroidBridgeManager.photoReturnCanceledEvent -= OnEventImageCancelled;
        AndroidBridgeManager.photoReturnFailedEvent -= OnEventImageFailed;
    }
    
    public override void OnSelected() {
        if (isEnabled) {
            TweenColor.Begin(background, FADE_TIME, selectedBGColor);
            TweenColor.Begin(frame.gameObject, FADE_TIME, selectedFrameColor);
            _scale = TweenScale.Begin(gameObject, FADE_TIME, selectedScale);
            EventDelegate.Add(_scale.onFinished, OnfinishedSelected, true);
        }
    }
    
    private void OnfinishedSelected() {
        EventDelegate.Remove(_scale.onFinished, OnfinishedSelected);
        StartCoroutine(WaitForNonSelected());
    }
    
    private IEnumerator WaitForNonSelected() {
        yield return new WaitForSeconds(_waitTime);
        TweenColor.Begin(background, FADE_TIME, _normalColor);
        TweenColor.Begin(frame.gameObject, FADE_TIME, _frameColor);
        TweenScale.Begin(gameObject, FADE_TIME, _normalScale);
        yield return SceneManager.Instance.sync();
    }
}
