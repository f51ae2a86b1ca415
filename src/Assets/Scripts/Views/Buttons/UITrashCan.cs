/*
 * A trash can on the sticker tray that tweens into and out of a highlight in 0.2 seconds. When
 * clicked, it stops other audio, plays a voice-over and opens the erase popup. The sticker bar
 * calls OnSelected and OnDeselected and reads selectedTime to time its own steps.
 */
using UnityEngine;
public class UITrashCan : UIButtonReceiver {

	public GameObject background;

	private const float SELECTED_TIME = 0.2f;

    public float selectedTime { get { return SELECTED_TIME; } }

	public Color selectedBgColor = Color.white;
	public Vector3 selectedScale = Vector3.one;

	private Color _normalColor;
	private Vector3 _normalScale = Vector3.one;

    private UIButtonScale _uiButtonScale;

	private bool _isSetUp = false;

    protected override void Awake()
    {
        base.Awake();
        _uiButtonScale = GetComponent<UIButtonScale>();
    }

	/// <summary>
	/// Captures the resting color and scale once, on first enable, as the targets for OnDeselected.
	/// </summary>
	void OnEnable(){
		if(!_isSetUp){
			_isSetUp = true;
			_normalColor = _uiButton.defaultColor;
			_normalScale = transform.localScale;
		}
	}

	protected override void OnClick(){
		if (isEnabled) {
			base.OnClick ();

            UIRoot.Broadcast("ResetEventTimer");
            // Voice-over, sound effects and the queue are all cleared first so that the prompt
            // plays alone.
            AudioManager.StopSoundOfType(SoundType.VO);
            AudioManager.StopSoundOfType(SoundType.SFX);
            AudioManager.StopAndClearQueue();
            AudioManager.Play("StickerPages/GBW_ST_12", SoundType.VO);

            _sceneManager.ShowPopup (POPUP.ERASE);
		}
	}

	public override void OnSelected () {
		TweenColor.Begin(background, SELECTED_TIME, selectedBgColor);
		TweenScale.Begin (gameObject, SELECTED_TIME, selectedScale);
	}

	public void OnDeselected () {
		TweenColor.Begin(background, SELECTED_TIME, _normalColor);
		TweenScale.Begin (gameObject, SELECTED_TIME, _normalScale);
	}
}
