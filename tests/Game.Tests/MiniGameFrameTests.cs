// The minigame frame (Prefabs/MiniGameUI) from the player, around Fire Flies: entry from the sticker page's minigame button, Close, Map,
// Backpack, the exit popup's pause; a finished game's fiesta trio and star popup, each tapped star added to the profile and saved, Play again.
using System.Text.RegularExpressions;
using Xunit;
using static PlayerRun;

public class MiniGameFrameTests
{
	/// <summary>
	/// From the intro of a new profile: the map, the RainForest sticker page, then its minigame
	/// button. The waits let each scene load.
	/// </summary>
	const string ToGame = DailyTests.ToIntro + "wait 40\nclick RainForest\nwait 10\nclick MinigameButton\nwait 30\n";
	/// <summary>
	/// This is static readonly, not const, because it is built by calling FireFliesTests.Round. Its
	/// 4 + 6 pairs finish a Fire Flies session.
	/// </summary>
	static readonly string Session = FireFliesTests.Round(4) + FireFliesTests.Round(6) + "wait 5\n";
	const string Stars = "click Star1\nwait 2\nclick Star2\nwait 2\nclick Star3\nwait 6\n";

	static string StarLabel(string output)
	{
		// Takes the first Label number after the last StarCounter in the given text, or the empty
		// string if there is no such label.
		return Regex.Match(output.Substring(output.LastIndexOf("StarCounter")), @"Label  label=""(\d+)""").Groups[1].Value;
	}

	[Fact]
	public void TheStickerPagesMinigameButtonLoadsFireFliesInTheFrameAndCloseGoesBack()
	{
		string output = PlayerRun.Run(ToGame + "show\nclick CloseButton\nwait 10");
		// GBW_ST_43 comes from the sticker page, so Fire Flies must be loaded after it, coming
		// from the minigame button.
		string game = After(After(output, "[sound] GBW_ST_43"), "[scene] Fire Flies Mini Game loaded");
		string shown = After(game, "[show]");
		Assert.Contains("MiniGameUI(Clone)", shown);
		Assert.Contains("CloseButton", shown);
		Assert.Contains("Bug8", shown);
		Assert.Contains("[scene] Sticker loaded", After(game, "Click Close/Backpack/Map Button"));
	}

	[Fact]
	public void EscapeOpensTheExitPopupAndPausesTheGameUntilNo()
	{
		string output = PlayerRun.Run(ToGame + "key escape\nwait 40\nclick NoButton\nwait 35");
		string paused = After(output, "[popup] ExitPopup shown");
		// The text between the popup shown and hidden markers is the pause. GBW_BB_34 must not
		// play there, only after No.
		Assert.DoesNotContain("[sound] GBW_BB_34", paused.Substring(0, paused.IndexOf("[popup] ExitPopup hidden")));
		Assert.Contains("[sound] GBW_BB_34", After(paused, "[popup] ExitPopup hidden"));
	}

	[Fact]
	public void AtTheEndMapGoesToTheMap()
	{
		string output = PlayerRun.Run(ToGame + Session + Stars + "click MapButton\nwait 10");
		// GBW_SC_04 follows the tapped stars, and Map must lead to the map scene after it.
		Assert.Contains("[scene] Map loaded", After(output, "[sound] GBW_SC_04"));
	}

	[Fact]
	public void AtTheEndTheBackpackGoesToTheStickerPageWithTheStoreOpenWhereTheStarsBuyASticker()
	{
		// The backpack opens the sticker page with the store. The frog is unlocked with Yes, and
		// the wait 12 lets the sticker popup and the save happen.
		string output = PlayerRun.Run(ToGame + Session + Stars + "click BackpackButton\nwait 10\nclick Junior/frog\nwait 1\nclick UnlockPopup/Window/YesButton\nwait 12\nshow");
		string back = After(After(output, "[sound] GBW_SC_04"), "[scene] Sticker loaded");
		Assert.Contains("[saved] profile0", After(back, "[popup] StickerPopup shown"));
		Assert.DoesNotContain("Exception", back);
		Assert.DoesNotContain("GBW_ST_", back);
		// A new profile's map shows 0 stars (MapTests). With the session's three stars, a count of
		// 2 means one star is spent on the frog. The " *" accepts any indent.
		Assert.Matches("StarCount  sprite=starCount_HD\\n *Label  label=\"2\"", LastShow(back));
	}

	[Fact]
	public void AFinishedGameDancesThenEachTappedStarIsAddedAndSavedAndPlayAgainStartsAnew()
	{
		string data = PlayerRun.NewDataDir();
		string enter = "load Fire Flies Mini Game\nwait 25\n";
		string output = PlayerRun.Run(NewProfile + enter + Session + "show\nclick Star1\nwait 2\nshow\nclick Star2\nwait 2\nclick Star3\nwait 6\nshow\nclick PlayAgainButton\nwait 3\nshow", data);
		// Each match is a show block after the fiesta trio, up to its popups line. There are four
		// shows: before any tap, after Star1, after all three, and after Play again.
		MatchCollection shows = Regex.Matches(After(output, "[sound] fiesta_trio"), @"\[show\]\n(.*?)\[show\] popups", RegexOptions.Singleline);
		Assert.Contains("Star3  sprite=star_big", shows[0].Value);
		// The counter rises with each tapped star, so 1 after the first one.
		Assert.Equal("1", StarLabel(shows[1].Value));
		Assert.Contains("[saved] profile0", After(output, "[sound] Tapping the Star_SFX_01"));
		Assert.Equal("3", StarLabel(shows[2].Value));
		Assert.Contains("PlayAgainButton", shows[2].Value);
		Assert.Contains("[sound] GBW_BB_05", After(output, "Click Playagain Button"));
		Assert.Contains("CloseButton", shows[3].Value);

		// The three stars must be in the saved profile when the game is loaded again from the same
		// data folder.
		Assert.Equal("3", StarLabel(PlayerRun.Run("wait 3\n" + enter + "show", data)));
	}

	[Fact]
	public void CloseWhileTheStarPopupIsOpenGivesTheRemainingStars()
	{
		// Close is tapped after only Star1.
		string output = PlayerRun.Run(NewProfile + "load Fire Flies Mini Game\nwait 25\n" + Session + "click Star1\nwait 2\nclick CloseButton\nwait 6\nshow");
		string shown = After(After(output, "[sound] Tapping the Star_SFX_01"), "[show]");
		// The counter still reads 3, and the star popup gives way to Play again instead of leaving
		// the game.
		Assert.Equal("3", StarLabel(shown));
		Assert.Contains("PlayAgainButton", shown);
		Assert.DoesNotContain("[scene] Sticker loaded", output);
	}

	[Fact]
	public void AStarTappedAgainWhileItFliesIsCountedOnce()
	{
		// Star1 is tapped twice with no wait between. The tap sounds are numbered by the stars
		// counted, so Star2 must give SFX_02 and no SFX_03 may follow.
		string output = PlayerRun.Run(NewProfile + "load Fire Flies Mini Game\nwait 25\n" + Session + "click Star1\nclick Star1\nwait 2\nclick Star2\nwait 2");
		string tapped = After(output, "[sound] Tapping the Star_SFX_01");
		Assert.Contains("[sound] Tapping the Star_SFX_02", tapped);
		Assert.DoesNotContain("Tapping the Star_SFX_03", tapped);
	}
}
