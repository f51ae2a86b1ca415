/*
 * Per-level controller that takes the active SceneClass and PopupClass objects at Awake and waits
 * for game services, saved profiles, sticker data and assets. It then opens the first screen for
 * the level type set in gameScene. Screen switches start in ChangeScene and finish in
 * OnChangedScene when a SceneClass raises onChangedScene. Popups form a stack in _openPopups, with
 * the top one in _currentPopup, and the buttons beneath stay disabled until HidePopup pops it.
 * Escape spawns an exit popup, zeroes time and sets pauseCoroutine, which sync() waits on.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

using PlistCS;

public class SceneManager : MonoBehaviour {

	private static SceneManager _instance;
	/// <summary>
	/// Uses the cached instance, then one found in the scene, and only then a new GameObject
	/// carrying this component.
	/// </summary>
	public static SceneManager Instance {
		get {
			if(_instance == null)
			{
				_instance = FindObjectOfType<SceneManager>();
				if(_instance == null)
				{
					GameObject gameObject = new GameObject("SceneManager");
					_instance = gameObject.AddComponent<SceneManager>();
				}
			}

			return _instance;
		}
	}

	public GAME_SCENE gameScene;
	public HiFiveAnimation hiFiveAnimation;
	/// <summary>
	/// While this is true, PauseRoutine keeps looping. Update sets it for the exit popup, and
	/// OnPopupClose clears it when POPUP.EXIT closes.
	/// </summary>
	[HideInInspector] public bool pauseCoroutine=false;
	/// <summary>
	/// Static, so it outlives level loads. Update stores Time.timeScale here just before setting it
	/// to 0.
	/// </summary>
	public static float TimeScaleBeforePopup = 1.0f;
	/// <summary>
	/// Non-null only while an exit popup instance exists. It blocks a second Escape in Update and
	/// drives showExitPopup.
	/// </summary>
	private GameObject _exitPopup;
	/// <summary>
	/// Parent object for the exit popup: the UICamera under this object's parent, or the
	/// MiniGameScene's parent as a fallback in Update.
	/// </summary>
	private GameObject _cameraUI;
	
	//Scene
	private SceneClass _currentScene;
	private SceneClass _nextScene;
	
	//Popup
	private PopupClass _currentPopup;
	/// <summary>
	/// Popups in the order they were shown, newest last. _currentPopup mirrors the last entry.
	/// </summary>
	private List<PopupClass> _openPopups;
	
	private SceneClass[] _scenes;
	private PopupClass[] _popups;
	
	/// <summary>
	/// Set when AssetsManager reports load completion. Start waits on it before _isReady.
	/// </summary>
	private bool _isAssetReady;
	private bool _isReady;
	/// <summary>
	/// False while a scene change or popup show is under way. OnChangedScene or OnPopupClose sets
	/// it back.
	/// </summary>
	private bool _isCompleted;
	private bool _isVideoReady;
	/// <summary>
	/// Set by UnlockStickerDaily so that the next STICKER popup unlocks its sticker without
	/// charging stars.
	/// </summary>
	private bool _isDaily;
	
	/// <summary>
	/// Sticker pending unlock. OnPopupShow unlocks it for free in the daily case, and
	/// UpdateStarLabel otherwise charges its price.
	/// </summary>
	private StickerStore _stickerToUnlock;
	
	private UIProfileButton _currentProfileButton;
	
	//anim sticker 
	private StickerAnimation[] _stickerAnimations;
	
	//disabled button
	private UIButtonReceiver[] _buttons;
	
	//disable full screen click
	private UIFullScreenSkip[] _uiFullScreenSkip;

	public bool isDaily
	{
		get { return _isDaily; }
	}

	public bool isReady
	{
		get{ return _isReady; }
	}

	public bool isCompleted
	{
		get { return _isCompleted; }
	}

	public bool showExitPopup
	{
		get {
			if(_exitPopup != null) return true;
			return false;
		}
	}

	public SceneClass currentScene
	{
		get { return _currentScene; }
	}
	
	public SceneClass nextScene
	{
		get { return _nextScene; }
	}
	
	public PopupClass currentPopup
	{
		get { return _currentPopup;}
	}
	
	public UIProfileButton currentProfileButton
	{
		get { return _currentProfileButton; }
		set { _currentProfileButton = value; }
	}


	/// <summary>
	/// Paired with OnDisable, so a disabled or destroyed manager stops receiving asset, scene and
	/// popup events.
	/// </summary>
	void OnEnable()
	{
		AssetsManager.onLoadCompleted += OnAssetsLoaded;
		
		SceneClass.onChangedScene += OnChangedScene;
		SceneClass.onChangedGameScene += OnChangedGameScene;
		
		PopupClass.onPopupShow += OnPopupShow;
		PopupClass.onPopupClose += OnPopupClose;
	}

	void OnDisable()
	{
		AssetsManager.onLoadCompleted -= OnAssetsLoaded;
		
		SceneClass.onChangedScene -= OnChangedScene;
		SceneClass.onChangedGameScene -= OnChangedGameScene;
		
		PopupClass.onPopupShow -= OnPopupShow;
		PopupClass.onPopupClose -= OnPopupClose;
	}

#region ACTIONS
	private void OnAssetsLoaded()
	{
		_isAssetReady = true;
	}

	/// <summary>
	/// Runs when a SceneClass finishes a transition. Example: ChangeScene(SPLASH, TITLE) sets
	/// _currentScene to SPLASH and _nextScene to TITLE. When SPLASH reports, the types match and
	/// the TITLE branch promotes TITLE at once. A non-TITLE next scene is started instead, and its
	/// own later event carries a type other than _currentScene's, reaching the last branch, which
	/// promotes it.
	/// </summary>
	private void OnChangedScene(SCENE scene)
	{
		if(_currentScene.type == scene)
		{
			if(_nextScene != null)
			{
				// TITLE was already put in its out state by ChangeScene, so it is made current
				// here without another transition.
				if(_nextScene.type != SCENE.TITLE)
				{
					_nextScene.SetTransitionIn();
					_nextScene.ChangeScene(1f);
				}
				else
				{
					_nextScene.EnableButtons();
					_nextScene.EnabledTutorial();
					
					_currentScene = _nextScene;
					_isCompleted = true;
					_nextScene = null;
				}
			}
			else
			{
				// No pending scene means the current scene has just finished entering, as in
				// Start. Minigame scenes get their buttons back but no tutorial.
				_currentScene.EnableButtons();
				if(_currentScene.type!=SCENE.MINIGAME){
					_currentScene.EnabledTutorial();
				}
				_isCompleted = true;
			}
		}
		else
		{
			if(_nextScene != null)
			{
				_nextScene.EnableButtons();
				_nextScene.EnabledTutorial();
				
				_currentScene = _nextScene;
				_isCompleted = true;
				_nextScene = null;
			}
		}
	}

	/// <summary>
	/// Clears unused assets and this object's coroutines, shows loading, then loads the level for
	/// the given value. Minigames use the minigame loading depth and destroy the stars texture
	/// first. Menu levels use the UI depth. Values without a case load nothing.
	/// </summary>
	private void OnChangedGameScene(GAME_SCENE scene)
	{
		Resources.UnloadUnusedAssets();
		StopAllCoroutines();
		
		LoadingManager.Instance.ShowLoading();

		switch(scene)
		{
			case GAME_SCENE.FIRE_FLIES:
				LoadingManager.Instance.ChangeDepthForMiniGame();
				CrashlyticsManager.Log("Switching to Bugga Bugga Bugs");
				Constants.DestroyStarsTexture();
				MinigameManager.Instance.CheckingLevelLoaded(scene,"Fire Flies Mini Game");
				Application.LoadLevel("Fire Flies Mini Game");
				break;
		
			case GAME_SCENE.BENNY_BARN:
				LoadingManager.Instance.ChangeDepthForMiniGame();
				CrashlyticsManager.Log("Switching to Benny's Barn");
				Constants.DestroyStarsTexture();
				MinigameManager.Instance.CheckingLevelLoaded(scene,"Benny Barn Mini Game");
				Application.LoadLevel("Benny Barn Mini Game");
				break;
		
			case GAME_SCENE.ISA_GARDEN:
				LoadingManager.Instance.ChangeDepthForMiniGame();
				CrashlyticsManager.Log("Switching to Isa's Garden");
				Constants.DestroyStarsTexture();
				MinigameManager.Instance.CheckingLevelLoaded(scene,"Isa Garden Mini Game");
				Application.LoadLevel("Isa Garden Mini Game");
				break;
				
			case GAME_SCENE.PURPLE_PLATNET:
				LoadingManager.Instance.ChangeDepthForMiniGame();
				CrashlyticsManager.Log("Switching to Purple Planet");
				Constants.DestroyStarsTexture();
				MinigameManager.Instance.CheckingLevelLoaded(scene,"Purple Pinball Mini Game");
				Application.LoadLevel("Purple Pinball Mini Game");
				break;
				
			case GAME_SCENE.NUT_MACHINE:
				LoadingManager.Instance.ChangeDepthForMiniGame();
				CrashlyticsManager.Log("Switching to Tico's Nutty Forest");
				Constants.DestroyStarsTexture();
				MinigameManager.Instance.CheckingLevelLoaded(scene,"Nut Machine Mini Game");
				Application.LoadLevel("Nut Machine Mini Game");
				break;
				
			case GAME_SCENE.MAIN:
				LoadingManager.Instance.ChangeDepthForUI();
				CrashlyticsManager.Log("Switching to Main Menu");
				Application.LoadLevel("Main");
				break;
		
			case GAME_SCENE.INTRO:
				LoadingManager.Instance.ChangeDepthForUI();
				Application.LoadLevel("Intro");
				break;
			
			case GAME_SCENE.MAP:
				LoadingManager.Instance.ChangeDepthForUI();
				CrashlyticsManager.Log("Switching to Islands");
				Application.LoadLevel("Map");
				break;
		
			case GAME_SCENE.STICKER:
				LoadingManager.Instance.ChangeDepthForMiniGame();
				
				// All worlds share the single Sticker level; only the log message depends on
				// Constants.CURRENT_LEVEL.
				switch(Constants.CURRENT_LEVEL)
				{
					case LEVEL.RainForest:
						CrashlyticsManager.Log("Switching to Rainforest World");
					break;
					case LEVEL.Barn:
						CrashlyticsManager.Log("Switching to Benny's Barn World");
					break;
					case LEVEL.Garden:
						CrashlyticsManager.Log("Switching to Isa's Garden World");
					break;
					case LEVEL.PPlanet:
						CrashlyticsManager.Log("Switching to Purple Planet World");
					break;
					case LEVEL.Nutty:
						CrashlyticsManager.Log("Switching to Tico's Nutty Forest World");
					break;
				}

				Application.LoadLevel("Sticker");
				break;
				
			default:
				break;
		}
	}

	/// <summary>
	/// For a daily STICKER popup, unlocks the pending sticker with UnlockItem(true) and adds it to
	/// the sticker scene. Clearing _stickerToUnlock keeps UpdateStarLabel from charging for it
	/// later.
	/// </summary>
	private void OnPopupShow(POPUP type)
	{
		if(type == POPUP.STICKER)
		{
			if(_stickerToUnlock != null && _isDaily)
			{
				_isDaily = false;
				_stickerToUnlock.UnlockItem(true);
				AddSticker(_stickerToUnlock.spriteName, _stickerToUnlock.stickerIndex);
				_stickerToUnlock = null;
			}
		}
	}

	/// <summary>
	/// An active tutorial is restarted on player select unless AREYOU closed, re-enabled through
	/// the scene after a STICKER popup, and otherwise resumed. Every close ends by restoring scene
	/// buttons and isCompleted.
	/// </summary>
	private void OnPopupClose(POPUP type)
	{
		if(TutorialManager.Instance.currentTutorial!=null){
			if(Instance.currentScene.type==SCENE.PLAYER_SELECT){
				if(type!=POPUP.AREYOU){
					TutorialManager.Instance.currentTutorial.StartTutorial();
				}
			}else if(type==POPUP.STICKER) {
				_currentScene.EnabledTutorial();
			}else{
				TutorialManager.Instance.currentTutorial.ResumeTutorial();
			}
		}
		// Dropping the instance lets Escape open a fresh exit popup, and clearing pauseCoroutine
		// releases anything waiting in sync().
		if(type==POPUP.EXIT){
			Destroy(_exitPopup);
			DestroyImmediate(_exitPopup);
			_exitPopup = null;
			
			EnabledFullScreenClick(true);
			pauseCoroutine = false;
		}
		
		_isCompleted = true;
		_currentScene.EnableButtons();
	}
#endregion	

#region	SCENE_HANDLER
	public void ChangeGameScene(GAME_SCENE to)
	{
		_isCompleted = false;
		_currentScene.ChangeGameScene(0, to);
	}
	
	/// <summary>
	/// Stores the popup in Constants.FORCE_POPUP so that Start on the MAP or STICKER level opens it
	/// once loaded.
	/// </summary>
	public void ChangeGameScene(GAME_SCENE to, POPUP popup)
	{
		_isCompleted = false;
		Constants.FORCE_POPUP = (int)popup;
		_currentScene.ChangeGameScene(0, to);
	}
	
	/// <summary>
	/// Both scenes are looked up by type. The target is activated before any transition call so it
	/// can respond. OnChangedScene completes the switch after the current scene's transition ends.
	/// </summary>
	public void ChangeScene(SCENE from, SCENE to)
	{
		_isCompleted = false;
		_currentScene = GetScene(from);
		_nextScene = GetScene(to);
		
		if(!_nextScene.gameObject.activeSelf)
		{
			_nextScene.gameObject.SetActive(true);
		}
		
		if(_nextScene.type == SCENE.TITLE) _nextScene.SetTransitionOut();
		_currentScene.ChangeScene(0f);
		
	}

	/// <summary>
	/// Same stacking as ShowPopup, but it always pushes PHOTO_VIEW and fills it before showing. The
	/// cast expects that popup to be a PhotoViewPopup.
	/// </summary>
	public void ShowPhotoPopup(STICKER_LEVEL stickerLevel)
	{
		_isCompleted = false;
		_currentScene.DisableButtons();
		
		if(_currentPopup != null)
		{
			_currentPopup.DisableButtons();
		}
		
		// The list is replaced only when it is null or empty, so popups already stacked keep their
		// order.
		if(_openPopups == null || _openPopups.Count == 0)
		{
			_openPopups = new List<PopupClass>();
		}
		
		_currentPopup = GetPopup(POPUP.PHOTO_VIEW);
		_openPopups.Add(_currentPopup);
		
		if(!_currentPopup.gameObject.activeSelf)
		{
			_currentPopup.gameObject.SetActive(true);
		}
		
		var photoView = _currentPopup as PhotoViewPopup;
		photoView.SetPhotoView(stickerLevel);
		
		_currentPopup.ShowPopup();
	}
	
	/// <summary>
	/// Stores stickerItem as the pending sticker, even when it is null. It disables the current
	/// popup and scene buttons and sets the scene panel alpha to 1, then pushes and shows the
	/// requested popup. Showing a type already open adds the same object to the stack again.
	/// </summary>
	public void ShowPopup(POPUP type, StickerStore stickerItem = null)
	{
		_isCompleted = false;
		
		_stickerToUnlock = stickerItem;
		if(stickerItem != null && _currentPopup != null)
		{
			_currentPopup.DisableButtons();
		}
		else if(_currentPopup != null)
		{
			_currentPopup.DisableButtons();
		}
		
		_currentScene.DisableButtons();
		_currentScene.GetComponent<UIPanel>().alpha = 1;
		
		if(_openPopups == null || _openPopups.Count == 0)
		{
			_openPopups = new List<PopupClass>();
		}
		
		_currentPopup = GetPopup(type);
		_openPopups.Add(_currentPopup);
		
		if(!_currentPopup.gameObject.activeSelf)
		{
			_currentPopup.gameObject.SetActive(true);
		}
		
		_currentPopup.ShowPopup();
	}
	
	/// <summary>
	/// Expects _exitPopup to be instantiated already, as Update does right before calling this.
	/// </summary>
	public void ShowExitPopup()
	{
		_isCompleted = false;
		
		if(_currentPopup != null)
		{
			_currentPopup.DisableButtons();
		}
		
		_currentScene.DisableButtons();
	
		_exitPopup.GetComponent<ExitPopup>().ShowPopup();
	}
	
	/// <summary>
	/// Only asks the popup to hide. _exitPopup and the pause flag are reset in OnPopupClose when
	/// POPUP.EXIT arrives.
	/// </summary>
	public void HideExitPopup()
	{
		_exitPopup.GetComponent<ExitPopup>().HidePopup();
		if(_currentPopup != null)
		{
			_currentPopup.EnableButtons();
		}
	}

	/// <summary>
	/// Pops the top popup and hands focus to the one beneath. Example: with [A, B], hiding B leaves
	/// [A] and makes A current with its buttons on. With [A], the stack empties and _currentPopup
	/// becomes null. Scene buttons are restored by OnPopupClose, not here.
	/// </summary>
	public void HidePopup()
	{
		if(_currentPopup != null)
		{	
			_currentPopup.HidePopup();
		}
		
		if(_openPopups != null && _openPopups.Count > 0)
		{
			_openPopups.RemoveAt(_openPopups.Count - 1);
			
			if(_openPopups.Count > 0)
			{
				_currentPopup = _openPopups[_openPopups.Count -1];
				_currentPopup.EnableButtons();
			}
			else
			{
				_openPopups.Clear();
				_currentPopup = null;
			}
		}
		else
		{
			if(_openPopups != null)
			{
				_openPopups.Clear();
			}
			
			_currentPopup = null;
		}
	}
	
	/// <summary>
	/// Finds the sticker by name on the STICKER popup, then shows that popup with it. _isDaily
	/// makes OnPopupShow unlock it for free.
	/// </summary>
	public void UnlockStickerDaily(string name)
	{
		_isDaily = true;
		var stickerPopup = GetPopup(POPUP.STICKER) as StickerPopup;
		_stickerToUnlock = stickerPopup.GetStickerStoreByName(name);
		
		ShowPopup(POPUP.STICKER, _stickerToUnlock);
	}

	/// <summary>
	/// With a pending sticker, it unlocks the sticker as paid, subtracts its price through
	/// StarManager (which saves and notifies), and adds it to the sticker scene. Example: 50 stars
	/// and a price of 20 leave 30. Without one, it only reloads and broadcasts the saved count.
	/// </summary>
	public void UpdateStarLabel()
	{
		if(_stickerToUnlock != null)
		{
			_stickerToUnlock.UnlockItem(false);
			StarManager.UpdateStar(-_stickerToUnlock.price);
			AddSticker(_stickerToUnlock.spriteName, _stickerToUnlock.stickerIndex);
			_stickerToUnlock = null;
		}
		else
		{
			StarManager.UpdateStar();
		}
	}
	
	/// <summary>
	/// Adds the sticker to the StickerScene found by type, then leaves that scene inactive. It does
	/// nothing when no sticker scene was captured in Awake.
	/// </summary>
	public void AddSticker(string spriteName, int index)
	{
		//STICKER
		var _sticker = GetScene(SCENE.STICKER) as StickerScene;
		if(_sticker != null)
		{
			_sticker.AddSticker(spriteName, index);
			_sticker.gameObject.SetActive(false);
		}
	}
	
#endregion	

#region INTERACTION_DISABLED
	/// <summary>
	/// Takes the sticker animations, button receivers and full-screen skips active at call time and
	/// switches them off. It then stops coroutines, the tutorial, queued audio and voice and effect
	/// sounds. The skips stay in _uiFullScreenSkip for EnabledFullScreenClick.
	/// </summary>
	public void DisabledScene()
	{
		//disabled sticker animations
		_stickerAnimations = FindObjectsOfType<StickerAnimation>();
		_buttons = FindObjectsOfType<UIButtonReceiver>();
		_uiFullScreenSkip = FindObjectsOfType<UIFullScreenSkip>();
		
		if(_stickerAnimations != null && _stickerAnimations.Length > 0)
		{
			for(int i = 0; i < _stickerAnimations.Length; i++)
			{
				_stickerAnimations[i].enabled = false;
				(_stickerAnimations[i].gameObject.collider as BoxCollider).enabled = false;
			}
		}
		
		if(_buttons != null && _buttons.Length > 0)
		{
			for(int i=0; i < _buttons.Length; i++)
			{
				_buttons[i].SetEnableButton(false);
			}
		}
		
		if(_uiFullScreenSkip != null && _uiFullScreenSkip.Length > 0)
		{
			for(int i=0; i < _uiFullScreenSkip.Length; i++)
			{
				_uiFullScreenSkip[i].isReady = false;
				_uiFullScreenSkip[i].enabled = false;
			}
		}

		StopAllCoroutines();
		TutorialManager.Instance.StopTutorial();
		AudioManager.StopAndClearQueue();
		AudioManager.StopSoundOfType(SoundType.VO);
		AudioManager.StopSoundOfType(SoundType.SFX);
	}
#endregion
	
	/// <summary>
	/// Linear search of the scenes captured in Awake. It returns the first match, or null when none
	/// has that type.
	/// </summary>
	public SceneClass GetScene(SCENE sceneType)
	{
		for(int i = 0; i < _scenes.Length; i++)
		{
			if(_scenes[i].type == sceneType) return _scenes[i];
		}
		
		return null;
	}
	
	public PopupClass GetPopup(POPUP popupType)
	{
		for(int i = 0; i < _popups.Length; i++)
		{
			if(_popups[i].type == popupType) return _popups[i];
		}
		
		return null;
	}

	/// <summary>
	/// On the DOWNLOAD level this returns at once and leaves _scenes and _popups unset. Otherwise
	/// it captures the currently active scenes and popups once, keeps the exit popup prefabs in
	/// Constants across levels, and shows the loading screen.
	/// </summary>
	void Awake()
	{
		if(gameScene == GAME_SCENE.DOWNLOAD) return;

		_scenes = FindObjectsOfType<SceneClass>();
		_popups = FindObjectsOfType<PopupClass>();

		if(transform.parent != null)
		{
			_cameraUI = transform.parent.GetComponentInChildren<UICamera>().gameObject;
		}

		if(Constants.exitPopup == null)
		{
			Constants.exitPopup = Resources.Load<GameObject>("Prefabs/ExitPopup");
		}
		
		if(Constants.exitPopupPortrait == null)
		{
			Constants.exitPopupPortrait = Resources.Load<GameObject>("Prefabs/ExitPopupPortrait");
		}

		LoadingManager.Instance.ShowLoading();
	}

	// Use this for initialization
	IEnumerator Start()
	{
		// Polls each frame until the AmazonGameCircleManager service, its data map and Whispersync
		// all report ready. Daily data and profiles are then loaded from saves.
		if(gameScene != GAME_SCENE.DOWNLOAD)
		{
			_isDaily = false;
			while(!AmazonGameCircleManager.Instance.isServiceReady)
			{
				yield return null;
			}

			while(!AmazonGameCircleManager.Instance.isDataMapReady)
			{
				yield return null;
			}
			
			while(!AmazonGameCircleManager.Instance.isWhispersyncReady)
			{
				yield return null;
			}

			if(Constants.dailyData == null)
			{
				Constants.dailyData = SaveLoadData.LoadDailyData("dailyData");
			}

			// The four profile slots are loaded only while Constants.usersData is null, so
			// usersCount counts named profiles once per run.
			if(Constants.usersData == null)
			{
				Constants.usersData = new UserData[4];
				
				for(int i = 0; i < 4; i++)
				{
					Constants.usersData[i] = SaveLoadData.LoadData(Constants.ProfileKey(i));
					
					if(Constants.usersData[i] != null && Constants.usersData[i].username != string.Empty)
					{
						Constants.usersCount++;
					}
				}
			}

			// Levels other than MAIN fill Constants.stickersData once, before waiting for assets.
			if(gameScene != GAME_SCENE.MAIN)
			{
				LoadStickerXml();
			}

			while(!_isAssetReady)
			{
				yield return null;
			}
			
			_isReady = true;
			

			// After half a second, gameScene picks the first screen. MAIN goes from splash to
			// title once the update manager has started. INTRO plays the video. MAP and STICKER
			// enter their scene and may open the forced popup. Any other value enters the MINIGAME
			// scene.
			yield return new WaitForSeconds(0.5f);
			
			switch(gameScene)
			{
				case GAME_SCENE.MAIN:
				MinigameManager.Destroy();

				while(!Quadevex.UpdateManager.Instance.IsStart)
				{
					yield return null;
				}

				ChangeScene(SCENE.SPLASH, SCENE.TITLE);
				LoadingManager.Instance.HideLoading();
				
				break;
				case GAME_SCENE.INTRO:
				MinigameManager.Destroy();	
				_isVideoReady = false;
				Constants.CurrentUserData().isFirstTime = false;
				SaveLoadData.SaveData();
				
				// Looks for the video in a folder named after the system language, for example
				// English/intro_first_time.mp4. If loading it reports an error, the root-level
				// file is played instead.
				string path = Path.Combine(Application.streamingAssetsPath, Application.systemLanguage.ToString()+"/intro_first_time.mp4");
				
				WWW www = new WWW(path);
				yield return www;
				
				LoadingManager.Instance.HideLoading();
				
				if(string.IsNullOrEmpty(www.error))
				{
					Handheld.PlayFullScreenMovie(Application.systemLanguage.ToString()+"/intro_first_time.mp4", Color.black, FullScreenMovieControlMode.Hidden);
				}
				else
				{
					Handheld.PlayFullScreenMovie("intro_first_time.mp4", Color.black, FullScreenMovieControlMode.Hidden);
				}
				
				// WaitForVideo polls _isVideoReady, set on the next line, then enters the DAILY
				// scene.
				StartCoroutine(WaitForVideo());
				_isVideoReady = true;
				
				break;
				case GAME_SCENE.MAP:
				MinigameManager.Destroy();	
				UpdateStarLabel();
				
				_currentScene = GetScene(SCENE.MAP);
				_currentScene.SetTransitionIn();
				_currentScene.ChangeScene(1f);
				LoadingManager.Instance.HideLoading();
				
				// -1 means no popup was requested through ChangeGameScene.
				if(Constants.FORCE_POPUP != -1)
				{
					ShowPopup((POPUP)Constants.FORCE_POPUP);
				}
				break;
				
				case GAME_SCENE.STICKER:
				MinigameManager.Destroy();	
				_currentScene = GetScene(SCENE.STICKER);
				(_currentScene as StickerScene).Initialize();
					
				while(!Constants.isStickerReady)
				{
					yield return null;
				}
				UpdateStarLabel();
				(_currentScene as StickerScene).UpdateStickerMinigameStage(Constants.CURRENT_LEVEL);
					
				_currentScene.SetTransitionIn();
				_currentScene.ChangeScene(1f);
				LoadingManager.Instance.HideLoading();
				
				if(Constants.FORCE_POPUP != -1)
				{
					// Waits one frame, then turns off the sticker-of-the-day animation and its
					// collider before opening the forced popup.
					yield return null;
					//DIsable auto play sticker anim
					if( (_currentScene as StickerScene).StickerItemOftheDay != null)
					{
						(_currentScene as StickerScene).StickerItemOftheDay.enabled = false;
						var col = (_currentScene as StickerScene).StickerDaily.GetComponent<BoxCollider>();
						if(col != null) col.enabled = false;
					}
					ShowPopup((POPUP)Constants.FORCE_POPUP);
				}
				break;
				
				// Minigame scenes enter with the same transition, but the loading screen is not
				// hidden here.
				default:
				_currentScene = GetScene(SCENE.MINIGAME);
				_currentScene.SetTransitionIn();
				_currentScene.ChangeScene(1f);
				break;

			}
			
			
		}

		// Finishes through sync(), so Start does not complete while the exit popup pause is on.
		yield return _instance.sync();
	}
	
	IEnumerator WaitForVideo()
	{
		while(!_isVideoReady)
		{
			yield return null;
		}
		
		_currentScene = GetScene(SCENE.DAILY);
		_currentScene.SetTransitionIn();
		_currentScene.ChangeScene(1f);
		
		yield return _instance.sync();
	}
	
	/// <summary>
	/// Parses the XML/Stickers plist once per run. Its top-level dictionary maps keys to lists of
	/// sticker dictionaries, each turned into StickerData keyed by name. A name that repeats makes
	/// Dictionary.Add throw.
	/// </summary>
	void LoadStickerXml()
	{
		if(Constants.stickersData == null)
		{
			Constants.stickersData = new Dictionary<string, StickerData>();
			
			var asset = Resources.Load("XML/Stickers") as TextAsset;
			var dict = (Dictionary<string, object>) Plist.readPlist(asset.bytes);

			foreach(string key in dict.Keys)
			{
				var list = (List<object>)dict[key];
				
				for(int i = 0; i < list.Count; i++)
				{
					var sticker = new StickerData((Dictionary<string, object>)list[i]);
					Constants.stickersData.Add(sticker.name, sticker);
				}
				
			}
		}
	}
	
	/// <summary>
	/// Escape opens an exit popup only when a scene is current and none is open. It saves and
	/// zeroes timeScale, sets pauseCoroutine, disables full-screen skips and instantiates the
	/// prefab under the UI camera object. PURPLE_PLATNET uses the portrait prefab, rotated 180
	/// degrees when DensityDPI is below 600 and the orientation is LandscapeLeft.
	/// </summary>
	void Update()
	{
		if(Input.GetKeyDown(KeyCode.Escape) && _currentScene != null && _exitPopup == null)
		{
			TimeScaleBeforePopup = Time.timeScale;
			Time.timeScale=0;
			pauseCoroutine = true;
			
			EnabledFullScreenClick(false);
			
			if(_cameraUI == null)
			{
				// When Awake found no camera under a parent, the parent of the MiniGameScene is
				// used instead.
				_cameraUI = FindObjectOfType<MiniGameScene>().transform.parent.gameObject;
			}
			
			if(gameScene == GAME_SCENE.PURPLE_PLATNET)
			{
				_exitPopup = NGUITools.AddChild(_cameraUI, Constants.exitPopupPortrait);
				if(DisplayMetricsAndroid.DensityDPI < 600 && Screen.orientation == ScreenOrientation.LandscapeLeft)
				{
					_exitPopup.transform.SetRotationEulerAngles(new Vector3(0, 0 ,180));
				}
			}
			else
			{
				_exitPopup = NGUITools.AddChild(_cameraUI, Constants.exitPopup);
			}
			
			ShowExitPopup();
		}
	}
	
	/// <summary>
	/// Acts only on skips captured by the last DisabledScene call; before any such call it does
	/// nothing.
	/// </summary>
	public void EnabledFullScreenClick(bool isEnable)
	{
		if(_uiFullScreenSkip != null && _uiFullScreenSkip.Length > 0)
		{
			for(int i=0; i < _uiFullScreenSkip.Length; i++)
			{
				_uiFullScreenSkip[i].enabled = isEnable;
			}
		}
	}
	
	#region PAUSE/RESUME
	/// <summary>
	/// Callers yield on this to hold while pauseCoroutine is true. The flag is checked after each
	/// fixed step, followed by one final end-of-frame wait.
	/// </summary>
	public Coroutine sync()
	{
		return StartCoroutine(PauseRoutine());
	}
	
	public IEnumerator PauseRoutine()
	{
		while(pauseCoroutine)
			yield return new WaitForFixedUpdate();

		yield return new WaitForEndOfFrame();
	}
	#endregion
}
