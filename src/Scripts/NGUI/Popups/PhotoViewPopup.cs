/*
 * Runs the photo-sticker prompt as a popup that fades in and out instead of sliding, moving from
 * an "add photo" step to a "show photo" step. Start keeps only the camera button that fits the
 * device, and the finished fade-in starts the photo tutorial. Picking a sticker level is passed on
 * to the child PhotoSelection.
 */
using UnityEngine;
using System.Collections;

public class PhotoViewPopup : PopupClass
{
	public GameObject addPhotoPopup;
	public GameObject showPhotoPopup;
	public GameObject starMaskPanel;
	public GameObject photoButtonEnabled;
	public GameObject photoButtonDisabled;

	private PhotoSelection _photoSelection;

	public PhotoViewPopup()
	{
	}

	protected override void OnPopupCompleted()
	{
		base.OnPopupCompleted();
		if(!_isClose){
			EnabledTutorial();
		}
	}

	protected override void Awake()
	{
		base.Awake();
		_type = POPUP.PHOTO_VIEW;
		// Cached once; SetPhotoView depends on a PhotoSelection somewhere under this object.
		_photoSelection = GetComponentInChildren<PhotoSelection>();
		// Alpha goes to 0 with no slide, because this popup is shown by fading.
		SetTransitionIn(false);
	}

	IEnumerator Start()
	{
		// Only one of the two button objects survives: the camera-less variant is shown when no
		// camera is found, and the other is destroyed.
		if (AndroidBridgeManager.Instance.HasCamera() == false) {
			photoButtonDisabled.SetActive(true);
			GameObject.Destroy(photoButtonEnabled);
		} else {
			photoButtonEnabled.SetActive(true);
			GameObject.Destroy(photoButtonDisabled);
		}
		while (!SceneManager.Instance.isReady)
		{
			yield return null;
		}
		// Hidden after the scene reports ready, so the popup waits inactive until ShowPopup is
		// called.
		gameObject.SetActive(false);
		yield return SceneManager.Instance.sync();
	}

	public override void EnabledTutorial()
	{
		TutorialManager.Instance.StopTutorial();
		AudioManager.StopAndClearQueue();
		AudioManager.StopSoundOfType(SoundType.VO);
		AudioManager.StopSoundOfType(SoundType.SFX);
		base.EnabledTutorial();
		TutorialManager.Instance.StartTutorial(TUTORIAL.PHOTO_VIEW);

	}
	/// <summary>
	/// Replaces the base slide-in with a 0.5 second fade to full alpha, and always restarts at the
	/// add-photo step.
	/// </summary>
	public override void ShowPopup()
	{
		_isClose = false;
		SetTransitionIn(false);

		addPhotoPopup.SetActive(true);
		showPhotoPopup.SetActive(false);
		starMaskPanel.SetActive(false);

		TrackingManager.TrackCustomEvent("photo_sticker_prompt");

		StartAlphaTransition(1.0f, true);
	}
	public override void HidePopup()
	{
		DisableButtons();
		_isClose = true;
		StartAlphaTransition(0.0f, true);
	}

	/// <summary>
	/// Second step: it swaps the add-photo panel for the photo view and star mask, and plays its
	/// voice line after clearing any queued or playing voice.
	/// </summary>
	public void ShowSelectPhoto()
	{
		AudioManager.StopAndClearQueue();
		AudioManager.StopSoundOfType(SoundType.VO);
		AudioManager.Play("PhotoSticker/GBW_PG_07", SoundType.VO);
		addPhotoPopup.SetActive(false);
		showPhotoPopup.SetActive(true);
		starMaskPanel.SetActive(true);

	}

	public void SetPhotoView(STICKER_LEVEL stickerLevel)
	{
		_photoSelection.SetView(stickerLevel);
	}
}
