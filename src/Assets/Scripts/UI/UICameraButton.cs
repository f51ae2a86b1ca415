/*
 * Camera shortcut button. A click resets the UI event timer and, when a high-five animation
 * exists, plays a click sound and starts that animation in camera state. OnSelected highlights the
 * button by tweening its colors and scale. When the scale tween ends, it holds for three seconds
 * and tweens back to the values saved on first enable.
 */
using UnityEngine;
using System.Collections;

public class UICameraButton : UIButtonReceiver {

    public Color selectedBGColor = Color.white;
    public Color selectedFrameColor = Color.white;
    public Vector3 selectedScale = Vector3.one;
    
    private Vector3 _normalScale = Vector3.one;
    public UIWidget frame;
    public GameObject background;
    private TweenScale _scale;
    private UIButtonScale _uiButtonScale;
    
    private Color _normalColor;
    private Color _frameColor;
    
    private bool _isSetUp = false;
    
    protected override void OnClick() {
        if (isEnabled) {
            base.OnClick();
            
            UIRoot.Broadcast("ResetEventTimer");
            
            if (SceneManager.Instance.hiFiveAnimation != null) {
                AudioManager.Play("StickerPages/SP_camera_button", SoundType.SFX);
                SceneManager.Instance.hiFiveAnimation.StartAnimation(SHOW_STATE.CAMERA);
            }
        
        }
    }

    protected override void Awake() {
        base.Awake();
        _uiButtonScale = GetComponent<UIButtonScale>();
    }
    
    /// <summary>
    /// Normal colors and scale are captured only on the first enable, so a later enable during a
    /// highlight cannot record the selected look as normal. This requires a UIButton on this object
    /// and an assigned frame.
    /// </summary>
    void OnEnable() {
        if (!_isSetUp) {
            _isSetUp = true;
            _normalColor = _uiButton.defaultColor;
            _normalScale = transform.localScale;
            _frameColor = frame.color;
        }
    }
    
    public override void OnSelected() {
        TweenColor.Begin(background, FADE_TIME, selectedBGColor);
        TweenColor.Begin(frame.gameObject, FADE_TIME, selectedFrameColor);
        _scale = TweenScale.Begin(gameObject, FADE_TIME, selectedScale);
        // The third argument registers the callback as one-shot.
        EventDelegate.Add(_scale.onFinished, OnfinishedSelected, true);
    }
    
    private void OnfinishedSelected() {
        EventDelegate.Remove(_scale.onFinished, OnfinishedSelected);
        StartCoroutine(WaitForNonSelected());
    }
    
    private IEnumerator WaitForNonSelected() {
        yield return new WaitForSeconds(3.0f);
        TweenColor.Begin(background, FADE_TIME, _normalColor);
        TweenColor.Begin(frame.gameObject, FADE_TIME, _frameColor);
        TweenScale.Begin(gameObject, FADE_TIME, _normalScale);
    }
}
