/*
 * Exit popup that fades in and out. In a minigame it pauses the game and audio through a broadcast
 * and resumes them on hide; elsewhere it stops all audio instead.
 */
using UnityEngine;
using System.Collections;

public class ExitPopup : PopupClass
{
	protected override void OnPopupCompleted()
	{
		base.OnPopupCompleted();
	}

	protected override void Awake()
	{
		base.Awake();
		_type = POPUP.EXIT;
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
		if (SceneManager.Instance.currentScene.type != SCENE.MINIGAME)
		{
			AudioManager.StopAndClearQueue();
			AudioManager.StopSoundOfType(SoundType.VO);
			AudioManager.StopSoundOfType(SoundType.SFX);
		}
		else
		{
			UIRoot.Broadcast("ExitPopupPause");
			AudioManager.Pause();
		}

		// The null check lets the popup open when no tutorial is running.
		if (TutorialManager.Instance.currentTutorial != null) TutorialManager.Instance.currentTutorial.PauseTutorial();
		
		_isClose = false;
		SetTransitionIn(false);
		StartAlphaTransition(1.0f, true);
	}
	
	public override void HidePopup()
	{
		// Resuming mirrors the pause that ShowPopup applies only in minigames.
		if (SceneManager.Instance.currentScene.type == SCENE.MINIGAME)
		{
			UIRoot.Broadcast("ExitPopupResume");
			AudioManager.Resume();
		}
		
		DisableButtons();
		_isClose = true;
		StartAlphaTransition(0.0f, true);
	}

}
