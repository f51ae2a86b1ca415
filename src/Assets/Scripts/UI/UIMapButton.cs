/*
 * Map button. A click cancels this button's pending coroutines. In a minigame it also writes a log
 * line, stops the tutorial and raises MAP, and in all cases it then changes to the map scene.
 * OnSelected gives the same highlight-and-revert as the other shortcut buttons.
 */
using UnityEngine;
using System.Collections;

public class UIMapButton : UIButtonReceiver {
    public bool isMiniGame = false;
    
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
    
    private float _waitTime = 3.0f;
    /// <summary>
    /// Assigning 3.0 stores 2.6, and reads return the stored value.
    /// </summary>
    public float waitTime { get { return _waitTime; } set { _waitTime = value - 0.4f; } }
    
    protected override void OnClick() {
        if (isEnabled) {        
            base.OnClick();
            // Stops a pending WaitForNonSelected so its revert tweens do not start after the scene
            // change begins.
            StopAllCoroutines();
            if (isMiniGame) {
                CrashlyticsManager.Log("Map Button Pressed");
                TutorialManager.Instance.StopTutorial();
                OnEventClick(MINIGAME_BUTTON.MAP);
            }
            _sceneManager.ChangeGameScene(GAME_SCENE.MAP);
        }
    }
    
    protected override void Awake() {
        base.Awake();
        _uiButtonScale = GetComponent<UIButtonScale>();
    }
    
    void OnEnable() {
        if (!_isSetUp) {
            _isSetUp = true;
            _normalColor = _uiButton.defaultColor;
            _normalScale = transform.localScale;
            _frameColor = frame.color;
            // The animation list data is cleared only on the first enable, together with capturing
            // the normal look.
            ListAnimationData.Instance.Clear();
        }
    }
    
    public override void OnSelected() {
        TweenColor.Begin(background, FADE_TIME, selectedBGColor);
        TweenColor.Begin(frame.gameObject, FADE_TIME, selectedFrameColor);
        _scale = TweenScale.Begin(gameObject, FADE_TIME, selectedScale);
        EventDelegate.Add(_scale.onFinished, OnfinishedSelected, true);
    }
    
    private void OnfinishedSelected() {
        EventDelegate.Remove(_scale.onFinished, OnfinishedSelected);
        StartCoroutine(WaitForNonSelected());
    }
    
    private IEnumerator WaitForNonSelected() {
        // Holds the highlight for _waitTime seconds, which is 3.0 unless waitTime was set, then
        // tweens back over FADE_TIME.
        yield return new WaitForSeconds(_waitTime);
        TweenColor.Begin(background, FADE_TIME, _normalColor);
        TweenColor.Begin(frame.gameObject, FADE_TIME, _frameColor);
        TweenScale.Begin(gameObject, FADE_TIME, _normalScale);
        yield return SceneManager.Instance.sync();
    }
}
