/*
 * A restore button whose click, when enabled, only writes a debug log.
 */
using UnityEngine;

public class UIRestoreButton : UIButtonReceiver {

	protected override void OnClick(){
		if (isEnabled) {
			base.OnClick ();

            Debug.Log("Restore Button");
        }
	}
}
