// Stand-in for NGUI 3.x UIPanel: alpha (reaching its widgets through UIRect.finalAlpha), depth, render queue, clipping region.
using UnityEngine;

public class UIPanel : UIRect
{
	[SerializeField] float mAlpha = 1f;
	[SerializeField] int mDepth = 0;
	public int startingRenderQueue = 3000;
	public UIDrawCall.Clipping clipping = UIDrawCall.Clipping.None;
	public Vector4 baseClipRegion = new Vector4(0f, 0f, 300f, 200f);
	public Vector2 clipOffset = Vector2.zero;

	public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
	public int depth { get { return mDepth; } set { mDepth = value; } }

	// the clip region as (centre x, centre y, width, height) in the panel's local space
	public Vector4 finalClipRegion
	{
		get { return new Vector4(baseClipRegion.x + clipOffset.x, baseClipRegion.y + clipOffset.y, baseClipRegion.z, baseClipRegion.w); }
	}

	// the world centre of what the panel shows: its clip region, or the middle of the screen
	public Vector3 worldCenter
	{
		get
		{
			if (clipping != UIDrawCall.Clipping.None)
			{
				Vector4 r = finalClipRegion;
				return transform.TransformPoint(new Vector3(r.x, r.y, 0f));
			}
			Camera cam = UICamera.FindCameraFor(gameObject);
			if (cam == null) return transform.position;
			Vector3 c = cam.ScreenToWorldPoint(new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f));
			c.z = transform.position.z;
			return c;
		}
	}
}
