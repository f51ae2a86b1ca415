/*
 * Slides a sticker tray by tweening this button's parent between a closed y of -84 and an open y
 * of 47, rotating the arrow to match and playing a slide sound. _isMoveDown holds the direction of
 * the next slide. CallSlideBar hooks OnFinishedMove, which flips that flag and enables the trash
 * can only while the tray is open. The button also passes select and deselect on to the trash can
 * and swaps the frame sprite.
 */
using UnityEngine;
using System.Collections;

public class UIStickerBarButton : UIButtonReceiver {

	private const float START_Y = -84f;
	private const float END_Y = 47f;
	private const float START_Z_ANGLE = 180f;
	private const float END_Z_ANGLE = 0f;

    public UISprite frame;
    public UISprite arrow;
    public UITrashCan trashCan;

	private bool _isMoveDown;
	public bool isMoveDown { get { return _isMoveDown; } }

	/// <summary>
	/// Any y other than exactly START_Y counts as open, including every point of a slide in
	/// progress.
	/// </summary>
	public bool isOpened { get{ return _parent.localPosition.y != START_Y ? true : false; } }

	private Transform _parent;
    private TweenPosition _tweenPosition;

	public float GetYPosition(bool isClose){
		if (isClose)
			return START_Y;
		else
			return END_Y;
	}

	private void OnFinishedMove() {
		EventDelegate.Remove(_tweenPosition.onFinished, OnFinishedMove);
		// Trace from closed: a click slides the tray up, then the flag flips to true and the trash
		// can is enabled. The next click slides it down, resets the frame, flips the flag to false
		// and disables the trash can.
		if(_isMoveDown && frame.spriteName != "stickerFrame"){
			frame.spriteName = "stickerFrame";
		}
		_isMoveDown = !_isMoveDown;
        trashCan.enabled = _isMoveDown;
	}

	protected override void Awake ()
	{
		base.Awake ();

		_parent = transform.parent;
		arrow.transform.eulerAngles = new Vector3(0f, 0f, START_Z_ANGLE);

		Vector3 pos = _parent.localPosition;
		pos.y = START_Y;
		_parent.localPosition = pos;
	}

    protected override IEnumerator Start()
    {
		_isMoveDown = false;

		yield return StartCoroutine(base.Start());
        yield return SceneManager.Instance.sync();
    }

    protected override void OnClick()
    {
		if (isEnabled) {
			base.OnClick ();

			CallSlideBar(.25f);
		}
		
    }

    public float SelectedTrashCan()
    {
        trashCan.OnSelected();
        return trashCan.selectedTime;
     }

    public float DeselectedTrashCan()
    {
        trashCan.OnDeselected();
        return trashCan.selectedTime;
    }

    public void ChangeFrame()
    {
        frame.spriteName = "stickerFrameHi";
    }

    public void ResetChangeFrame()
    {
        frame.spriteName = "stickerFrame";
    }

	/// <summary>
	/// This does not hook OnFinishedMove, so the flag stays false and the trash can's enabled state
	/// is left as it was. The caller receives the tween instead.
	/// </summary>
	public TweenPosition OpenTray(){
		_isMoveDown = false;
		return SlideBar(.25f);
	}

    public void CloseTray()
    {
        _isMoveDown = true;
		CallSlideBar(.25f);
	}

	private TweenPosition SlideBar(float time){
		Vector3 pos = _parent.localPosition;

		if (_isMoveDown) {
			AudioManager.Play("StickerPages/TraySlide-DOWN_SFX_01", SoundType.SFX);
			arrow.transform.eulerAngles = new Vector3(0f, 0f, START_Z_ANGLE);
			pos.y = START_Y;
		} else {
			AudioManager.Play("StickerPages/TraySlide-UP_SFX_01", SoundType.SFX);
			arrow.transform.eulerAngles = new Vector3(0f, 0f, END_Z_ANGLE);
			pos.y = END_Y;
		}

		return TweenPosition.Begin (_parent.gameObject, time, pos);
	}

	public void CallSlideBar(float time){
		_tweenPosition = SlideBar (time);
		EventDelegate.Add (_tweenPosition.onFinished, OnFinishedMove, true);
	}
}
