/*
 * Confirmation popup that silences all audio and pauses the current tutorial when shown, and fades
 * in and out. On the player-select scene it plays a sign-in voice line after fading in.
 */
using UnityEngine;
using System.Collections;

public class AreYouPopup : PopupClass
{
	protected override void OnPopupCompleted()
	{
		base.OnPopupCompleted();
		
		// _isClose is false only for the fade-in, so the line plays on showing and not on hiding.
		if (!_isClose)
		{
			if (SceneManager.Instance.currentScene.type == SCENE.PLAYER_SELECT)
			{
				AudioManager.StopSoundOfType(SoundType.VO);
				AudioManager.Play("SignIn/GBW_SI_05",SoundType.VO);
			}
		}
	}

	protected override void Awake()
	{
		base.Awake();
		_type = POPUP.AREYOU;
		SetTransitionIn(false);
	}
	
	private IEnumerator Start()
	{
		while (!SceneManager.Instance.isReady) yield return null;
		yield return SceneManager.Instance.sync();
	}

	/* =================================== PUBLIC =================================== */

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
