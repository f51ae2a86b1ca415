/*
 * Drives the daily challenge scene. At start it collects the stickers of the user's level that are
 * still locked, asks the daily data for today's sticker, records whether all are found or today's
 * is already found, then deactivates. When a change into the scene completes and the scene is
 * active, ShowDailyItem plays one of three voiced sequences, and the two short ones end in
 * SkipScene. SkipScene stops everything and switches to the map, and it also runs on a screen
 * touch or on the intro page's completion event.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DailyScene : SceneClass {
    //Vo
    private const string FIRST_VO = "DailyChallenge/GBW_DC_01";
    /// <summary>
    /// Formatted with the sticker's vo prefix, so a vo of "Cat" gives "Stickers/Cat01", and
    /// THIRD_VO gives "Stickers/Cat02".
    /// </summary>
    private const string SECOND_VO = "Stickers/{0}01";
    private const string THIRD_VO = "Stickers/{0}02";
    private const string END_VO = "DailyChallenge/GBW_DC_04";
    private const string ALL_FOUND_VO = "StickerStore/GBW_BP_08";
    private const string TODAY_FOUND_VO = "DailyChallenge/Pritevio_ExtraLines_8";

    public SkeletonAnimation pritevio;
    public SkeletonAnimation boots;

    DailyImageManager _dailyImage;
    UIFullScreenSkip _uiFullScreenSkip;
    SpineDepthContainer _spineDepthContainer;

    TweenScale _tweenScale;   
    TweenColor _tweenColor;

    List<string> _dailyStickerNames;

    /// <summary>
    /// Set in Start and read by ShowDailyItem to choose its branch; _allItemsFound wins if both are
    /// true.
    /// </summary>
    bool _allItemsFound;
    bool _todayItemFound;

    #region Action Events
    void OnEnable() {
        UIFullScreenSkip.onTouchScreen += SkipScene;
        DailyImageManager.onCompletedIntroPage += CompletedPage;
    }

    void OnDisable() {
        UIFullScreenSkip.onTouchScreen -= SkipScene;
        DailyImageManager.onCompletedIntroPage -= CompletedPage;
    }

    /// <summary>
    /// Stops any running voice sequence and clears both characters' animation tracks so nothing
    /// carries over, then changes to the map with no delay.
    /// </summary>
    void SkipScene() {
        StopAllCoroutines();
        pritevio.state.ClearTracks();
        boots.state.ClearTracks();
        ChangeGameScene(0f, GAME_SCENE.MAP);
    }

    void CompletedPage() {
        SkipScene();
    }
    #endregion

    #region SceneClass
    protected override void OnCompletedChanged() {
        base.OnCompletedChanged();
        if (gameObject.activeSelf) {
            StartCoroutine(ShowDailyItem());
        }
    }

    /// <summary>
    /// Pritevio animates on track 0 (lip flap) and track 1 (gestures), while Boots uses track 1.
    /// AddAnimation queues after the current clip and SetAnimation replaces it. Each wait uses the
    /// clip length that AudioManager.Play returns.
    /// </summary>
    IEnumerator ShowDailyItem() {
        pritevio.state.SetAnimation(0, "Pritevio_lipflap", false);
        boots.state.SetAnimation(1, "boots_idle", false);
        if (_allItemsFound) {
            float secondsToWait = AudioManager.Play(ALL_FOUND_VO, SoundType.VO);
            pritevio.state.AddAnimation(0, "Pritevio_gesture1", false, 0);
            pritevio.state.AddAnimation(0, "Pritevio_gesture2", false, 0);
            boots.state.AddAnimation(1, "boots_idle", true, 0);
            yield return new WaitForSeconds(secondsToWait);
            SkipScene();
        }
        else if (_todayItemFound) {
            float secondsToWait = AudioManager.Play(TODAY_FOUND_VO, SoundType.VO);
            pritevio.state.AddAnimation(0, "Pritevio_gesture2", false, 0);
            pritevio.state.AddAnimation(0, "Pritevio_Idle", false, 0);
            boots.state.AddAnimation(1, "boots_idle", true, 0);
            // Waits an extra 0.35 s beyond the voice clip before leaving.
            yield return new WaitForSeconds(secondsToWait + 0.35f);
            SkipScene();
        }
        else {
            // Normal path: the intro VO plays, then the item image pops on and the sticker's two
            // VOs play.
            float secondsToWait = AudioManager.Play(FIRST_VO, SoundType.VO);
            yield return new WaitForSeconds(secondsToWait);
            _dailyImage.PlayIntro();
            AudioManager.Play("ItemOfTheDay/DCS-Item Of The Day Pops On_SFX_01", SoundType.SFX);
            pritevio.state.SetAnimation(0, "Pritevio_lipflap", false);
            pritevio.state.SetAnimation(1, "Pritevio_gesture1", false);
            pritevio.state.AddAnimation(1, "Pritevio_gesture2", false, 0);
            boots.state.AddAnimation(1, "boots_idle", false, 0);
            boots.state.AddAnimation(1, "boots_idle", false, 0);
            boots.state.AddAnimation(1, "boots_gesture1", false, 0);
            boots.state.AddAnimation(1, "boots_gesture2", false, 0);
            boots.state.AddAnimation(1, "boots_gesture1", false, 0);            
            string secondSound = string.Format(SECOND_VO, Constants.stickersData[Constants.dailyData.stickerName].vo);
            secondsToWait = AudioManager.Play(secondSound, SoundType.VO);
            // Touch skipping is enabled only from this point, once the sticker's first VO has
            // started.
            _uiFullScreenSkip.isReady = true;
            yield return new WaitForSeconds(secondsToWait);
            pritevio.state.AddAnimation(1, "Pritevio_gesture2", false, 0);
            secondSound = string.Format(THIRD_VO, Constants.stickersData[Constants.dailyData.stickerName].vo);
            secondsToWait = AudioManager.Play(secondSound, SoundType.VO);
            yield return new WaitForSeconds(secondsToWait);
            pritevio.state.AddAnimation(1, "Pritevio_Idle", true, 0);
            secondsToWait = AudioManager.Play(END_VO, SoundType.VO);
            // Waits a fixed 2 s rather than the END_VO length before the image pops off.
            yield return new WaitForSeconds(2f);
            _dailyImage.PlayOuttro();
            AudioManager.Play("ItemOfTheDay/DCS-Item Of The Day Pops Off_SFX_01", SoundType.SFX);

            // Only this branch records the challenge-start event.
            TrackingManager.TrackCustomEvent("challenge_started");
        }
        yield return SceneManager.Instance.sync();
    }
    
    IEnumerator WaitForChangedScene() {
        yield return new WaitForSeconds(5f);
        SkipScene();
        yield return SceneManager.Instance.sync();
    }
    #endregion

    public override void EnabledTutorial() {
        base.EnabledTutorial();
        AudioManager.PlayLoop("TitleScreen/intro_menu", SoundType.MUSIC, 0.75f);
    }

    #region Monobehaviours
    protected override void Awake() {
        base.Awake();
        _type = SCENE.DAILY;
        _uiPanal.enabled = false;
        _allItemsFound = false;
        _todayItemFound = false;
        _uiFullScreenSkip = GetComponent<UIFullScreenSkip>();
        _spineDepthContainer = GetComponentInChildren<SpineDepthContainer>();
        // The characters start invisible so the first fade-in rises from zero.
        _spineDepthContainer.alpha = 0f;
        _spineDepthContainer.UpdateAlpha();
        _dailyImage = GetComponentInChildren<DailyImageManager>();
    }

    /// <summary>
    /// Waits for the scene manager, then builds the candidate list from stickers at the user's
    /// level that are not unlocked. If there are none, all items count as found. Otherwise an empty
    /// name from GetSticker means today's item was already found. Daily data is saved whenever
    /// candidates exist.
    /// </summary>
    IEnumerator Start() {
        while (!SceneManager.Instance.isReady) {
            yield return null;
        }
        _dailyStickerNames = new List<string>();
        foreach (string item in Constants.stickersData.Keys) {
            if (Constants.stickersData[item].level == Constants.CurrentUserData().level &&
                Constants.stickersData[item].isUnlocked == false) {
                _dailyStickerNames.Add(item);
            }
        }
        string _stickerName = string.Empty;
        if (_dailyStickerNames.Count > 0) {
            _stickerName = Constants.dailyData.GetSticker(_dailyStickerNames);
            if (_stickerName == string.Empty) {
                _todayItemFound = true;
            }
            SaveLoadData.SaveDailyData();
        }
        else {
            _allItemsFound = true;
        }
        // The image is loaded only when a sticker was picked.
        if (_stickerName != string.Empty) {
            _dailyImage.LoadItem(_stickerName);
        }
        gameObject.SetActive(false);
        yield return SceneManager.Instance.sync();
    }
    #endregion

    #region Transition
    public override void SetTransitionIn() {
        base.SetTransitionIn();
        _spineDepthContainer.alpha = 0f;
    }

    public override void SetTransitionOut() {
        base.SetTransitionOut();
        _spineDepthContainer.alpha = 1f;
    }

    /// <summary>
    /// Fades the Spine characters over 0.4 s alongside the base transition, starting from the alpha
    /// set in SetTransitionIn or SetTransitionOut.
    /// </summary>
    protected override void StartAlphaTransition(float endAlpha, bool isGameScene = false) {
        TweenAlphaSpine.Begin(_spineDepthContainer.gameObject, 0.4f, endAlpha);
        base.StartAlphaTransition(endAlpha, isGameScene);
    }
    #endregion
}
