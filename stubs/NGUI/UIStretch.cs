// Stand-in for NGUI 3.x UIStretch: sizes the widget on its object (else its transform scale) to the screen in NGUI pixels.
using UnityEngine;

public class UIStretch : MonoBehaviour
{
	public enum Style { None, Horizontal, Vertical, Both, BasedOnHeight, FillKeepingRatio, FitInternalKeepingRatio }

	public Style style = Style.None;
	public Vector2 relativeSize = Vector2.one;
	public Vector2 initialSize = Vector2.one;

	void Update()
	{
		if (style == Style.None) return;
		float adj = UIRoot.GetPixelSizeAdjustment(gameObject);
		float sw = Screen.width * adj * relativeSize.x;
		float sh = Screen.height * adj * relativeSize.y;
		float w = sw, h = sh;
		if (style == Style.Horizontal) h = Current().y;
		else if (style == Style.Vertical) w = Current().x;
		else if (style == Style.BasedOnHeight) w = sh * relativeSize.x / relativeSize.y;
		else if (style == Style.FillKeepingRatio || style == Style.FitInternalKeepingRatio)
		{
			float ratio = initialSize.y != 0f ? initialSize.x / initialSize.y : 1f;
			bool fill = style == Style.FillKeepingRatio;
			if ((sw / sh > ratio) == fill) h = sw / ratio; else w = sh * ratio;
		}
		UIWidget widget = GetComponent<UIWidget>();
		if (widget != null) { widget.width = Mathf.RoundToInt(w); widget.height = Mathf.RoundToInt(h); }
		else transform.localScale = new Vector3(w, h, 1f);
	}

	Vector2 Current()
	{
		UIWidget widget = GetComponent<UIWidget>();
		return widget != null ? new Vector2(widget.width, widget.height) : new Vector2(transform.localScale.x, transform.localScale.y);
	}
}
