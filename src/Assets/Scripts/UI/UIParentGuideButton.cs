/*
 * Opens the parent guide popup when clicked while the button is enabled.
 */
using UnityEngine;

public class UIParentGuideButton : UIButtonReceiver {
    protected override void OnClick() {
        if (isEnabled) {
            base.OnClick();
            _sceneManager.ShowPopup(POPUP.PARENT_GUIDE);
        }
    }
}
