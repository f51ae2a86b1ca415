// Stand-in for NGUI 3.x UICenterOnChild: after a drag of the scroll view above it, springs the nearest active child to the middle of
// the panel (centeredObject); onFinished when it arrives. Recenter and CenterOn are virtual for the game's UICenterOnChildCustom.
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
	public float springStrength = 8f;
	public SpringPanel.OnFinished onFinished;

	protected UIScrollView mScrollView;
	protected GameObject mCenteredObject;

	public GameObject centeredObject { get { return mCenteredObject; } }

	protected virtual void OnEnable() { Recenter(); }

	protected virtual void OnDragFinished() { if (enabled) Recenter(); }

	// centres the child nearest to the middle of the panel
	public virtual void Recenter()
	{
		if (mScrollView == null)
		{
			mScrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
			if (mScrollView == null) return;
			mScrollView.onDragFinished = OnDragFinished;
		}
		UIPanel panel = mScrollView.panel;
		if (panel == null) return;
		Vector3 center = panel.worldCenter;
		float min = float.MaxValue;
		Transform closest = null;
		Transform trans = transform;
		for (int i = 0; i < trans.childCount; ++i)
		{
			Transform t = trans.GetChild(i);
			if (!t.gameObject.activeInHierarchy) continue;
			float d = (t.position - center).sqrMagnitude;
			if (d < min) { min = d; closest = t; }
		}
		CenterOn(closest, center);
	}

	protected virtual void CenterOn(Transform target, Vector3 panelCenter)
	{
		if (target == null || mScrollView == null || mScrollView.panel == null) { mCenteredObject = null; return; }
		Transform panelTrans = mScrollView.panel.transform;
		mCenteredObject = target.gameObject;
		Vector3 offset = panelTrans.InverseTransformPoint(target.position) - panelTrans.InverseTransformPoint(panelCenter);
		if (!mScrollView.canMoveHorizontally) offset.x = 0f;
		if (!mScrollView.canMoveVertically) offset.y = 0f;
		offset.z = 0f;
		SpringPanel.Begin(panelTrans.gameObject, panelTrans.localPosition - offset, springStrength).onFinished = onFinished;
	}
}
