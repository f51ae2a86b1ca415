// Stand-in for NGUI 3.x UIScrollView: a panel whose content is dragged by UIDragScrollView children; moving it shifts the panel and
// its clip offset the other way; onDragFinished fires on release. No momentum, no scroll bars.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical, Unrestricted, Custom }
	public delegate void OnDragFinished();

	public Movement movement = Movement.Horizontal;
	public Vector2 customMovement = new Vector2(1f, 0f);
	public OnDragFinished onDragFinished;

	Vector3 mStartPos;
	Vector2 mStartClip;
	bool mStarted;
	bool mPressed;

	public UIPanel panel { get { return GetComponent<UIPanel>(); } }
	public bool canMoveHorizontally { get { return movement != Movement.Vertical && !(movement == Movement.Custom && customMovement.x == 0f); } }
	public bool canMoveVertically { get { return movement != Movement.Horizontal && !(movement == Movement.Custom && customMovement.y == 0f); } }

	void Awake() { Remember(); }

	void Remember()
	{
		if (mStarted) return;
		mStarted = true;
		mStartPos = transform.localPosition;
		UIPanel p = panel;
		mStartClip = p != null ? p.clipOffset : Vector2.zero;
	}

	// moves the content by a local offset, keeping the clip region in place
	public void MoveRelative(Vector3 relative)
	{
		Remember();
		transform.localPosition += relative;
		UIPanel p = panel;
		if (p != null) p.clipOffset = new Vector2(p.clipOffset.x - relative.x, p.clipOffset.y - relative.y);
	}

	// back to where the content started
	public void ResetPosition()
	{
		Remember();
		SpringPanel sp = GetComponent<SpringPanel>();
		if (sp != null) sp.enabled = false;
		MoveRelative(mStartPos - transform.localPosition);
		UIPanel p = panel;
		if (p != null) p.clipOffset = mStartClip;
	}

	public void UpdateScrollbars(bool recalculateBounds) { }

	public void Press(bool pressed)
	{
		if (!enabled || !gameObject.activeInHierarchy) return;
		if (pressed)
		{
			SpringPanel sp = GetComponent<SpringPanel>();
			if (sp != null) sp.enabled = false;
		}
		else if (mPressed && onDragFinished != null) onDragFinished();
		mPressed = pressed;
	}

	// a screen-pixel drag moves the content the same distance on screen, along the allowed axes
	public void Drag(Vector2 screenDelta)
	{
		if (!enabled || !gameObject.activeInHierarchy || !mPressed) return;
		Camera cam = UICamera.FindCameraFor(gameObject);
		Transform parent = transform.parent;
		if (cam == null || parent == null) return;
		Vector2 pos = UICamera.currentTouch.pos;
		Vector3 a = parent.InverseTransformPoint(cam.ScreenToWorldPoint(new Vector3(pos.x - screenDelta.x, pos.y - screenDelta.y, 0f)));
		Vector3 b = parent.InverseTransformPoint(cam.ScreenToWorldPoint(new Vector3(pos.x, pos.y, 0f)));
		Vector3 offset = b - a;
		offset.z = 0f;
		if (!canMoveHorizontally) offset.x = 0f;
		if (!canMoveVertically) offset.y = 0f;
		if (movement == Movement.Custom) { offset.x *= customMovement.x; offset.y *= customMovement.y; }
		MoveRelative(offset);
	}
}
