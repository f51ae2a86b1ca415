using UnityEngine;

// Title: asks the child to tap Play, and makes Play pulse.
public class TitleTutorial : TutorialClass
{
	public UIPlayButton playButton;
	public string voName = string.Empty;

	public override void DoInvoke()
	{
		if (voName != string.Empty)
		{
			AudioManager.Play(voName, SoundType.VO);
		}
		if (playButton != null)
		{
			playButton.OnSelected();
		}
	}
}
