/*
 * Done button. In a minigame it hides its own object before raising DONE; otherwise it only sets
 * the global keyboard-hide flag.
 */
using UnityEngine;

public class UIDoneButton : UIButtonReceiver {
    public bool isMiniGame = false;
    protected override void OnClick() {
        if (isEnabled) {
            base.OnClick();
            if (isMiniGame) {
                this.gameObject.SetActive(false);
                OnEventClick(MINIGAME_BUTTON.DONE);
            }
            else {
                Constants.HIDE_KEYBOARD = true;
            }
        }
    }
}
