/*
 * Alternates tutorial voice prompts: successive DoInvoke calls switch between the main menu line
 * and a sticker-page line that also selects the sticker button, and StartTutorial resets to the
 * first prompt.
 */
using UnityEngine;

public class LevelSelectTutorial : TutorialClass
{
	public UIStickerButton stickerButton;

	bool _isBackPack;

	public LevelSelectTutorial()
	{

	}

	public override void StartTutorial ()
	{
		_isBackPack = false;
		base.StartTutorial ();
	}

	public override void DoInvoke ()
	{
		if (!_isBackPack)
		{
			AudioManager.Play ("MainMenu/GBW_MN_01", SoundType.VO);
		}
		else
		{
			AudioManager.Play ("StickerPages/GBW_ST_20", SoundType.VO);
			stickerButton.OnSelected ();
		}

		_isBackPack = !_isBackPack;
	}
}
