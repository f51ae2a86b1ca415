/*
 * Runs the sticker-store popup. It waits until three sticker store loaders report loading, caches
 * their child stores and drag components, then hides itself until shown. Opening has two stages:
 * the popup's own transition ends in OnPopupCompleted, which hides the current scene, scrolls the
 * sticker panel to the user's level tier and fades it in; that fade ends in OnStickerCompleted,
 * which fires the show delegate and enables input. HidePopup reverses this by fading the sticker
 * panel out first, then restoring the scene and starting the position transition whose end closes
 * the popup. Both handlers serve both directions, branching on _isClose.
 */
using System.Collections;
using UnityEngine;

public class StickerPopup : PopupClass {
    /// <summary>
    /// Target alpha for the sticker panel fade when closing; opening passes 1.0f to
    /// StartMovingSticker instead.
    /// </summary>
    const float START_STICKER = 0.0f;
    /// <summary>
    /// Vertical scroll offset per level tier: level 0 scrolls to 0, level 1 to -900, and any higher
    /// level to -1800.
    /// </summary>
    const float STICKER_SCROLL_Y_SPACE = 900.0f;

    public UISprite uiStarCount;

    UICamera _camera;
    UIScrollView _dragPanel;
    UICenterOnChildCustom _stickersGridCenterOnChild;
    TweenAlpha _stickerTween;
    StickerStore[] _stickerStores;
    StickerStoreLoader _juniorStore;
    StickerStoreLoader _greatStore;
    StickerStoreLoader _superStore;
    UIDragScrollView[] _uiDragScrollViews;

    /// <summary>
    /// Counts loader events. It is static, so every instance shares it, and Awake resets it; when
    /// it reaches 3 the popup caches its child components.
    /// </summary>
    static int STICKER_LOADED = 0;

    /// <summary>
    /// Linear search of the cached stores by spriteName that returns the first match, or null if
    /// none matches. _stickerStores is only filled once OnStickerLoaded has counted three loads, so
    /// call this after that.
    /// </summary>
    public StickerStore GetStickerStoreByName(string name) {
        for (int i = 0; i < _stickerStores.Length; i++) {
            if (_stickerStores[i].spriteName == name) {
                return _stickerStores[i];
            }
        }
        return null;
    }

    #region Popup Methods
    /// <summary>
    /// Detaches itself from whichever tween it was registered on: the position tween when
    /// _isPosition is set, otherwise the alpha tween when a callback was requested.
    /// </summary>
    protected override void OnPopupCompleted() {        
        if( _isPosition) {
            if( _transitionPosition != null) {
                EventDelegate.Remove(_transitionPosition.onFinished, OnPopupCompleted);
            }
        }
        else{
            if( _hasCallBack ) {
                if( _transitionAlpha != null) {
                    EventDelegate.Remove(_transitionAlpha.onFinished, OnPopupCompleted);
                }
            }
        }
        // Closing: this is the last step after the sticker fade-out and the position transition,
        // so the close delegate fires and the panel is hidden and deactivated.
        if (_isClose) {
            CallPopupCloseDelegate();
            _uiPanal.enabled = false;
            _uiPanal.alpha = 0.0f;
            this.gameObject.SetActive(false);       
        }
        else {        
            // Opening: the underlying scene is hidden while the sticker store is on screen, and
            // OnStickerCompleted restores it on close.
            if( SceneManager.Instance.currentScene != null) {            
                SceneManager.Instance.currentScene.gameObject.SetActive(false);
            }
            
            // The panel starts enabled but transparent, so the fade in StartMovingSticker animates
            // up from zero.
            _dragPanel.panel.enabled = true;
            _dragPanel.panel.alpha = 0.0f;

            _dragPanel.ResetPosition();
            Vector3 moveTowards = _dragPanel.transform.localPosition;
            // Picks the tier to show from the user's level. For example, level 1 gives y = -900,
            // which brings the second tier into view.
            if (Constants.CurrentUserData().level == 0) {
                moveTowards.y = 0.0f;
            }
            else if (Constants.CurrentUserData().level == 1) {
                moveTowards.y = -STICKER_SCROLL_Y_SPACE;
            }
            else {
                moveTowards.y = (-STICKER_SCROLL_Y_SPACE * 2);
            }           
            _dragPanel.MoveRelative(_dragPanel.transform.position + moveTowards);
            // A very high spring strength makes Recenter snap to the nearest child almost at once
            // instead of animating. The old value is put back so later drags still spring
            // normally.
            float oldSpringStrength = _stickersGridCenterOnChild.springStrength;
            _stickersGridCenterOnChild.springStrength = 99999.0f;
            _stickersGridCenterOnChild.Recenter();
            _stickersGridCenterOnChild.springStrength = oldSpringStrength;

            StartMovingSticker(1.0f);    
        }
    }

