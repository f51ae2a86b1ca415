/*
 * Confirms whichever prompt is open. With the exit prompt it plays a voice-over and quits.
 * Otherwise it acts on the current popup type: it refreshes the star label for an unlock, erases
 * the level's stickers, or removes the current profile, and then hides the popup.
 */
using UnityEngine;
public class UIYesButton : UIButtonReceiver {

    protected override void OnClick()
    {
		if (isEnabled) {
			base.OnClick ();
            AudioManager.StopSoundOfType(SoundType.VO);
			if (_sceneManager.showExitPopup) {
                // The same clip is addressed by a longer path in minigame scenes.
                if (_sceneManager.currentScene.type == SCENE.MINIGAME) {
                    AudioManager.Play("Audio/VO/SignIn/GBW_SI_07", SoundType.VO);
                }else {
                    AudioManager.Play("SignIn/GBW_SI_07", SoundType.VO);
                }
                Application.Quit();
			} else {
                if (_sceneManager.currentPopup.type == POPUP.UNLOCK)
                {
                    _sceneManager.UpdateStarLabel();
                }
                else if(_sceneManager.currentPopup.type == POPUP.ERASE){
                    AudioManager.Play("StickerPages/GBW_ST_13", SoundType.VO);
                    ((StickerScene)_sceneManager.currentScene).RemoveAllStickersInScene(Constants.CURRENT_LEVEL);
                }
                else{
                    // Any other popup type is taken as a profile removal, and the tutorial
                    // restarts when the voice-over ends.
                    AudioManager.Play("SignIn/GBW_SI_07", SoundType.VO, 1f, ContinueTutorial);
                    _sceneManager.currentProfileButton.RemoveUsername();
                }
                _sceneManager.HidePopup ();
			}
		}
	}

    private void ContinueTutorial()
    {
        if(TutorialManager.Instance.currentTutorial != null)
        {
            TutorialManager.Instance.currentTutorial.StopTutorial();
            TutorialManager.Instance.currentTutorial.StartTutorial();
        }
    }
}
