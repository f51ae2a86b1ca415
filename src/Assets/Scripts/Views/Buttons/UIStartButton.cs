/*
 * A start button that plays a highlight when selected and switches to the intro game scene on
 * click. OnSelected tweens the background color and the scale. When the scale tween ends, a
 * coroutine waits 2 seconds and tweens both back to their normal values.
 */
using System.Collections;
using UnityEngine;
public class UIStartButton : UIButtonReceiver {

    public GameObject background;

    private TweenScale _scale;

    public Color selectedBGColor = Color.white;
    public Vector3 selectedScale = Vector3.one;

    private Color _normalColor;
    private Vector3 _normalScale;

    private bool _isSetup = false;

    /// <summary>
    /// Normal color and scale are captured once, on the first enable, so a later enable in the
    /// middle of a tween cannot overwrite them.
    /// </summary>
    void OnEnable(){
        if(!_isSetup){
            _isSetup = true;
            _normalColor = _uiButton.defaultColor;
            _normalScale = transform.localScale;
        }
    }

	public override void OnSelected () {
        TweenColor.Begin(background, FADE_TIME, selectedBGColor);
		_scale = TweenScale.Begin (gameObject, FADE_TIME, selectedScale);
		EventDelegate.Add(_scale.onFinished, OnfinishedSelected, true);
	}

	private void OnfinishedSelected() {
		EventDelegate.Remove (_scale.onFinished, OnfinishedSelected);
		StartCoroutine(WaitForNonSelected());
	}

	private IEnumerator WaitForNonSelected(){
		yield return new WaitForSeconds(2f);
		TweenColor.Begin(background, FADE_TIME, _normalColor);
		TweenScale.Begin (gameObject, FADE_TIME, _normalScale);

        yield return SceneManager.Instance.sync();
    }

    protected override void OnClick()
    {
		if (isEnabled) {
			base.OnClick ();

			_sceneManager.ChangeGameScene(GAME_SCENE.INTRO);
		}
   }
}