    #region Sticker Methods
    /// <summary>
    /// Runs when the sticker panel fade ends. Closing restores the scene and hides the panel, then
    /// starts the position transition that leads back to OnPopupCompleted; opening finishes the
    /// show.
    /// </summary>
    void OnStickerCompleted() {
        EventDelegate.Remove(_stickerTween.onFinished, OnStickerCompleted);
        if (_isClose) {
            if( SceneManager.Instance.currentScene != null) {            
                SceneManager.Instance.currentScene.gameObject.SetActive(true);
            }
            _dragPanel.panel.enabled = false;
            _dragPanel.panel.alpha = 0.0f;
            StartPositionTransition(START_POS);
        }
        else {
            CallPopupShowDelegate();
            EnableButtons();
        }
    }
    #endregion
    #endregion

    /// <summary>
    /// Subscriptions exist only while the object is active, so loader events raised while it is
    /// inactive are not counted.
    /// </summary>
    void OnEnable() {
        StickerStoreLoader.onStickerLoaded += OnStickerLoaded;
        HiFiveAnimation.onCompleted += OnCompletedHiFive;
    }

    void OnDisable() {
        StickerStoreLoader.onStickerLoaded -= OnStickerLoaded;
        HiFiveAnimation.onCompleted -= OnCompletedHiFive;
    }

