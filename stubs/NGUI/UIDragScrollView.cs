// Stand-in for NGUI 3.x UIDragScrollView: hands its presses and drags to the scroll view above it (while enabled).
using UnityEngine;

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;

	UIScrollView view
	{
		get { if (scrollView == null) scrollView = NGUITools.FindInParents<UIScrollView>(gameObject); return scrollView; }
	}

	void OnPress(bool pressed)
	{
		if (enabled && view != null) view.Press(pressed);
	}

	void OnDrag(Vector2 delta)
	{
		if (enabled && view != null) view.Drag(delta);
	}
}
