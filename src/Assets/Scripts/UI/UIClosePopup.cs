/*
 * Close button. In a minigame it asks MinigameManager first, and only when that returns false does
 * it raise CLOSE and return to the sticker scene. Otherwise it stops queued and voice audio and
 * hides the mask panel when one is assigned, then hides the popup.
 */
using UnityEngine;

public class UIClosePopup : UIButtonReceiver {
    public UIPanel maskingPanel;
    public bool isMiniGame = false;
    protected override void OnClick() {
        if (isEnabled) {
            base.OnClick();
            if (isMiniGame) {
                if (!MinigameManager.Instance.ClickCloseButton()) {
                    OnEventClick(MINIGAME_BUTTON.CLOSE);
                    SceneManager.Instance.ChangeGameScene(GAME_SCENE.STICKER);
                }
            }
            else {
                if (maskingPanel != null) {
                    AudioManager.StopAndClearQueue();
                    AudioManager.StopSoundOfType(SoundType.VO);
                    maskingPanel.gameObject.SetActive(false);
                }
                
                _sceneManager.HidePopup();
            }
        }
    }
}
