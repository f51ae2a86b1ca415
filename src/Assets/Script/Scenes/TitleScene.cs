/*
 * Title screen scene: Awake sets the scene type and disables its panel, Start hides the object
 * once the scene manager is ready, and EnabledTutorial plays the title music and tutorial.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Title scene.
/// </summary>
public class TitleScene : SceneClass
{
	public TitleScene()
	{
	}

	public override void EnabledTutorial()
	{
		base.EnabledTutorial();

		AudioManager.StopSoundOfType(SoundType.MUSIC);
		AudioManager.StopSoundOfType(SoundType.VO);
		AudioManager.PlayLoop("TitleScreen/title screen", SoundType.MUSIC, 0.75f);

		TutorialManager.Instance.StartTutorial(TUTORIAL.TITLE);
	}

	protected override void OnCompletedChanged ()
	{
		base.OnCompletedChanged ();
	}

	protected override void Awake ()
	{
		base.Awake();

		_type = SCENE.TITLE;
		_uiPanal.enabled = false;
	}

	IEnumerator Start()
	{
		// Polls once per frame, so deactivation and the sync call wait until the scene manager
		// reports ready.
		while (!SceneManager.Instance.isReady)
		{
			yield return null;
		}

		gameObject.SetActive(false);

		yield return SceneManager.Instance.sync();
	}
}
