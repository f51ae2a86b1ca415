// Stand-in for NGUI 3.x UIRect: the common base of widgets and panels (alpha reaching down the hierarchy, parent rect; anchors are not kept).
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	public abstract float alpha { get; set; }

	// alpha times the alpha of every UIRect above (panels and widgets)
	public float finalAlpha
	{
		get
		{
			UIRect p = parent;
			return p != null ? p.finalAlpha * alpha : alpha;
		}
	}

	// the nearest UIRect on the objects above this one
	public UIRect parent
	{
		get
		{
			Transform t = transform.parent;
			return t != null ? NGUITools.FindInParents<UIRect>(t) : null;
		}
	}

	public Transform cachedTransform { get { return transform; } }
	public GameObject cachedGameObject { get { return gameObject; } }

	public virtual void ParentHasChanged() { }
	public void SetAnchor(Transform t) { }
}
