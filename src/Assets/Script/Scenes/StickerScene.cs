/*
 * Drives the sticker page scene: it builds the tray of placeable stickers, restores the stickers
 * saved for the current level onto the spine level layer, and keeps the free save-key pool in
 * StickerKeyData in step with ListAnimationData and the user's saved data. Awake sizes the key
 * pool and starts a once-per-second idle timer. Initialize adds earned star stickers and then
 * loads the saved stickers. OnStickerLoaded counts their load callbacks and, once all have
 * reported, hides the scene and marks it ready. ChangeScene may place an item-of-the-day sticker
 * and fades the panels in or out, while Update keeps the spine layer's alpha matched to the scene
 * panel. When the idle counter reaches 150, PlayEvent disables colliders and runs a pinata or
 * swiper event, and FinishedEvent restores the colliders and the timer.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// Sticker scene.
/// </summary>
public class StickerScene : SceneClass
{
	public List<Camera> cameras;
	public GameObject stickersGrid;
	public GameObject stickerPrefab;
	public GameObject stickerStarPrefab;
	public GameObject stickerAnimationPrefab;
	public GameObject stickerAnimationStarPrefab;
	public UITexture background;
	public UISprite minigameButtonBg;
	public UIPanel panelUI;
	public SwiperMoment swiperMoment;
	public PinataView pinataView;

	/// <summary>
	/// Background texture names, appended to AssetsManager.GetUITexturePath() and loaded with
	/// Resources.Load in UpdateStickerMinigameStage, one per LEVEL case.
	/// </summary>
	private const string BG_JUNGLE = "BG_rain_forest";
	private const string BG_BENNY = "BG_benny_barn";
	private const string BG_ISA = "BG_isa_garden";
	private const string BG_PURPLE = "BG_purple_planet";
	private const string BG_NUTTY = "BG_nutty_forest";

	/// <summary>
	/// Sprite names for the minigame button in UpdateStickerMinigameStage; the Barn one is also
	/// loaded as a texture resource for a UITexture overlay.
	/// </summary>
	private const string BTN_JUNGLE = "buggaGameBtn";
	private const string BTN_BENNY = "bennyBarnBtn";
	private const string BTN_ISA = "isaGardenGameBtn";
	private const string BTN_PURPLE = "purplePlanetGameBtn";
	private const string BTN_NUTTY = "nuttyForestGameBtn";

	/// <summary>
	/// Size of the free save-key pool. Awake sets it to LOWER_LIMIT_STICKER (15) only when the
	/// device check passes and Screen.width is 1024, otherwise to LIMIT_STICKER (25); being static,
	/// the last value set also governs RemoveAllStickersInScene.
	/// </summary>
	public static int MAX_STICKERS = 25;
	private const int LIMIT_STICKER = 25;
	private const int LOWER_LIMIT_STICKER = 15;

	/// <summary>
	/// Static, so it outlives scene instances: once an item-of-the-day has been placed, later
	/// ChangeScene calls reuse Constants.DAILY_LEVEL instead of rolling again.
	/// </summary>
	public static bool hasDaily = false;

	/// <summary>
	/// Colliders that PlayEvent switched off, kept so FinishedEvent re-enables exactly that set
	/// before clearing it.
	/// </summary>
	private Collider [] colliders;
	/// <summary>
	/// 0 before any idle event, 1 after a pinata, 2 after a swiper; PlayEvent uses it to force the
	/// other event next time.
	/// </summary>
	private int lastEvent = 0;

	/// <summary>
	/// Idle counter, advanced by PlayEvent each second the scene object is active and reset to 1
	/// when inactive, after an event starts, or by ResetEventTimer.
	/// </summary>
	private int timeTillEvent = 1;

	private UIPanel _uiBGPanel;
	private List<PlaceSticker> _placeStickers;
	private UIScrollView _uiScrollView;
	private UIRoot _root;
	/// <summary>
	/// Resource path of the loaded background; empty means none is loaded, which forces
	/// UpdateStickerMinigameStage to reload even for the same level.
	/// </summary>
	private string _path;
	private LEVEL _level;
	private GameObject _stickerDaily;
	/// <summary>
	/// Both stay null until ChangeScene places an item-of-the-day; EnableButtons and DisableButtons
	/// check _stickerItemOftheDay before touching either.
	/// </summary>
	private StickerAnimation _stickerItemOftheDay;

    /// <summary>
    /// Gets the sticker daily.
    /// </summary>
    /// <value>The sticker daily.</value>
	public GameObject StickerDaily
	{
		get { return _stickerDaily; }
	}

    /// <summary>
    /// Gets the sticker item ofthe day.
    /// </summary>
    /// <value>The sticker item ofthe day.</value>
	public StickerAnimation StickerItemOftheDay
	{
		get { return _stickerItemOftheDay; }
	}

    /// <summary>
    /// Gets the level.
    /// </summary>
    /// <value>The level.</value>
	public LEVEL level
	{
		get { return _level; }
	}

    /// <summary>
    /// Gets the first sticker.
    /// </summary>
    /// <value>The first sticker.</value>
	public PlaceSticker firstSticker
	{
		get 
		{ 
			if (_placeStickers != null)
			{
				if (_placeStickers.Count > 1)
				{
					// Sorting with PlaceSticker's own comparison before indexing makes element 0
					// the lowest-ordered tray sticker, even if AddSticker appended entries since
					// the last sort.
					_placeStickers.Sort();
				}

				return _placeStickers[0]; 
			}

			return null;
		}
	}

    /// <summary>
    /// Gets the last sticker.
    /// </summary>
    /// <value>The last sticker.</value>
	public PlaceSticker lastSticker
	{
		get 
		{ 
			if (_placeStickers != null)
			{
				if (_placeStickers.Count > 1)
				{
					_placeStickers.Sort();
				}

				// Same sort as firstSticker, so this returns the highest-ordered tray sticker.
				return _placeStickers[_placeStickers.Count - 1]; 
			}

			return null;
		}
	}

	/// <summary>
	/// Raises the completed changed event.
	/// </summary>
	protected override void OnCompletedChanged()
	{
		// Only after a fade that ended at alpha 0 are the tray panel, background panel and spine
		// layer zeroed and deactivated, so the hidden stickers neither render nor take input; a
		// fade-in leaves them as they are.
		if (_uiPanal.alpha == 0f)
		{
			panelUI.alpha = 0f;

			_uiBGPanel.alpha = 0f;
			_uiBGPanel.gameObject.SetActive(false);

			SpineLevelManager.Instance.Alpha = _uiPanal.alpha;
			SpineLevelManager.Instance.gameObject.SetActive(false);
		}

		base.OnCompletedChanged();
	}

	/// <summary>
	/// Raises the completed game changed event.
	/// </summary>
	protected override void OnCompletedGameChanged()
	{
		// Same hiding as OnCompletedChanged, for the game-scene completion path.
		if (_uiPanal.alpha == 0f)
		{
			panelUI.alpha = 0f;

			_uiBGPanel.alpha = 0f;
			_uiBGPanel.gameObject.SetActive(false);

			SpineLevelManager.Instance.Alpha = _uiPanal.alpha;
			SpineLevelManager.Instance.gameObject.SetActive(false);
		}

		base.OnCompletedGameChanged();
	}

	void OnStickerLoaded(LEVEL level)
	{
		// Each StickerAnimation raises onStickerLoaded when its load finishes; the shared counter,
		// reset to 0 in Awake, reaches the saved count for the level once every sticker from
		// LoadStickerInScene has reported. Example: with three saved stickers, finalization runs
		// on the third callback.
		Constants.stickerLoadedCount++;
		if(Constants.stickerLoadedCount >= Constants.CurrentUserData().GetStickersData(level).Count)
		{
			// Finalization restores stacking order, turns on gestures, then hides the scene until
			// ChangeScene shows it; unsubscribing keeps any later onStickerLoaded raise from
			// running this again.
			SortStickerInScene(level);
			EnableStickerInScene();

			SpineLevelManager.Instance.UpdateContainer();

			gameObject.SetActive(false);
			_uiBGPanel.gameObject.SetActive(false);
			SpineLevelManager.Instance.gameObject.SetActive(false);

			StickerAnimation.onStickerLoaded -= OnStickerLoaded;
			
			Constants.isStickerReady = true;

			SetUpTutorialParameter();
		}
	}

    /// <summary>
    /// Enabled Tutorial
    /// </summary>
	public override void EnabledTutorial()
	{
		// A Constants.FORCE_POPUP other than -1 suppresses this entry's music and tutorial once
		// and then resets to -1, so the following call runs normally.
		if (Constants.FORCE_POPUP == -1)
		{
			base.EnabledTutorial();

			// The running tutorial and all queued audio are stopped first so the level's
			// sticker-page music loop and the sticker tutorial start clean; a level with no case
			// gets no music.
			TutorialManager.Instance.StopTutorial();

			AudioManager.StopSoundOfType(SoundType.MUSIC);
			AudioManager.StopSoundOfType(SoundType.VO);
			AudioManager.StopAndClearQueue();

			switch(Constants.CURRENT_LEVEL)
			{
				case LEVEL.RainForest :
					AudioManager.PlayLoop("StickerPages/rain_forest_sp_loop", SoundType.MUSIC, 0.75f);
					break;
				case LEVEL.Barn :
					AudioManager.PlayLoop("StickerPages/benny_barn_sp_loop", SoundType.MUSIC, 0.75f);
					break;
				case LEVEL.Garden :
					AudioManager.PlayLoop("StickerPages/isa_garden_sp_loop", SoundType.MUSIC, 0.75f);
					break;
				case LEVEL.PPlanet :
					AudioManager.PlayLoop("StickerPages/purple_planet_sp_loop", SoundType.MUSIC, 0.75f);
					break;
				case LEVEL.Nutty :
					AudioManager.PlayLoop("StickerPages/nutty_forest_sp_loop", SoundType.MUSIC, 0.75f);
					break;
			}

			TutorialManager.Instance.StartTutorial(TUTORIAL.STICKER);
		}
		else
		{
			Constants.FORCE_POPUP = -1;
		}
	}

	void OnEnable()
	{
		// Subscribed only while enabled, so a hi-five that finishes while the scene is inactive
		// does not unlock the daily sticker here.
		HiFiveAnimation.onCompleted += OnCompletedHiFive;
	}

	void OnDisable()
	{
		HiFiveAnimation.onCompleted -= OnCompletedHiFive;
	}

    /// <summary>
    /// Raises the completed hifive event.
    /// </summary>
    /// <param name="showState">Show state.</param>
	void OnCompletedHiFive(SHOW_STATE showState)
	{
		// Only the daily show state with a non-empty daily sticker name unlocks it;
		// PickupDailySticker is then applied and the daily data saved at once.
		if(showState == SHOW_STATE.DAILY && Constants.dailyData.stickerName != string.Empty)
		{
			TrackingManager.TrackCustomEvent("challenge_completed");

			SceneManager.Instance.UnlockStickerDaily(Constants.dailyData.stickerName);
			Constants.dailyData.PickupDailySticker();
			SaveLoadData.SaveDailyData();
		}
	}

	void OnDestroy()
	{
		// Stops the repeating PlayEvent and any WaitForStickerDaily coroutine, and unhooks the
		// static onStickerLoaded event, which would otherwise keep a delegate to this destroyed
		// instance; skeleton assets gathered by AddSticker are cleared through Constants.
		CancelInvoke();
		StopAllCoroutines();

		StickerAnimation.onStickerLoaded -= OnStickerLoaded;
		Constants.ClearSkeletonAssets();
	}

    /// <summary>
    /// Awake this instance.
    /// </summary>
	protected override void Awake()
	{
		base.Awake();

		// Readiness flags start false for each new scene instance; OnStickerLoaded or
		// LoadStickerInScene set isStickerReady, and the ChangeScene paths set isDailyItemReady.
		Constants.isStickerReady = false;
		Constants.isDailyItemReady = false;

		if (AndroidPhoneOrTablet.IsDeviceAKindle())
		{
			if (Screen.width == 1024)
			{
				MAX_STICKERS = LOWER_LIMIT_STICKER;
			}
			else
			{
				MAX_STICKERS = LIMIT_STICKER;
			}
		}
		else
		{
			MAX_STICKERS = LIMIT_STICKER;
		}

		Constants.stickerLoadedCount = 0;

		_type = SCENE.STICKER;

		// Panels start disabled; SetTransitionIn and SetTransitionOut enable them before any fade.
		_uiPanal.enabled = false;
		panelUI.enabled = false;

		// The UIPanel enclosing the background texture is looked up once, then faded and toggled
		// alongside panelUI.
		_uiBGPanel = background.gameObject.GetComponentInParents<UIPanel>();
		_uiBGPanel.enabled = false;

		// Seeds the free save-key pool with "0" through MAX_STICKERS-1, e.g. "0" to "24" at the
		// default size; LoadStickerInScene and AddStickerInScene remove the keys in use.
		for (int i = 0; i < MAX_STICKERS; i++)
		{
			StickerKeyData.Instance.Add(i.ToString());
		}

		// Must be in place before any sticker load starts, since OnStickerLoaded has to count
		// every callback.
		StickerAnimation.onStickerLoaded += OnStickerLoaded;

		timeTillEvent = 1;
		CancelInvoke("PlayEvent");
		// Idle timer: PlayEvent runs every second, starting one second from now; cancelling first
		// prevents a duplicate schedule.
		InvokeRepeating("PlayEvent", 1f, 1f);
	}

	public void Initialize()
	{
		// Star textures are checked before the star tray entries that use them; the stars get
		// negative indices -1, -2 and -3, so AddSticker builds them from the star prefab.
		Constants.CheckTextureData(STICKER_LEVEL.JUNIOR);
		Constants.CheckTextureData(STICKER_LEVEL.GREAT);
		Constants.CheckTextureData(STICKER_LEVEL.SUPER);

		if (Constants.CurrentUserData().starJunior != string.Empty)
		{
			AddSticker("starJunior", -1);
		}

		if (Constants.CurrentUserData().starGreat != string.Empty)
		{
			AddSticker("starGreat", -2);
		}

		if (Constants.CurrentUserData().starSuper != string.Empty)
		{
			AddSticker("starSuper", -3);
		}

		// _root must be set before LoadStickerInScene, which passes it to each
		// StickerAnimation.LoadSticker; clearing _path makes the next UpdateStickerMinigameStage
		// load a background even for an unchanged level.
		_root = NGUITools.GetRoot(gameObject).GetComponent<UIRoot>();
		_path = string.Empty;
	
		LoadStickerInScene();
	}

    /// <summary>
    /// Loads the sticker in scene.
    /// </summary>
	void LoadStickerInScene()
	{
		Dictionary<string, StickerAniData> loadedStickersData = Constants.CurrentUserData().GetStickersData(Constants.CURRENT_LEVEL);
		List<string> loadedStickerKeys = new List<string>(loadedStickersData.Keys);

		if (loadedStickersData.Count > 0)
		{
			for (int i = 0; i < loadedStickerKeys.Count; i++)
			{
				// The part of the saved key before the first underscore is compared with the free
				// key pool, e.g. key "4_x" yields "4", and matching free keys are removed so those
				// slots count as used.
				string spriteName = loadedStickerKeys[i].Split('_')[0];

				for (int j = 0; j < StickerKeyData.Instance.Count(Constants.CURRENT_LEVEL); j++)
				{
					if (spriteName == StickerKeyData.Instance.Data(Constants.CURRENT_LEVEL, j))
					{
						StickerKeyData.Instance.RemoveAt(Constants.CURRENT_LEVEL, j);
					}
				}

				StickerAniData stickerAniData = loadedStickersData[loadedStickerKeys[i]];
				
				GameObject stickerObject = null;
				// The three star names use the star animation prefab, every other name the regular
				// one; each object goes under the level layer given by the saved data's own level
				// value.
				if (stickerAniData.name != "starJunior" && stickerAniData.name != "starGreat" && stickerAniData.name != "starSuper" )
				{
					stickerObject = Instantiate(stickerAnimationPrefab) as GameObject;
				}
				else
				{
					stickerObject = Instantiate(stickerAnimationStarPrefab) as GameObject;
				}
				stickerObject.name = stickerAniData.name;
				SpineLevelManager.Instance.AddChildToLevel((LEVEL)stickerAniData.level, stickerObject.transform);
				
				StickerAnimation stickerAnimation = stickerObject.GetComponent<StickerAnimation>();
				// Completion is reported through onStickerLoaded, and OnStickerLoaded does the
				// finalization once all stickers have reported.
				stickerAnimation.LoadSticker(stickerAniData, _root, this);
			}
		}
		else
		{
			// With no saved stickers no callback will arrive, so the hide-and-ready steps of
			// OnStickerLoaded run here directly, without sorting or enabling gestures.
			SpineLevelManager.Instance.UpdateContainer();

			gameObject.SetActive(false);
			_uiBGPanel.gameObject.SetActive(false);
			SpineLevelManager.Instance.gameObject.SetActive(false);

			Constants.isStickerReady = true;

			SetUpTutorialParameter();
		}
	}

	void SetUpTutorialParameter()
	{
		// The tap, resize and remove tutorials are wanted only when the current level has placed
		// stickers.
		if (ListAnimationData.Instance.Count(Constants.CURRENT_LEVEL) > 0)
		{
			Constants.shouldPlayTapStickerTut = true;
			Constants.shouldPlayStickerResizeTut = true;
			Constants.shouldPlayRemoveStickerTut = true;
		}
		else
		{
			Constants.shouldPlayTapStickerTut = false;
			Constants.shouldPlayStickerResizeTut = false;
			Constants.shouldPlayRemoveStickerTut = false;
		}

		// The tray tutorial needs at least one tray sticker and the swipe tutorial more than five,
		// e.g. six; with a null or empty tray the swipe flag keeps its previous value.
		if (_placeStickers != null && _placeStickers.Count > 0)
		{ 
			Constants.shouldPlayStickerTrayTut = true;

			if (_placeStickers.Count > 5)
			{
				Constants.shouldPlayStickerSwipeTut = true;
			}
			else
			{
				Constants.shouldPlayStickerSwipeTut = false;
			}
		}
		else
		{
			Constants.shouldPlayStickerTrayTut = false;
		}
	}

    /// <summary>
    /// Changes the scene.
    /// </summary>
    /// <param name="endAlpha">End alpha.</param>
	public override void ChangeScene(float endAlpha)
	{
		// Activated first because coroutines cannot start on an inactive object; buttons and the
		// tutorial stay off during the transition.
		gameObject.SetActive(true);

		DisableButtons();
		DisabledTutorial();

		if (endAlpha == 1f)
		{
			if (!hasDaily)
			{
				// Random.value scaled by the number of LEVEL names and truncated picks one enum
				// position, and the daily item appears only if it equals the current level's
				// value. Example: with five names, 0.45 gives 2.25, truncated to 2, matching a
				// level whose value is 2.
				bool hasNow = (int)(UnityEngine.Random.value * Enum.GetNames(typeof(LEVEL)).Length) == (int)Constants.CURRENT_LEVEL;
				if(hasNow && Constants.dailyData.stickerName != string.Empty)
				{
					Constants.DAILY_LEVEL = Constants.CURRENT_LEVEL;
					
					_stickerDaily = Instantiate (stickerAnimationPrefab) as GameObject;
					_stickerDaily.name = Constants.dailyData.stickerName;
					SpineLevelManager.Instance.AddChildToLevel(Constants.CURRENT_LEVEL, _stickerDaily.transform);
					
					_stickerItemOftheDay = _stickerDaily.GetComponent<StickerAnimation>();
					_stickerItemOftheDay.isItemOftheDay = true;
					_stickerItemOftheDay.LoadItemOfTheDay(_stickerDaily.name, _root, this);
					hasDaily = true;
				}
				else
				{
					Constants.isDailyItemReady = true;
				}
			}
			else
			{
				// Once placed, the daily item is recreated only on Constants.DAILY_LEVEL.
				if (Constants.DAILY_LEVEL == Constants.CURRENT_LEVEL && Constants.dailyData.stickerName != string.Empty)
				{
					_stickerDaily = Instantiate (stickerAnimationPrefab) as GameObject;
					_stickerDaily.name = Constants.dailyData.stickerName;
					SpineLevelManager.Instance.AddChildToLevel(Constants.DAILY_LEVEL, _stickerDaily.transform);
					
					_stickerItemOftheDay = _stickerDaily.GetComponent<StickerAnimation>();
					_stickerItemOftheDay.isItemOftheDay = true;
					_stickerItemOftheDay.LoadItemOfTheDay(_stickerDaily.name, _root, this);
				}
				else
				{
					Constants.isDailyItemReady = true;
				}
			}
			
			// The fade-in waits until isDailyItemReady is true; branches that load no daily item
			// set it directly, so they fade without delay.
			StartCoroutine(WaitForStickerDaily(endAlpha));
		}
		else
		{
			// A fade-out needs no daily item, so the flag is set and the fade starts at once.
			Constants.isDailyItemReady = true;

			StartAlphaTransition(endAlpha);
		}
	}

    /// <summary>
    /// Waits for sticker daily.
    /// </summary>
    /// <returns>The for sticker daily.</returns>
    /// <param name="endAlpha">End alpha.</param>
	IEnumerator WaitForStickerDaily(float endAlpha)
	{
		while (!Constants.isDailyItemReady)
		{
			yield return null;
		}

		StartAlphaTransition(endAlpha);

		yield return SceneManager.Instance.sync();
	}

	void Update()
	{
		// Copies the scene panel's alpha to the spine layer each frame so it follows the fade
		// tween; assigning only on a change avoids redundant sets.
		if (SpineLevelManager.Instance.Alpha != _uiPanal.alpha)
		{
			SpineLevelManager.Instance.Alpha = _uiPanal.alpha;
		}
	}

    /// <summary>
    /// Enables the buttons.
    /// </summary>
	public override void EnableButtons()
	{
		base.EnableButtons();

		// Re-enables every non-null placed StickerAnimation on the current level, and the daily
		// sticker along with its collider.
		if (ListAnimationData.Instance.Count(Constants.CURRENT_LEVEL) > 0)
		{
			for (int i = 0; i < ListAnimationData.Instance.Count(Constants.CURRENT_LEVEL); i++)
			{
				if (ListAnimationData.Instance.Data(Constants.CURRENT_LEVEL, i) != null)
				{
					ListAnimationData.Instance.Data(Constants.CURRENT_LEVEL, i).enabled = true;
				}
			}
		}
		
		if (_stickerItemOftheDay != null)
		{
			_stickerItemOftheDay.enabled = true;
			BoxCollider boxCollider = _stickerDaily.GetComponent<BoxCollider>();
			if (boxCollider != null)
			{
				boxCollider.enabled = true;
			}
		}

		// The tray list is built lazily from active children only and sorted; it is then cached
		// and extended by AddSticker.
		if (_placeStickers == null)
		{
			_placeStickers = new List<PlaceSticker>(GetComponentsInChildren<PlaceSticker>());
			if (_placeStickers.Count > 1)
			{
				_placeStickers.Sort();
			}
		}

		for (int i = 0; i < _placeStickers.Count; i++)
		{
			_placeStickers[i].enabled = true;
		}
		
		if (_uiScrollView == null)
		{
			_uiScrollView = GetComponentInChildren<UIScrollView>();
		}
		
		_uiScrollView.enabled = true;

		// Tutorial flags are refreshed because the tray and level contents may have changed while
		// the buttons were disabled.
		SetUpTutorialParameter();
	}

    /// <summary>
    /// Disables the buttons.
    /// </summary>
	public override void DisableButtons()
	{
		// Mirror of EnableButtons that sets everything disabled; the same lazy list and
		// scroll-view lookup runs here because ChangeScene calls this first.
		base.DisableButtons();
		
		if (ListAnimationData.Instance.Count(Constants.CURRENT_LEVEL) > 0)
		{
			for (int i = 0; i < ListAnimationData.Instance.Count(Constants.CURRENT_LEVEL); i++)
			{
				if (ListAnimationData.Instance.Data(Constants.CURRENT_LEVEL, i) != null)
				{
					ListAnimationData.Instance.Data(Constants.CURRENT_LEVEL, i).enabled = false;
				}
			}
		}
		
		if (_stickerItemOftheDay != null)
		{
			_stickerItemOftheDay.enabled = false;
			BoxCollider boxCollider = _stickerDaily.GetComponent<BoxCollider>();
			if (boxCollider != null)
			{
				boxCollider.enabled = false;
			}
		}

		if (_placeStickers == null)
		{
			_placeStickers = new List<PlaceSticker>(GetComponentsInChildren<PlaceSticker>());
			if (_placeStickers.Count > 1)
			{
				_placeStickers.Sort();
			}
		}

		for (int i = 0; i < _placeStickers.Count; i++)
		{
			_placeStickers[i].enabled = false;
		}

		if (_uiScrollView == null)
		{
			_uiScrollView = GetComponentInChildren<UIScrollView>();
		}

		_uiScrollView.enabled = false;
	}

    /// <summary>
    /// Sets the transition in.
    /// </summary>
	public override void SetTransitionIn()
	{
		base.SetTransitionIn();

		// A transition in starts both panels and the spine layer at alpha 0 so that
		// StartAlphaTransition can fade them up.
		SpineLevelManager.Instance.SetActiveLevel(Constants.CURRENT_LEVEL, true);
		
		_uiBGPanel.gameObject.SetActive(true);

		panelUI.alpha = 0f;
		panelUI.enabled = true;

		_uiBGPanel.alpha = 0f;
		_uiBGPanel.enabled = true;

		SpineLevelManager.Instance.Alpha = 0f;
		SpineLevelManager.Instance.UpdateContainer();
	}

    /// <summary>
    /// Sets the transition out.
    /// </summary>
	public override void SetTransitionOut()
	{
		base.SetTransitionOut();

		// A transition out starts fully visible at alpha 1 for the fade down.
		SpineLevelManager.Instance.SetActiveLevel(Constants.CURRENT_LEVEL, true);

		_uiBGPanel.gameObject.SetActive(true);

		panelUI.enabled = true;
		panelUI.alpha = 1f;
		
		_uiBGPanel.alpha = 1f;
		_uiBGPanel.enabled = true;

		SpineLevelManager.Instance.Alpha = 1f;
		SpineLevelManager.Instance.UpdateContainer();
	}

    /// <summary>
    /// Starts the alpha transition.
    /// </summary>
    /// <param name="endAlpha">End alpha.</param>
    /// <param name="isGameScene">If set to <c>true</c> is game scene.</param>
	protected override void StartAlphaTransition(float endAlpha, bool isGameScene = false)
	{
		// Both NGUI panels tween to endAlpha over 0.5 seconds; the spine layer follows through
		// Update.
		TweenAlpha.Begin(panelUI.gameObject, 0.5f, endAlpha);
		TweenAlpha.Begin(_uiBGPanel.gameObject, 0.5f, endAlpha);

		base.StartAlphaTransition(endAlpha, isGameScene);
	}

    /// <summary>
    /// Removes the daily sticker in scene.
    /// </summary>
    /// <param name="level">Level.</param>
	public void RemoveDailyStickerInScene(LEVEL level)
	{
		// Destroys the first StickerAnimation flagged as item-of-the-day in that level's list,
		// then stops searching.
		if (ListAnimationData.Instance.Count(level) > 0)
		{
			for (int i = 0; i < ListAnimationData.Instance.Count(level); i++)
			{
				Debug.Log(ListAnimationData.Instance.Data(level, i).isItemOftheDay);

				if (ListAnimationData.Instance.Data(level, i).isItemOftheDay)
				{
					Debug.Log("HERE");
					Destroy(ListAnimationData.Instance.Data(level, i).gameObject);
					break;
				}
			}
		}
	}
	
    /// <summary>
    /// Adds the sticker in scene.
    /// </summary>
    /// <param name="level">Level.</param>
    /// <param name="stickerAnimation">Sticker animation.</param>
	public void AddStickerInScene(LEVEL level, StickerAnimation stickerAnimation)
	{
		// Registers a newly placed sticker and takes its saveKey out of the free pool so it is not
		// handed out again.
		ListAnimationData.Instance.Add(level, stickerAnimation);
		SpineLevelManager.Instance.UpdateContainer();

		StickerKeyData.Instance.Remove(level, stickerAnimation.saveKey);

		SetUpTutorialParameter();
	}

    /// <summary>
    /// Removes the sticker in scene.
    /// </summary>
    /// <param name="level">Level.</param>
    /// <param name="stickerAnimation">Sticker animation.</param>
	public void RemoveStickerInScene(LEVEL level, StickerAnimation stickerAnimation)
	{
		// Reverse of AddStickerInScene: the object is destroyed and unregistered, its saveKey is
		// returned to the free pool, its saved data is dropped and the save is written.
		AudioManager.Play("StickerPages/ClearScreenCrumple_SFX_01", SoundType.SFX);

		Destroy(stickerAnimation.gameObject);

		ListAnimationData.Instance.Remove(level, stickerAnimation);
		
		StickerKeyData.Instance.Add(level, stickerAnimation.saveKey);
		
		Constants.CurrentUserData().RemoveStickerAniDataAt(stickerAnimation.saveKey, level);
		
		SaveLoadData.SaveData();

		SetUpTutorialParameter();
	}

    /// <summary>
    /// Removes all stickers in scene.
    /// </summary>
    /// <param name="level">Level.</param>
	public void RemoveAllStickersInScene(LEVEL level)
	{
		AudioManager.Play("StickerPages/ClearScreenCrumple_SFX_01", SoundType.SFX);

		// Unity defers Destroy to the end of the frame, so the list can still be walked before
		// Clear.
		if (ListAnimationData.Instance.Count(level) > 0)
		{
			for (int i = 0; i < ListAnimationData.Instance.Count(level); i++)
			{
				Destroy(ListAnimationData.Instance.Data(level, i).gameObject);
			}
		}
		
		ListAnimationData.Instance.Clear(level);
		
		// The level's free key pool is rebuilt to "0" through MAX_STICKERS-1, matching Awake's
		// seeding.
		StickerKeyData.Instance.Clear(level);
		for (int i = 0; i < MAX_STICKERS; i++)
		{
			StickerKeyData.Instance.Add(level, i.ToString());
		}
		
		Constants.CurrentUserData().ClearStickerAniData(level);
		
		SaveLoadData.SaveData();

		SetUpTutorialParameter();
	}

    /// <summary>
    /// Sorts the sticker in scene.
    /// </summary>
    /// <param name="level">Level.</param>
	public void SortStickerInScene(LEVEL level)
	{
		// After sorting, each sticker gets BringToFront with its list position 0, 1, 2 and so on;
		// zero or one sticker needs no reordering.
		int count = ListAnimationData.Instance.Count(level);

		if (count > 1)
		{
			ListAnimationData.Instance.Sort(level);

			for (int i = 0; i < count; i++)
			{
				ListAnimationData.Instance.Data(level, i).BringToFront(i);
			}
		}
	}

    /// <summary>
    /// Enables the sticker in scene.
    /// </summary>
	public void EnableStickerInScene()
	{
		int count = ListAnimationData.Instance.Count(Constants.CURRENT_LEVEL);

		if (count > 0)
		{
			for (int i = 0; i < count; i++)
			{
				// Turns on gesture handling for each placed sticker on the current level;
				// DisableStickerInScene is the inverse.
				ListAnimationData.Instance.Data(Constants.CURRENT_LEVEL, i).EnableGestureEvent();
			}
		}
	}

    /// <summary>
    /// Disables the sticker in scene.
    /// </summary>
	public void DisableStickerInScene()
	{
		int count = ListAnimationData.Instance.Count(Constants.CURRENT_LEVEL);

		if (count > 0)
		{
			for (int i = 0; i < count; i++)
			{
				ListAnimationData.Instance.Data(Constants.CURRENT_LEVEL, i).DisableGestureEvent();
			}
		}
	}

    /// <summary>
    /// Updates the sticker minigame stage.
    /// </summary>
    /// <param name="level">Level.</param>
	public void UpdateStickerMinigameStage(LEVEL level)
	{
		// Reloads only when the level changes or no background is loaded; the old texture is
		// unloaded with Resources.UnloadAsset before the new one is loaded.
		if (_level != level || _path == string.Empty)
		{
			if (background.mainTexture != null)
			{
				Resources.UnloadAsset(background.mainTexture);
				background.mainTexture = null;
				_path = string.Empty;
			}
			
			_level = level;
			// Resets the button to its sprite and hides any UITexture left over from a previous
			// Barn setup, so switching away from Barn shows the sprite again.
			minigameButtonBg.enabled = true;
			UITexture buttonTexture = minigameButtonBg.GetComponent<UITexture>();
			if (buttonTexture != null)
			{
				buttonTexture.enabled = false;
			}
			
			switch (_level)
			{
				case LEVEL.RainForest :
					_path = AssetsManager.GetUITexturePath() + BG_JUNGLE;
					minigameButtonBg.spriteName = BTN_JUNGLE;
					break;
				case LEVEL.Barn :
					_path = AssetsManager.GetUITexturePath() + BG_BENNY;
					minigameButtonBg.spriteName = BTN_BENNY;

					// For Barn the button is drawn by a UITexture loaded under the button name,
					// given the sprite's depth and size, with a UILocalizeTexture added and the
					// sprite hidden.
					UITexture uITexture = NGUITools.AddMissingComponent<UITexture>(minigameButtonBg.cachedGameObject);
					uITexture.mainTexture = Resources.Load(AssetsManager.GetUITexturePath() + BTN_BENNY) as Texture2D;

					NGUITools.AddMissingComponent<UILocalizeTexture>(minigameButtonBg.cachedGameObject);

					uITexture.depth = minigameButtonBg.depth;
					uITexture.width = minigameButtonBg.width;
					uITexture.height = minigameButtonBg.height;
					uITexture.enabled = true;

					minigameButtonBg.enabled = false;

					break;
				case LEVEL.Garden :
					_path = AssetsManager.GetUITexturePath() + BG_ISA;
					minigameButtonBg.spriteName = BTN_ISA;
					break;
				case LEVEL.PPlanet :
					_path = AssetsManager.GetUITexturePath() + BG_PURPLE;
					minigameButtonBg.spriteName = BTN_PURPLE;
					break;
				case LEVEL.Nutty :
					_path = AssetsManager.GetUITexturePath() + BG_NUTTY;
					minigameButtonBg.spriteName = BTN_NUTTY;
					break;
			}
			
			background.mainTexture = Resources.Load(_path) as Texture2D;
		}
	}

    /// <summary>
    /// Adds the sticker.
    /// </summary>
    /// <param name="spriteName">Sprite name.</param>
    /// <param name="index">Index.</param>
	public void AddSticker(string spriteName, int index)
	{
		// force to load sticker scene
		gameObject.SetActive(true);
		// On the map scene the object is active only for the duration of this call, so panelUI is
		// enabled here and disabled again before the object is deactivated below.
		if (SceneManager.Instance.currentScene != null && SceneManager.Instance.currentScene.type == SCENE.MAP)
		{
			panelUI.enabled = true;
		}
		
		// assign
		PlaceSticker placeSticker;

		if (index >= 0)
		{
			// Regular stickers get a two-digit name prefix (index 7 gives "07", index 12 gives
			// "12") and depth 20 + index, e.g. 23 for index 3.
			int order = index;
			string orderStr = order.ToString();
			if (order < 10)
			{
				orderStr = "0" + order.ToString();
			}
			
			GameObject gO = NGUITools.AddChild(stickersGrid, stickerPrefab);
			placeSticker = gO.GetComponent<PlaceSticker>();
			placeSticker.index = index;
			placeSticker.isStar = false;
			placeSticker.stickerName = spriteName;
			gO.name = orderStr + spriteName;
			
			
			UISprite uiSprite = gO.GetComponent<UISprite>();
			uiSprite.spriteName = spriteName;
			uiSprite.depth = 20 + index;
			
			// The grid is repositioned after each add so the new child takes its place in the
			// layout.
			UIGridReverseSort grid = gO.transform.parent.GetComponent<UIGridReverseSort>();
			grid.Reposition();

			// Regular stickers register their skeleton asset when one exists for the name;
			// OnDestroy clears these assets.
			SkeletonDataAsset skeleton = Constants.GetSkeletonAssetByName(spriteName);
			if (skeleton != null)
			{
				Constants.AddSkeletonAsset(skeleton);
			}
		}
		else
		{
			// Stars use the absolute index with a "00" prefix (-1 gives "001") and depth 20 +
			// index, so -1 to -3 give depths 19 down to 17, below every regular sticker.
			int order = Mathf.Abs(index);
			string orderStr = order.ToString();
			if (order < 10)
			{
				orderStr = "00" + order.ToString();
			}
			
			GameObject gO = NGUITools.AddChild(stickersGrid, stickerStarPrefab);
			placeSticker = gO.GetComponent<PlaceSticker>();
			placeSticker.index = index;
			placeSticker.isStar = true;
			placeSticker.stickerName = spriteName;
			gO.name = orderStr + spriteName;
			
			UITexture uiTexture = gO.GetComponent<UITexture>();
			switch (spriteName)
			{
			case "starJunior" :
				Constants.CheckTextureData(STICKER_LEVEL.JUNIOR);
				uiTexture.mainTexture = Constants.juniorStar;
				break;
			case "starGreat" :
				Constants.CheckTextureData(STICKER_LEVEL.GREAT);
				uiTexture.mainTexture = Constants.greatStar;
				break;
			case "starSuper" :
				Constants.CheckTextureData(STICKER_LEVEL.SUPER);
				uiTexture.mainTexture = Constants.superStar;
				break;
			}
			
			uiTexture.depth = 20 + index;
			
			UIGridReverseSort grid = gO.transform.parent.GetComponent<UIGridReverseSort>();
			grid.Reposition();
		}
		
		if (SceneManager.Instance.currentScene != null && SceneManager.Instance.currentScene.type == SCENE.MAP)
		{
			panelUI.enabled = false;
			gameObject.SetActive(false);
		}
		
		// When the list is null it is built from all children, inactive ones included, and so
		// already contains the new sticker; otherwise the new one is appended.
		if (_placeStickers == null)
		{
			_placeStickers = new List<PlaceSticker>(GetComponentsInChildren<PlaceSticker>(true));
		}
		else
		{
			_placeStickers.Add(placeSticker);
		}

		if (_placeStickers.Count > 1)
		{
			_placeStickers.Sort();
		}

		SetUpTutorialParameter();
	}

    /// <summary>
    /// Resets the event timer.
    /// </summary>
	public void ResetEventTimer()
	{
		// Restarts the idle countdown from 1, so the next event is again 149 active seconds away.
		timeTillEvent = 1;
	}

    /// <summary>
    /// Plays the event.
    /// </summary>
	void PlayEvent()
	{
		// Counts only while the scene object is active; an inactive scene holds the counter at 1.
		if (!NGUITools.GetActive(gameObject))
		{
			timeTillEvent = 1;
		}
		else
		{
			timeTillEvent++;
		}
		// Starting from 1, the threshold is reached after 149 active ticks; the invoke stays
		// cancelled until FinishedEvent restarts it.
		if (timeTillEvent >= 150)
		{
			timeTillEvent = 1;
			TutorialManager.Instance.StopTutorial();
			CancelInvoke("PlayEvent");
			
			// disable all collider on screen
			
			colliders = GetComponentsInChildren<Collider>();
			// Colliders on active children are turned off so that stickers cannot be touched
			// during the event.
			foreach(Collider c in colliders)
			{
				c.enabled = false;
			}
			
			// play random animation on screen, either pinata or swiper
			int animations = UnityEngine.Random.Range(0, 5);
			
			// don't do it twice in a row
			if (lastEvent == 1) { animations = 5; }
			if (lastEvent == 2) { animations = 0; }
			
			// Range(0, 5) yields 0 to 4, so a first event is a pinata for 0 or 1 and a swiper for
			// 2 to 4; after that the forced values 5 and 0 make the two events alternate.
			if (animations < 2) {
				lastEvent = 1;
				pinataView.finishedPinata += this.FinishedEvent;
				pinataView.ShowPinata();
			} else {
				lastEvent = 2;
				swiperMoment.finishedSwiper += this.FinishedEvent;
				swiperMoment.RunSwiper();
			}
		}
	}
	
	void FinishedEvent()
	{
		// Runs when a pinata or swiper finishes: restarts the sticker tutorial and the one-second
		// PlayEvent schedule, whose counter PlayEvent already reset to 1, and re-enables the
		// stored colliders.
		TutorialManager.Instance.StopTutorial();
		TutorialManager.Instance.StartTutorial(TUTORIAL.STICKER);

		CancelInvoke("PlayEvent");
		InvokeRepeating("PlayEvent", 1f, 1f);
		
		// renable colliders
		if (colliders != null)
		{
			foreach(Collider c in colliders)
			{
				c.enabled = true;
			}
		}
		colliders = null;
	}
}
