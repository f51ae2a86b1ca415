using UnityEngine;

// NGUI's UICenterOnChild that also tells its owner each time it centres a child.
public class UICenterOnChildCustom : UICenterOnChild {
	public delegate void OnUpdateCenteredObject();

	public OnUpdateCenteredObject onUpdateCenteredObject;

	protected override void CenterOn(Transform target, Vector3 panelCenter) {
		base.CenterOn(target, panelCenter);
		if(mCenteredObject != null && onUpdateCenteredObject != null) {
			onUpdateCenteredObject();
		}
	}
}
