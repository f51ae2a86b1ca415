// Stand-in for NGUI 3.x UIButtonColor: tweens the target widget's colour on hover / press / disable.
using UnityEngine;

public class UIButtonColor : UIWidgetContainer
{
	public GameObject tweenTarget;
	public Color hover = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);
	public Color pressed = new Color(183f / 255f, 163f / 255f, 123f / 255f, 1f);
	public Color disabledColor = Color.grey;
	public float duration = 0.2f;

	protected Color mColor;
	protected bool mInitDone = false;

	// the target's colour when it is neither hovered nor pressed
	public Color defaultColor
	{
		get { if (!mInitDone) OnInit(); return mColor; }
		set { if (!mInitDone) OnInit(); mColor = value; }
	}

	public virtual bool isEnabled { get { return enabled; } set { enabled = value; } }

	protected virtual void OnInit()
	{
		mInitDone = true;
		if (tweenTarget == null) tweenTarget = gameObject;
		UIWidget w = tweenTarget.GetComponent<UIWidget>();
		mColor = w != null ? w.color : Color.white;
	}

	protected virtual void Awake() { if (!mInitDone) OnInit(); }

	protected virtual void OnHover(bool isOver)
	{
		if (isEnabled && tweenTarget != null) TweenColor.Begin(tweenTarget, duration, isOver ? hover : defaultColor);
	}

	protected virtual void OnPress(bool isPressed)
	{
		if (isEnabled && tweenTarget != null) TweenColor.Begin(tweenTarget, duration, isPressed ? pressed : defaultColor);
	}

	// tweens to the normal or the disabled colour
	protected void UpdateColor(bool shouldBeEnabled)
	{
		if (!mInitDone) OnInit();
		TweenColor.Begin(tweenTarget, duration, shouldBeEnabled ? defaultColor : disabledColor);
	}
}
