/*
 * Drives one world's item in the home screen carousel. While it is the centered item it plays its
 * voice line once, then repeats its sprite animation with a short pause, and a click on it opens
 * that world. LevelDraggableContent calls PlayLoopAnimation and StopLoopAnimation as the centered
 * item changes and toggles enabled and clickability. Update runs the repeat cycle, and OnClick
 * reads the carousel's current level.
 */
using UnityEngine;

public class LevelContent : MonoBehaviour {
	private const float MIN_SCALE = 0.8f;
	private const float MAX_SCALE = 1.0f;

	public LEVEL levelName;

	private bool _isLock;

	private LevelDraggableContent _levelDragContent;
	private UISpriteAnimation _uiSpriteAnimation;
	private UIWidget _uiWidget;
	private bool _isPlayAnimation;
	private bool _isLoopStart;
	private bool _isEnabled;
	private bool _isClickable;

	public bool isPlayAnimation {
		get { return _isPlayAnimation; }
	}

	public void SetDepth(int depth) {
		_uiWidget.depth = depth;
	}

	public void SetClickable(bool isClickable) {
		_isClickable = isClickable;
	}

	void OnDisable() {
		if(_uiSpriteAnimation != null) {
			_uiSpriteAnimation.Reset();
			_uiSpriteAnimation.enabled = false;
		}
		CancelInvoke();
	}

	//call when script instance is being loaded
	void Awake() {
		_uiWidget = GetComponentInChildren<UIWidget>();
		// Expects the carousel component two levels up in the hierarchy; OnClick reads its
		// currentLevelName.
		_levelDragContent = transform.parent.parent.GetComponent<LevelDraggableContent>();
		_uiSpriteAnimation = GetComponentInChildren<UISpriteAnimation>();
	}
	
	//call at frame before the first update is called
	void Start() {
		_isPlayAnimation = false;
		_isLoopStart = false;
		_isEnabled = false;
		_isClickable = false;
		_isLock = false;
	}
	
	//call every frame
	void Update() {
	// While Nutty is not purchased, its item never runs the animation cycle.
	if(levelName == LEVEL.Nutty && !IAPPopup.TicoPurchased) {
		return;
	}
		// Cycle: when a play finishes, the sprite animation is disabled, and the next frame
		// schedules PlayAnimation 0.5 s later; _isLoopStart keeps that from being scheduled more
		// than once per gap.
		if(_isPlayAnimation) {
			if(_uiSpriteAnimation.enabled) {
				if(!_uiSpriteAnimation.isPlaying) {
					_uiSpriteAnimation.enabled = false;
					_isLoopStart = false;
				}
			} else {
				if(!_isLoopStart) {
					_isLoopStart = true;
					Invoke("PlayAnimation", 0.5f);
				}
			}
		} else {
			// After StopLoopAnimation, a play already running is left to finish and is then
			// disabled here.
			if(_isLoopStart && _uiSpriteAnimation.enabled && !_uiSpriteAnimation.isPlaying) {
				_uiSpriteAnimation.enabled = false;
				_isLoopStart = false;
			}
		}
	}

	//call when the item has been click and released with a mouse
	void OnClick() {
		if(enabled && _isClickable) {
			// Only the item the carousel currently reports as centered reacts; clicks on side
			// items do nothing.
			if(levelName == _levelDragContent.currentLevelName) {
				_isEnabled = true;
			} else {
				_isEnabled = false;
			}

			if(levelName == LEVEL.Nutty && !IAPPopup.TicoPurchased && _isEnabled) {
				SceneManager.Instance.ShowPopup(POPUP.IAP);
			}
			else if(!_isLock && _isEnabled) {
				// Clicking is turned off first so a second click before the scene change cannot
				// start it again.
				_isClickable = false;
				_uiSpriteAnimation.Reset();
				_uiSpriteAnimation.enabled = false;
				StopLoopAnimation();
				Constants.CURRENT_LEVEL = levelName;
				
				TrackingManager.TrackWorld(Constants.CURRENT_LEVEL);

				SceneManager.Instance.ChangeGameScene(GAME_SCENE.STICKER);
			}
		}
	}

	public void PlayLoopAnimation() {
		if(!_isPlayAnimation) {
			AudioManager.StopSoundOfType(SoundType.VO);
			AudioManager.StopSoundOfType(SoundType.SFX);

			// Levels outside these cases still become clickable but never set _isPlayAnimation, so
			// Update never starts their animation.
			switch(levelName) {
				case LEVEL.RainForest:
					_isPlayAnimation = true;
							AudioManager.Play("MainMenu/GBW_MN_04", SoundType.VO);
					break;
				case LEVEL.Barn:
					_isPlayAnimation = true;
							AudioManager.Play("MainMenu/GBW_MN_03", SoundType.VO);
					break;
				case LEVEL.Garden:
					_isPlayAnimation = true;
							AudioManager.Play("MainMenu/GBW_MN_02", SoundType.VO);
					break;
				case LEVEL.PPlanet:
					_isPlayAnimation = true;
							AudioManager.Play("MainMenu/GBW_MN_06", SoundType.VO);
					break;
				case LEVEL.Nutty:
					_isPlayAnimation = true;
							AudioManager.Play("MainMenu/GBW_MN_05", SoundType.VO);
					break;
			}
			
			_isClickable = true;
		}
	}

	/// <summary>
	/// Reached only by name through Invoke in Update, so renaming it means changing that string
	/// too. It does nothing if this component is disabled or the animation is already on.
	/// </summary>
	private void PlayAnimation() {

		if(enabled && _uiSpriteAnimation!= null && !_uiSpriteAnimation.enabled) {
			_uiSpriteAnimation.enabled = true;
			_uiSpriteAnimation.Reset();

			switch(levelName) {
				case LEVEL.RainForest:
							AudioManager.Play("MainMenu/Pritevio Boots high five_main menu anim_SFX_01", SoundType.SFX);
					break;
				case LEVEL.Barn:
							AudioManager.Play("MainMenu/Benny cafes_main menu anim_SFX_01", SoundType.SFX);
					break;
				case LEVEL.Garden:
							AudioManager.Play("MainMenu/Isa throws flowers_main menu anim_SFX_01", SoundType.SFX);
					break;
				case LEVEL.PPlanet:
							AudioManager.Play("MainMenu/Space Friend spins_main menu anim_SFX_01", SoundType.SFX);
					break;
				case LEVEL.Nutty:
							AudioManager.Play("MainMenu/Tico throws nut_main menu anim_SFX_01", SoundType.SFX);
					break;
			}
		}
	}

	public void StopLoopAnimation() {
		_isClickable = false;
		_isPlayAnimation = false;
		_isLoopStart = false;
		// Cancels a pending PlayAnimation; a sprite animation already playing is not stopped here.
		CancelInvoke();
	}
}
