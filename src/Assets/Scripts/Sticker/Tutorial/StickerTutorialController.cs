/*
 * Drives four sticker-book tutorials: dragging, resizing, swiping and removing stickers. Each
 * public entry stops current voice-over, marks the full-screen skip as ready, sets _isRunTutorial
 * and starts a coroutine. The coroutine runs a timed sequence of finger, pinch, tray and audio
 * cues, then clears the flag. A touch anywhere raises UIFullScreenSkip.onTouchScreen, which this
 * object listens to while enabled. StopTutorial then cancels the coroutine and returns the finger,
 * pinch and sticker bar to their hidden or closed state.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(UIFullScreenSkip))]
public class StickerTutorialController : MonoBehaviour
{	
	public UISpriteAnimation pinch;
	public UIStickerBarButton stickerBar;
	public StickerScene stickerScene;

	/// <summary>
	/// Found once in Awake by type; later code assumes one exists in the scene.
	/// </summary>
	private Finger _finger;
	private UIFullScreenSkip _uiFullScreenSkip;
	/// <summary>
	/// Checked at the top of each coroutine; a coroutine started while it is false skips straight
	/// to the scene sync.
	/// </summary>
	private bool _isRunTutorial;
	private GameObject _stickerDrag;

	private string _voSound1 = string.Empty;
	private string _voSound2 = string.Empty;

	void Awake()
	{
		_uiFullScreenSkip = GetComponent<UIFullScreenSkip>();
		_finger = FindObjectOfType(typeof(Finger)) as Finger;
		pinch.enabled = false;
		pinch.gameObject.SetActive(false);
	}

	void OnEnable()
	{
		UIFullScreenSkip.onTouchScreen += StopTutorial;
	}

	void OnDisable()
	{
		UIFullScreenSkip.onTouchScreen -= StopTutorial;
	}

	private void StopTutorial()
	{
		// Stops the running coroutine first so no later step re-shows the finger or reopens the
		// tray after cleanup.
		StopAllCoroutines();

		#region Audio
		AudioManager.StopAndClearQueueByType(SoundType.VO);
		AudioManager.StopSoundOfType(SoundType.VO);
		#endregion

		pinch.Reset();
		pinch.loop = false;
		pinch.enabled = false;
		pinch.gameObject.SetActive(false);
		_finger.gameObject.SetActive(false);
		_isRunTutorial = false;
		_uiFullScreenSkip.isReady = false;
		stickerBar.ResetChangeFrame();

		// Closes the tray only if a drag sequence left it open.
		if (stickerBar.isOpened) { stickerBar.CloseTray(); }
	}

	private IEnumerator PlayDragSticker()
	{
		if (_isRunTutorial)
		{		
			_finger.SettingOpenClickPosition();
			
			// The fixed delays in this sequence add up to 6.1 seconds plus the drag duration
			// returned by StartDragPosition.
			yield return new WaitForSeconds(0.5f);
			TweenAlpha.Begin(_finger.gameObject, 0.25f, 1);
			
			yield return new WaitForSeconds(1);
			stickerBar.OpenTray();
			TweenAlpha.Begin(_finger.gameObject, 0.25f, 0);
			
			yield return new WaitForSeconds(1.1f);
			stickerBar.ChangeFrame();
			
			yield return new WaitForSeconds(1);
			_finger.SettingDragPosition();
	
			yield return new WaitForSeconds(0.5f);
			// The returned delay, plus half a second, is how long the close step waits.
			float delay = _finger.StartDragPosition();
			
			yield return new WaitForSeconds(delay + 0.5f);
			_finger.SettingCloseClickPosition();
			
			yield return new WaitForSeconds(0.5f);
			TweenAlpha.Begin(_finger.gameObject, 0.1f, 1);
			
			yield return new WaitForSeconds(0.5f);
			stickerBar.CloseTray();
			TweenAlpha.Begin(_finger.gameObject, 0.1f, 0);
			
			yield return new WaitForSeconds(0.5f);
			_finger.gameObject.SetActive(false);
			
			StopAllCoroutines();
			_isRunTutorial = false;
		}
		yield return SceneManager.Instance.sync();
	}

	private IEnumerator PlayResizeSticker()
	{
		if (_isRunTutorial)
		{
			yield return new WaitForSeconds(1);
			
			// The pinch is first shown with its animation disabled, starts looping 1.5 s later,
			// runs for 4.9 s and is then hidden.
			pinch.gameObject.SetActive(true);
			pinch.Reset();
			pinch.loop = false;
			
			yield return new WaitForSeconds(1.5f);
			pinch.loop = true;
			pinch.enabled = true;
			
			yield return new WaitForSeconds(4.9f);
			pinch.Reset();
			pinch.loop = false;
			pinch.enabled = false;
			pinch.gameObject.SetActive(false);
			
			yield return new WaitForSeconds(2.5f);
			
			StopAllCoroutines();
			_isRunTutorial = false;
		}
		yield return SceneManager.Instance.sync();
	}

	private IEnumerator PlaySwipeSticker()
	{
		if (_isRunTutorial)
		{
			stickerBar.ChangeFrame();

			// Play returns the clip duration, which is used as the wait so the frame change lasts
			// as long as the clip.
			float time = AudioManager.Play("StickerPages/GBW_ST_15",SoundType.VO);
			yield return new WaitForSeconds(time);

			stickerBar.ResetChangeFrame();

			StopAllCoroutines();
			_isRunTutorial = false;
		}
		yield return SceneManager.Instance.sync();
	}

	private IEnumerator PlayRemoveSticker()
	{
		if (_isRunTutorial)
		{
			// Each wait uses the duration returned by the call before it, so the trash can stays
			// selected through both clips.
			float time = stickerBar.SelectedTrashCan();
			yield return new WaitForSeconds(time);

			time = AudioManager.Play("StickerPages/GBW_ST_08",SoundType.VO);
			yield return new WaitForSeconds(time);

			time = AudioManager.Play("StickerPages/GBW_ST_10",SoundType.VO);
			yield return new WaitForSeconds(time);

			time = stickerBar.DeselectedTrashCan();
			yield return new WaitForSeconds(time);

			StopAllCoroutines();
			_isRunTutorial = false;
		}
		yield return SceneManager.Instance.sync();
	}

	public void DragStickerTutorial()
	{
		// Without a first sticker there is nothing to drag, so nothing starts and the skip stays
		// not ready.
		if (stickerScene.firstSticker != null)
		{
			_uiFullScreenSkip.isReady = true;

			#region Audio
			AudioManager.StopAndClearQueueByType(SoundType.VO);
			AudioManager.StopSoundOfType(SoundType.VO);

			// Picks two level-specific clips; for any other level the fields keep their previous
			// values.
			switch (Constants.CURRENT_LEVEL)
			{
			case LEVEL.RainForest:
				_voSound1 = "StickerPages/GBW_ST_41";
				_voSound2 = "StickerPages/GBW_ST_42";
				break;
				
			case LEVEL.Barn:
				_voSound1 = "StickerPages/GBW_ST_36";
				_voSound2 = "StickerPages/GBW_ST_37";
				break;
				
			case LEVEL.Garden:
				_voSound1 = "StickerPages/GBW_ST_31";
				_voSound2 = "StickerPages/GBW_ST_32";
				break;
				
			case LEVEL.PPlanet:
				_voSound1 = "StickerPages/GBW_ST_03";
				_voSound2 = "StickerPages/GBW_ST_04";
				break;
				
			case LEVEL.Nutty:
				_voSound1 = "StickerPages/GBW_ST_25";
				_voSound2 = "StickerPages/GBW_ST_26";
				break;
			}

			AudioManager.Enqueue(_voSound1, SoundType.VO, 1.0f);
			AudioManager.Enqueue(_voSound2, SoundType.VO, 1.0f);
			AudioManager.PlayQueuedSounds();
			#endregion

			_isRunTutorial = true;
			_finger.gameObject.SetActive(true);
			StartCoroutine(PlayDragSticker());
		}
	}

	public void ResizeStickerTutorial()
	{
		int stickerCount = ListAnimationData.Instance.Count(Constants.CURRENT_LEVEL);
		if (stickerCount > 0)
		{
			_uiFullScreenSkip.isReady = true;

			#region Audio
			AudioManager.StopAndClearQueueByType(SoundType.VO);
			AudioManager.StopSoundOfType(SoundType.VO);
			AudioManager.Play("StickerPages/GBW_ST_07",SoundType.VO);
			#endregion
			// Integer Random.Range excludes the upper bound, so the index is always a valid
			// sticker.
			int random = Random.Range(0, stickerCount);
			StickerAnimation stickerAnimation = ListAnimationData.Instance.Data(Constants.CURRENT_LEVEL, random);

			Vector3 localPosition = stickerAnimation.transform.localPosition;
			UISprite sprite = pinch.GetComponent<UISprite>();
			// Offsets the pinch to the right by 40% of its sprite width; a 200-wide sprite lands
			// 80 units right of the sticker.
			localPosition.x += sprite.width * 0.4f;
			pinch.transform.localPosition = localPosition;

			_isRunTutorial = true;
			StartCoroutine(PlayResizeSticker());
		}
	}

	public void SwipeStickerTutorial()
	{
		#region Audio
		AudioManager.StopAndClearQueueByType(SoundType.VO);
		AudioManager.StopSoundOfType(SoundType.VO);
		#endregion

		_uiFullScreenSkip.isReady = true;
		_isRunTutorial = true;
		StartCoroutine(PlaySwipeSticker());
	}

	public void RemoveStickerTutorial()
	{
		#region Audio
		AudioManager.StopAndClearQueueByType(SoundType.VO);
		AudioManager.StopSoundOfType(SoundType.VO);
		#endregion

		_uiFullScreenSkip.isReady = true;
		_isRunTutorial = true;
		StartCoroutine(PlayRemoveSticker());
	}
}
