/*
 * Popup that, when shown, stops queued audio, voice-over and effects, pauses the current tutorial
 * and fades in; hiding it disables its buttons and fades it out. Once the scene is ready it
 * deactivates itself until needed.
 */
using UnityEngine;
using System.Collections;

public class ErasePopup : PopupClass
{
	protected override void OnPopupCompleted()
	{
		base.OnPopupCompleted();
	}

	protected override void Awake()
	{
		base.Awake();
		_type = POPUP.ERASE;
		SetTransitionIn(false);
	}
	
	private IEnumerator Start()
	{
		while (!SceneManager.Instance.isReady) yield return null;
		
		gameObject.SetActive(false);
		
		yield return SceneManager.Instance.sync();
	}
	
	/* ==================================== PUBLIC ==================================== */

	public override void ShowPopup()
	{
		AudioManager.StopAndClearQueue();
		AudioManager.StopSoundOfType(SoundType.VO);
		AudioManager.StopSoundOfType(SoundType.SFX);
		TutorialManager.Instance.currentTutorial.PauseTutorial();
		
		_isClose = false;
		SetTransitionIn(false);
		StartAlphaTransition(1.0f, true);
	}
	
	public override void HidePopup()
	{
		DisableButtons();
		_isClose = true;
		StartAlphaTransition(0.0f, true);
	}
	
}
