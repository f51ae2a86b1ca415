/*
 * "No" button for confirmation popups. Outside minigames it first stops voice audio. For the exit
 * popup it restores the time scale saved before the popup opened and closes it. Otherwise it plays
 * a clip chosen by popup type and hides the current popup.
 */
using UnityEngine;

public class UINoButton : UIButtonReceiver {
    protected override void OnClick() {
        if (isEnabled) {
            base.OnClick();
            if (SceneManager.Instance.currentScene.type != SCENE.MINIGAME) {
                AudioManager.StopSoundOfType(SoundType.VO);
            }
            if (_sceneManager.showExitPopup) {
                if (_sceneManager.currentScene.type == SCENE.MINIGAME) {
                    AudioManager.Play("Audio/VO/SignIn/GBW_SI_08");
                }
                else {
                    // Only this non-minigame path passes ContinueTutorial to Play. The minigame
                    // path plays by full resource path without it.
                    AudioManager.Play("SignIn/GBW_SI_08", SoundType.VO, 1f, ContinueTutorial);
                }
                Time.timeScale = SceneManager.TimeScaleBeforePopup;
                _sceneManager.HideExitPopup();
            }
            else {  
                if (_sceneManager.currentPopup.type == POPUP.AREYOU) {
                    AudioManager.Play("SignIn/GBW_SI_08", SoundType.VO, 1f, ContinueTutorial);
                }
                else if (_sceneManager.currentPopup.type == POPUP.ERASE) {
                    AudioManager.Play("StickerPages/GBW_ST_14");
                }
                else {
                    AudioManager.Play("SignIn/GBW_SI_08");
                }
                _sceneManager.HidePopup();
            }
        }
    }
    
    /// <summary>
    /// Stops and then starts the current tutorial so that it is restarted; it does nothing when
    /// there is no current tutorial.
    /// </summary>
    private void ContinueTutorial() {
        if (TutorialManager.Instance.currentTutorial != null) {
            TutorialManager.Instance.currentTutorial.StopTutorial();
            TutorialManager.Instance.currentTutorial.StartTutorial();
        }
    }
}
