// Stand-in for NGUI 3.x UIWidget: colour, alpha, depth, size and pivot of a drawable element (nothing is drawn).
using UnityEngine;

public class UIWidget : UIRect
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected Pivot mPivot = Pivot.Center;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;
	[SerializeField] protected int mDepth = 0;
	public float aspectRatio = 1f;

	public Color color { get { return mColor; } set { mColor = value; } }
	public override float alpha { get { return mColor.a; } set { Color c = mColor; c.a = value; mColor = c; } }
	public int depth { get { return mDepth; } set { mDepth = value; } }
	public Pivot pivot { get { return mPivot; } set { mPivot = value; } }
	public virtual int width { get { return mWidth; } set { mWidth = Mathf.Max(2, value); } }
	public virtual int height { get { return mHeight; } set { mHeight = Mathf.Max(2, value); } }

	// the panel that holds this widget
	public UIPanel panel { get { return NGUITools.FindInParents<UIPanel>(gameObject); } }

	// panel depth first, then widget depth (the order of hits)
	public int raycastDepth { get { UIPanel p = panel; return p != null ? p.depth * 1000 + mDepth : mDepth; } }

	// seen at all: enabled, in an enabled panel, not faded out
	public bool isVisible { get { UIPanel p = panel; return enabled && (p == null || p.enabled) && finalAlpha > 0.001f; } }

	public virtual void MakePixelPerfect() { }
}
