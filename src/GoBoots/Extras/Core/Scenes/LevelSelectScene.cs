/*
 * Controls the level-select map. Scrolling is on only when the child panel is fully opaque after a
 * scene change. Transitions fade the child panel alongside the scene and position the content at
 * the current level. The tutorial start is skipped once when a popup is forced.
 */
using UnityEngine;

public class LevelSelectScene : SceneClass {
    public UIPanel uiChildPanel;

    LevelDraggableContent _draggableLevelContent;
    UIScrollView _uiScrollView;

    #region Controller Methods
    protected override void OnCompletedChanged() {
        base.OnCompletedChanged();
        // Exact alpha 1 means the scene finished fading in; any other value, as after a fade-out,
        // leaves scrolling off.
        if (uiChildPanel.alpha == 1f) {
            EnableScroll();
        }
        else {
            DisableScroll();
        }
    }

    /// <summary>
    /// The content component is enabled before EnableContent and disabled after DisableContent, so
    /// it is active whenever its content methods run.
    /// </summary>
    public void EnableScroll() {
        _uiScrollView.enabled = true;
        _draggableLevelContent.enabled = true;
        _draggableLevelContent.EnableContent();
    }

    public void DisableScroll() {
        _uiScrollView.enabled = false;
        _draggableLevelContent.DisableContent();
        _draggableLevelContent.enabled = false;
    }
    #endregion

    public override void EnabledTutorial() {
        // A FORCE_POPUP of -1 means no forced popup. Any other value skips the music and tutorial
        // this one time and is reset to -1.
        if( Constants.FORCE_POPUP == -1 ) {
            base.EnabledTutorial();
            TutorialManager.Instance.StopTutorial();
            AudioManager.StopSoundOfType(SoundType.MUSIC);
            AudioManager.StopSoundOfType(SoundType.VO);
            AudioManager.PlayLoop("TitleScreen/intro_menu", SoundType.MUSIC, 0.75f);
            _draggableLevelContent.StartAnimationLoop();
            TutorialManager.Instance.StartTutorial(TUTORIAL.MAP);
        }
        else {
            Constants.FORCE_POPUP = -1;
        }
    }
    
    #region Transition
    public override void SetTransitionIn() {
        base.SetTransitionIn();
        uiChildPanel.enabled = true;
        uiChildPanel.alpha = 0f;
        _draggableLevelContent.SetCurrentLevelPosition(Constants.CURRENT_LEVEL);
    }

    /// <summary>
    /// Scrolling is off during the fade-out, which starts from a fully visible child panel.
    /// </summary>
    public override void SetTransitionOut() {
        base.SetTransitionOut();
        DisableScroll();
        uiChildPanel.enabled = true;
        uiChildPanel.alpha = 1f;
    }

    protected override void StartAlphaTransition(float endAlpha, bool isGameScene = false) {
        TweenAlpha.Begin(uiChildPanel.gameObject, 0.5f, endAlpha);
        base.StartAlphaTransition(endAlpha, isGameScene);
    }
    #endregion

    #region MonoBehaviours
    protected override void Awake() {
        base.Awake();
        _draggableLevelContent = GetComponentInChildren<LevelDraggableContent>();
        _uiScrollView = _draggableLevelContent.GetComponent<UIScrollView>();
        _type = SCENE.MAP;
        _uiPanal.enabled = false;
        uiChildPanel.enabled = false;
    }

    System.Collections.IEnumerator Start() {
        while (!SceneManager.Instance.isReady) {
            yield return null;
        }
        this.gameObject.SetActive(false);
        yield return SceneManager.Instance.sync();
    }
    #endregion
}
