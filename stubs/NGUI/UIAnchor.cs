// Stand-in for NGUI 3.x UIAnchor: keeps its object at a side of the screen (or of the container's widget) in world space.
using UnityEngine;

/// <summary>
/// Each frame moves the object to the side's point on the container widget, taken as centred
/// (TopRight of 200 by 100: local 100, 50), else on screen.
/// </summary>
public class UIAnchor : MonoBehaviour
{
	public enum Side { BottomLeft, Left, TopLeft, Top, TopRight, Right, BottomRight, Bottom, Center }

	public Camera uiCamera;
	public GameObject container;
	public Side side = Side.Center;

	void Update()
	{
		Vector2 rel = Relative(side);
		UIWidget w = container != null ? container.GetComponent<UIWidget>() : null;
		Vector3 pos;
		if (w != null)
		{
			Vector3 local = new Vector3((rel.x - 0.5f) * w.width, (rel.y - 0.5f) * w.height, 0f);
			pos = w.transform.TransformPoint(local);
		}
		else
		{
			Camera cam = uiCamera != null ? uiCamera : UICamera.FindCameraFor(gameObject);
			if (cam == null) return;
			pos = cam.ScreenToWorldPoint(new Vector3(rel.x * Screen.width, rel.y * Screen.height, 0f));
		}
		pos.z = transform.position.z;
		transform.position = pos;
	}

	static Vector2 Relative(Side s)
	{
		switch (s)
		{
			case Side.BottomLeft: return new Vector2(0f, 0f);
			case Side.Left: return new Vector2(0f, 0.5f);
			case Side.TopLeft: return new Vector2(0f, 1f);
			case Side.Top: return new Vector2(0.5f, 1f);
			case Side.TopRight: return new Vector2(1f, 1f);
			case Side.Right: return new Vector2(1f, 0.5f);
			case Side.BottomRight: return new Vector2(1f, 0f);
			case Side.Bottom: return new Vector2(0.5f, 0f);
			default: return new Vector2(0.5f, 0.5f);
		}
	}
}
