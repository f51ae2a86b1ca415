using UnityEngine;

// Title: asks the child to tap Play, and makes Play pulse.
public class TitleTutorial : TutorialClass
{
	public UIPlayButton playButton;

	public override void DoInvoke()
	{
		// With no Play button assigned, each reminder does nothing.
		if (playButton != null)
		{
			playButton.OnSelected();
		}
	}
}
