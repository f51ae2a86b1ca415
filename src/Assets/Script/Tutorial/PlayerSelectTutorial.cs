using UnityEngine;

// Player select: asks for a name until a profile is chosen, then asks to tap Start and makes Start pulse.
public class PlayerSelectTutorial : TutorialClass
{
	public bool isSelected;
	public UIStartButton startButton;
	public string chooseVoName = "SignIn/GBW_SI_01";
	public string startVoName = "SignIn/GBW_SI_04";

	public override void DoInvoke()
	{
		if (!isSelected)
		{
			AudioManager.Play(chooseVoName, SoundType.VO);
		}
		else
		{
			AudioManager.Play(startVoName, SoundType.VO);
			// The voice plays every time; Start only pulses while it is shown in the hierarchy.
			if (startButton != null && startButton.gameObject.activeInHierarchy)
			{
				startButton.OnSelected();
			}
		}
	}
}
