using UnityEngine;

// The minigame frame's tutorial: while the star popup is open it asks the child to tap the stars earned,
// once they are collected it points at Play again, the map and the backpack in turn.
public class MiniGameEndTutorial : TutorialClass
{
	const string STAR_VO = "Audio/VO/StarMetaGame/GBW_SC_0";
	const string END_VO = "Audio/VO/StarMetaGame/GBW_SC_06";

	public UIPlayAgainButton playAgainButton;
	public UIMapButton mapButton;
	public UIStickerButton backpackButton;

	/// <summary>
	/// The clip is STAR_VO plus the star count, so 2 stars gives GBW_SC_02. It stays 3 until
	/// SetStarVO is called.
	/// </summary>
	string _starVO = STAR_VO + "3";
	bool _isEndPopup;
	int _buttonIndex;

	public void SetStarVO(int stars)
	{
		_starVO = STAR_VO + stars;
		_isEndPopup = false;
	}

	public void SetEndPopup()
	{
		_isEndPopup = true;
		_buttonIndex = 0;
	}

	public override void DoInvoke()
	{
		if (!_isEndPopup)
		{
			AudioManager.Play(_starVO, SoundType.VO);
			return;
		}

		if (_buttonIndex == 0)
		{
			playAgainButton.waitTime = AudioManager.Play(END_VO, SoundType.VO);
			playAgainButton.OnSelected();
		}
		else if (_buttonIndex == 1)
		{
			mapButton.OnSelected();
		}
		else
		{
			backpackButton.OnSelected();
		}
		// Each call points at the next button in the cycle: play again, map, backpack, then play
		// again.
		_buttonIndex = (_buttonIndex + 1) % 3;
	}
}
