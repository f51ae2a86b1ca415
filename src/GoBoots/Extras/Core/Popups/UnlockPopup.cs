/*
 * Shows a fading unlock popup. It hides itself once the scene manager is ready. When shown, it
 * silences queued voice and effect audio, pauses the current tutorial, plays the unlock VO and
 * fades in; hiding disables input and fades out.
 */
using System.Collections;
using UnityEngine;

public class UnlockPopup : PopupClass {
    #region Popup
    protected override void OnPopupCompleted() {
        base.OnPopupCompleted();
    }
    #endregion

    #region MonoBehaviours
    protected override void Awake() {
        base.Awake();
        _type = POPUP.UNLOCK;
        SetTransitionIn(false);
    }

    IEnumerator Start() {
        while (!SceneManager.Instance.isReady) {
            yield return null;
        }
        this.gameObject.SetActive(false);
        yield return SceneManager.Instance.sync();
    }
    #endregion

    #region Public Methods
    public override void ShowPopup() {
        AudioManager.StopAndClearQueue();
        AudioManager.StopSoundOfType(SoundType.VO);
        AudioManager.StopSoundOfType(SoundType.SFX);
        TutorialManager.Instance.currentTutorial.PauseTutorial();
        AudioManager.Play("StickerStore/GBW_BP_10", SoundType.VO);
        _isClose = false;
        SetTransitionIn(false);
        StartAlphaTransition(1f, true);
    }

    /// <summary>
    /// Input is disabled before the fade-out so nothing can be pressed while it runs.
    /// </summary>
    public override void HidePopup() {
        DisableButtons();
        _isClose = true;
        StartAlphaTransition(0f, true);
    }
    #endregion
}
