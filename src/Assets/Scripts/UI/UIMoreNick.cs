/*
 * Click handler that only writes a debug log while enabled.
 */
using UnityEngine;

public class UIMoreNick : UIButtonReceiver {
    protected override void OnClick() {
        if (isEnabled) {
            base.OnClick();
            Debug.Log("More Nick");             
        }
    }
}
