using UnityEngine;

public class UIInfoButton : UIButtonReceiver {
    protected override void OnClick() {
        if (isEnabled) {
            base.OnClick();
            // Only opens the CREDIT popup.
            _sceneManager.ShowPopup(POPUP.CREDIT);
        }
    }
}