    #region Actions
    /// <summary>
    /// Each loader raises this once it has loaded. After the third, the child stores and drag
    /// components are cached, input is disabled and the popup deactivates until shown.
    /// </summary>
    void OnStickerLoaded() {
        STICKER_LOADED++;
        if (STICKER_LOADED >= 3) {
            _stickerStores = GetComponentsInChildren<StickerStore>();
            _uiDragScrollViews = GetComponentsInChildren<UIDragScrollView>();
            DisableButtons();
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Only the PHOTO state reacts. The tier is the user's level minus one, cast to STICKER_LEVEL;
    /// that store's star is shown before the unlock audio sequence starts.
    /// </summary>
    void OnCompletedHiFive(SHOW_STATE showState) {
        if (showState == SHOW_STATE.PHOTO) {
            switch ((STICKER_LEVEL)(Constants.CurrentUserData().level - 1)) {
                case STICKER_LEVEL.JUNIOR:
                _juniorStore.ShowStar();
                break;
                case STICKER_LEVEL.GREAT:
                _greatStore.ShowStar();
                break;
                case STICKER_LEVEL.SUPER:
                _superStore.ShowStar();
                break;
            }
            StartCoroutine(WaitForSound());
        }
    }

    /// <summary>
    /// Plays the unlock sound, then the pending unlock VO if one is stored (clearing it
    /// afterwards), then a tier-specific VO. It waits for each clip's returned length, and levels
    /// outside the three tiers wait zero seconds.
    /// </summary>
    IEnumerator WaitForSound() {
        AudioManager.StopAndClearQueue();
        AudioManager.StopSoundOfType(SoundType.VO);
        AudioManager.StopSoundOfType(SoundType.SFX);
        float secondsToWait = AudioManager.Play("StickerStore/BP_unlock_tier", SoundType.SFX);
        yield return new WaitForSeconds(secondsToWait);
        if (Constants.soundUnlocked != string.Empty) {
            secondsToWait = AudioManager.Play(Constants.soundUnlocked, SoundType.VO);
            yield return new WaitForSeconds(secondsToWait);
            Constants.soundUnlocked = string.Empty;
        }
        switch ((STICKER_LEVEL)(Constants.CurrentUserData().level - 1)) {
            case STICKER_LEVEL.JUNIOR:
            secondsToWait = AudioManager.Play("StickerStore/GBW_BP_05", SoundType.VO);
            break;
            case STICKER_LEVEL.GREAT:
            secondsToWait = AudioManager.Play("StickerStore/GBW_BP_06", SoundType.VO);
            break;
            case STICKER_LEVEL.SUPER:
            secondsToWait = AudioManager.Play("StickerStore/GBW_BP_07", SoundType.VO);
            break;
            default:
            secondsToWait = 0;
            break;
        }
        yield return new WaitForSeconds(secondsToWait);
        // On a Kindle whose screen is exactly 1024 wide, the photo popup is not shown and the
        // current popup's buttons are re-enabled instead; every other device shows the photo popup
        // for the tier.
        if( AndroidPhoneOrTablet.IsDeviceAKindle() ) {
            if (Screen.width == 1024) {
                if (SceneManager.Instance.currentPopup != null) {
                    SceneManager.Instance.currentPopup.EnableButtons();
                }
            }
            else {
                SceneManager.Instance.ShowPhotoPopup((STICKER_LEVEL)(Constants.CurrentUserData().level - 1));
            }
        }
        else {
            SceneManager.Instance.ShowPhotoPopup((STICKER_LEVEL)(Constants.CurrentUserData().level - 1));
        }
        yield return SceneManager.Instance.sync();
    }
    #endregion

    #region Public Methods
    public override void EnabledTutorial() {
        base.EnabledTutorial();
        TutorialManager.Instance.StopTutorial();
        AudioManager.StopAndClearQueue();
        AudioManager.StopSoundOfType(SoundType.MUSIC);
        AudioManager.StopSoundOfType(SoundType.VO);
        AudioManager.StopSoundOfType(SoundType.SFX);
        AudioManager.PlayLoop("StickerStore/backpack_music", SoundType.MUSIC, 0.75f);
        TutorialManager.Instance.StartTutorial(TUTORIAL.STICKER_STORE);
    }

    /// <summary>
    /// Multi-touch is turned off while the store is open; HidePopup turns it back on only when the
    /// current scene is the sticker scene.
    /// </summary>
    public override void ShowPopup() {
        base.ShowPopup();
        EnabledTutorial();
        CrashlyticsManager.Log("Switching to Sticker Store Page");
        if (_camera != null) {
            _camera.allowMultiTouch = false;
        }
    }

    /// <summary>
    /// Input is disabled first so nothing can be pressed during the fade-out. Setting _isClose
    /// makes both completion handlers take their closing branches.
    /// </summary>
    public override void HidePopup() {
        DisabledTutorial();
        DisableButtons();
        _isClose = true;
        StartMovingSticker(START_STICKER);
        if (_camera != null && SceneManager.Instance.currentScene.type == SCENE.STICKER) {
            _camera.allowMultiTouch = true;
        }
    }
    
    /// <summary>
    /// Also toggles each cached store and drag-scroll component. The arrays stay null until the
    /// third loader event, which is why both loops are guarded.
    /// </summary>
    public override void EnableButtons() {
        base.EnableButtons();
        if (_stickerStores != null) {
            for (int i = 0; i < _stickerStores.Length; i++) {
                _stickerStores[i].enabled = true;
            }
        }
        if (_uiDragScrollViews != null) {
            for (int i = 0; i < _uiDragScrollViews.Length; i++) {
                _uiDragScrollViews[i].enabled = true;
            }
        }
    }
    
    public override void DisableButtons() {
        base.DisableButtons();
        if (_stickerStores != null) {
            for (int i = 0; i < _stickerStores.Length; i++) {
                _stickerStores[i].enabled = false;
            }
        }
        if (_uiDragScrollViews != null) {
            for (int i = 0; i < _uiDragScrollViews.Length; i++) {
                _uiDragScrollViews[i].enabled = false;
            }
        }
    }

    /// <summary>
    /// Refreshes the star photo button of one tier's loader; levels other than the three tiers are
    /// ignored.
    /// </summary>
    public void SetupStarView(STICKER_LEVEL storeLevel) {
        switch (storeLevel) {
            case STICKER_LEVEL.JUNIOR:
            _juniorStore.UpdateStarPhotoButton();
            break;
            case STICKER_LEVEL.GREAT:
            _greatStore.UpdateStarPhotoButton();
            break;
            case STICKER_LEVEL.SUPER:
            _superStore.UpdateStarPhotoButton();
            break;
        }
    }

    /// <summary>
    /// Returns the loader that Awake found for the tier. It returns null for any other level, or
    /// when no loader of that tier exists.
    /// </summary>
    public StickerStoreLoader getStickerStore(STICKER_LEVEL storeLevel) {
        switch (storeLevel) {
            case STICKER_LEVEL.JUNIOR:
            return _juniorStore;
            case STICKER_LEVEL.GREAT:
            return _greatStore;
            case STICKER_LEVEL.SUPER:
            return _superStore;
            default:
            return null;
        }
    }
    #endregion

    /// <summary>
    /// Fades the whole drag panel over 0.5 s. The true flag registers OnStickerCompleted as a
    /// one-shot listener, and OnStickerCompleted also removes itself.
    /// </summary>
    void StartMovingSticker(float endAlpha) {
        _stickerTween = TweenAlpha.Begin(_dragPanel.gameObject, 0.5f, endAlpha);
        EventDelegate.Add(_stickerTween.onFinished, OnStickerCompleted, true);
    }
    
    /// <summary>
    /// Resets the shared load counter, starts the drag panel hidden, and maps each child loader to
    /// a field by its stickerLevel. A later loader with the same level replaces an earlier one.
    /// </summary>
    protected override void Awake() {
        base.Awake();
        STICKER_LOADED = 0;
        _type = POPUP.STICKER;
        _camera = gameObject.GetComponentInParents<UICamera>();
        _dragPanel = GetComponentInChildren<UIScrollView>();
        if (_dragPanel.panel != null) {
            _dragPanel.panel.enabled = false;
            _dragPanel.panel.alpha = 0.0f;
        }
        _stickersGridCenterOnChild = GetComponentInChildren<UICenterOnChildCustom>();
        StickerStoreLoader[] storeLoaders = GetComponentsInChildren<StickerStoreLoader>();
        for (int i = 0; i < storeLoaders.Length; i++) {
            switch (storeLoaders[i].stickerLevel) {
                case STICKER_LEVEL.JUNIOR:
                _juniorStore = storeLoaders[i];
                break;
                case STICKER_LEVEL.GREAT:
                _greatStore = storeLoaders[i];
                break;
                case STICKER_LEVEL.SUPER:
                _superStore = storeLoaders[i];
                break;
            }
        }
        SetTransitionIn(true);
    }

    /// <summary>
    /// Waits one frame at a time until user data exists, because the star views depend on it, then
    /// sets up all three tiers.
    /// </summary>
    IEnumerator Start() {
        while(Constants.CurrentUserData() == null) {
            yield return null;
        }
        SetupStarView(STICKER_LEVEL.JUNIOR);
        SetupStarView(STICKER_LEVEL.GREAT);
        SetupStarView(STICKER_LEVEL.SUPER);
        yield return SceneManager.Instance.sync();
    }
}
