// Stand-in for NGUI 3.x UIDragDropItem: an object dragged by the pointer. Its collider is off while dragged; on release it goes under
// the UIDragDropContainer it was dropped on, else back under its old parent. The OnDragDrop* virtuals are what subclasses override.
using UnityEngine;

/// <summary>
/// Drag messages move the item by root-scaled pointer deltas, and on release it is reparented to
/// the container under the pointer or to its old parent. Unlike NGUI, it stays under its own parent
/// while dragged instead of moving under a UIDragDropRoot.
/// </summary>
public class UIDragDropItem : MonoBehaviour
{
	public bool cloneOnDrag = false;

	public Transform mParent;
	protected Transform mTrans;
	protected Collider mCollider;
	protected UIRoot mRoot;
	protected UIGrid mGrid;
	protected UIDragScrollView mDragScrollView;
	protected bool mDragging = false;

	protected virtual void Start()
	{
		mTrans = transform;
		mCollider = GetComponent<Collider>();
		mDragScrollView = GetComponent<UIDragScrollView>();
	}

	void OnDragStart()
	{
		if (!enabled || mDragging) return;
		if (mTrans == null) Start();
		if (cloneOnDrag)
		{
			GameObject clone = NGUITools.AddChild(transform.parent.gameObject, gameObject);
			clone.transform.localPosition = transform.localPosition;
			clone.transform.localRotation = transform.localRotation;
			clone.transform.localScale = transform.localScale;
			UIDragDropItem item = clone.GetComponent<UIDragDropItem>();
			item.Start();
			item.cloneOnDrag = false;
			item.OnDragDropStart();
			UICamera.currentTouch.dragged = clone;
		}
		else OnDragDropStart();
	}

	void OnDrag(Vector2 delta)
	{
		if (!enabled || !mDragging) return;
		float adj = mRoot != null ? mRoot.pixelSizeAdjustment : 1f;
		OnDragDropMove((Vector3)delta * adj);
	}

	void OnDragEnd()
	{
		if (!enabled || !mDragging) return;
		OnDragDropRelease(UICamera.hoveredObject);
	}

	protected virtual void OnDragDropStart()
	{
		if (mTrans == null) Start();
		if (mDragScrollView != null) mDragScrollView.enabled = false;
		if (mCollider != null) mCollider.enabled = false;
		mDragging = true;
		mParent = mTrans.parent;
		mRoot = NGUITools.FindInParents<UIRoot>(mParent);
		mGrid = NGUITools.FindInParents<UIGrid>(mParent);
		Vector3 pos = mTrans.localPosition;
		pos.z = 0f;
		mTrans.localPosition = pos;
		if (mGrid != null) mGrid.repositionNow = true;
	}

	// delta in NGUI pixels of the root; moved in the parent's own units
	protected virtual void OnDragDropMove(Vector3 delta)
	{
		Transform p = mTrans.parent;
		if (mRoot != null && p != null)
		{
			Transform r = mRoot.transform;
			delta = p.InverseTransformPoint(r.TransformPoint(delta)) - p.InverseTransformPoint(r.TransformPoint(Vector3.zero));
		}
		mTrans.localPosition += delta;
	}

	protected virtual void OnDragDropRelease(GameObject surface)
	{
		if (mTrans == null) Start();
		if (cloneOnDrag) { NGUITools.Destroy(gameObject); return; }
		mDragging = false;
		if (mCollider != null) mCollider.enabled = true;
		UIDragDropContainer container = surface != null ? NGUITools.FindInParents<UIDragDropContainer>(surface) : null;
		if (container != null)
		{
			mTrans.parent = container.reparentTarget != null ? container.reparentTarget : container.transform;
			Vector3 pos = mTrans.localPosition;
			pos.z = 0f;
			mTrans.localPosition = pos;
		}
		else mTrans.parent = mParent;
		mParent = mTrans.parent;
		mGrid = NGUITools.FindInParents<UIGrid>(mParent);
		if (mDragScrollView != null) mDragScrollView.enabled = true;
		if (mGrid != null) mGrid.repositionNow = true;
	}
}
