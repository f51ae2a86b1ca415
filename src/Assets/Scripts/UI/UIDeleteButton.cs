/*
 * Opens the POPUP.AREYOU confirmation popup when clicked while enabled.
 */
using UnityEngine;

public class UIDeleteButton : UIButtonReceiver {
    protected override void OnClick() {
        if (isEnabled) {
            base.OnClick();
            _sceneManager.ShowPopup(POPUP.AREYOU);
        }
    }
}
