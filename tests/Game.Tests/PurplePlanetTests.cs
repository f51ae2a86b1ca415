// Purple Planet (pinball) from the player: a level starts with its pieces and hint path, play (paddles, drops, misses and their help),
// the tutorial, three launches for three stars, the saved level and Play again, the later levels' own puzzles, the space friends.
using Xunit;
using static PlayerRun;

public class PurplePlanetTests
{
	const string Load = "load Purple Pinball Mini Game\n";
	/// <summary>
	/// The first paddle's lever. Scripts add #2 or #3 to drag the second and third.
	/// </summary>
	const string Lever = "UI Root/PurplePlanetGame/DropView/LevelObjects/Paddle(Clone)/Pivot/Lever";
	const string Drop = "click UI Root/PurplePlanetGame/DropView/Pritevio\n";
	// the tutorial plays itself (its ball lands, its friend goes up) and level 1 scrolls down
	const string Tutorial = Load + "wait 30\n";

	// turns the first paddle of the level to its right way (screen point to drag its lever to), drops the ball and follows the launch to space
	static string Solve(string screenPoint) { return "drag " + Lever + " " + screenPoint + "\n" + Drop + "wait 9\n"; }

	[Fact]
	public void ALevelStartsWithItsPiecesAndHintPathThenScrollsDownToPritevio()
	{
		string output = PlayerRun.Run(NewProfile + Load + "show\nwait 14\nshow");
		// This is the text from the first show up to the last. With two shows, that is exactly the
		// opening snapshot, taken before the 14 s scroll.
		string first = output.Substring(output.IndexOf("[show]\n"), output.LastIndexOf("[show]\n") - output.IndexOf("[show]\n"));
		Assert.Contains("[sound] purple planet theme loop", output);
		Assert.Contains("Hint  sprite=lever_hi_45_left", first);
		Assert.Contains("Hint  sprite=lever_hi_45_right", first);
		Assert.Contains("PATH GENERATOR", first);
		Assert.DoesNotContain("sprite=path_star", first);
		string later = LastShow(output);
		Assert.DoesNotContain("PATH GENERATOR", later);
		foreach (string dot in new[] { "4", "8", "12", "16", "20" })
			Assert.Contains("          " + dot + "  sprite=path_star", later);
		Assert.Contains("[sound] GBW_PP_01", output);
	}

	[Fact]
	public void MissesBringGrowingHelpAndTheTurnedPaddleLandsTheBallInTheCrater()
	{
		// Three drops with 8 s each are three misses. The second show comes after the third miss,
		// and then the solving drop follows.
		string output = PlayerRun.Run(NewProfile + Tutorial + "show\n" + Drop + "wait 8\n" + Drop + "wait 8\n" + Drop + "wait 8\nshow\n" + Solve("428 328"));
		// the guide dots at first; after the third miss the whole answer path
		string before = output.Substring(output.IndexOf("[show]\n"));
		string answerShown = LastShow(output);
		// Each snapshot is cut at its "[show] popups" part, so only the scene tree is counted.
		// Five guide dots before, more than 15 once the answer path is drawn.
		Assert.Equal(5, Count(before.Substring(0, before.IndexOf("[show] popups")), "sprite=path_star"));
		Assert.True(Count(answerShown.Substring(0, answerShown.IndexOf("[show] popups")), "sprite=path_star") > 15, answerShown);
		// Level 1 is taken from GBW_PP_03 on, so tutorial sounds before it cannot satisfy the
		// order below.
		string level1 = output.Substring(output.IndexOf("[sound] GBW_PP_03"));
		int miss1 = level1.IndexOf("[sound] GBW_PP_05"), miss2 = level1.IndexOf("[sound] GBW_PP_06"), answer = level1.IndexOf("[sound] Pritevio_ExtraLines_");
		int landed = level1.IndexOf("[sound] PP_Rock_Lands_in_Hole_0");
		// miss1 > 0 also rules out -1, because level1 itself starts with GBW_PP_03 at index 0.
		Assert.True(miss1 > 0 && miss2 > miss1 && answer > miss2 && landed > answer, level1);
		// only the paddle to turn left is wrong (the straight one stands right): the line for one paddle
		Assert.Contains("[sound] Pritevio_ExtraLines_4", level1);
		Assert.Contains("[sound] PP_SpaceFriend_ShootsOut_01", level1.Substring(landed));
		Assert.Contains("[sound] GBW_PP_18", level1.Substring(landed));
	}

	[Fact]
	public void TheTutorialThenThreeLaunchesGiveThreeStarsTheLevelIsSavedAndPlayAgainGoesOn()
	{
		string data = PlayerRun.NewDataDir();
		// DoneButton after each launch goes on to the next level. Each Solve point is the turned
		// lever position for that level's first paddle.
		string output = PlayerRun.Run(NewProfile + Tutorial + Solve("428 328") + "click DoneButton\nwait 8\nshow\n" + Solve("467 485") + "click DoneButton\nwait 8\n"
			+ Solve("475 574") + "click DoneButton\nwait 12\nshow\nclick Star1\nclick Star2\nclick Star3\nwait 6\nclick PlayAgainButton\nwait 8\n", data);
		// The tutorial is everything before level 1's GBW_PP_03.
		string tutorial = output.Substring(0, output.IndexOf("[sound] GBW_PP_03"));
		Assert.Contains("[sound] GBW_PP_01", tutorial);
		Assert.Contains("[sound] PP_Rock_Lands_in_Hole_0", tutorial);
		Assert.Contains("Spike(Clone)", output.Substring(output.IndexOf("[show]\n")));
		Assert.Contains("[sound] GBW_PP_21", output);
		string stars = LastShow(output);
		foreach (string star in new[] { "Star1", "Star2", "Star3" }) Assert.Contains(star + "  sprite=star_big", stars);
		Assert.Contains("Click Playagain Button", output);
		Assert.Contains("[sound] GBW_PP_03", output.Substring(output.IndexOf("Click Playagain Button")));

		// the next visit starts on the saved level 4 (a rock, a paddle to turn right, a straight one), no tutorial
		string again = PlayerRun.Run(ToProfile + Load + "wait 3\nshow", data);
		Assert.DoesNotContain("[sound] GBW_PP_01", again);
		string shown = LastShow(again);
		Assert.Contains("Rock(Clone)", shown);
		// The trailing "\n" keeps the straight hint "lever_hi" from matching the 45 degree
		// sprites. The right hint must come first in the tree.
		int right = shown.IndexOf("Hint  sprite=lever_hi_45_right\n"), straight = shown.IndexOf("Hint  sprite=lever_hi\n");
		Assert.True(right > 0 && straight > right, shown);
	}

	[Fact]
	public void TheTutorialCanBeSkippedByATapOnALaterVisit()
	{
		string data = PlayerRun.NewDataDir();
		// This run only creates the profile and opens the game once, so the next run is a later
		// visit.
		PlayerRun.Run(NewProfile + Load + "wait 3", data);
		string output = PlayerRun.Run(ToProfile + Load + "wait 3\n" + Drop + "wait 12\nshow", data);
		Assert.DoesNotContain("[sound] GBW_PP_01", output);
		Assert.Contains("[sound] GBW_PP_03", output);
		string shown = LastShow(output);
		Assert.DoesNotContain("lever_hi_45_right", shown);
		Assert.Contains("sprite=path_star", shown);
	}

	// the saved profile moved on to a level, as the game saves it (PP_STARTING_LEVEL in its Purple Planet data)
	static void SaveAtLevel(string data, int level)
	{
		UserData user = Saved(data);
		// The level is stored as a string under this key.
		user.purplePlanetData["PP_STARTING_LEVEL"] = level.ToString();
		Save(data, user);
	}

	[Fact]
	public void LaterLevelsHaveTheirOwnPuzzles()
	{
		string data = PlayerRun.NewDataDir();
		PlayerRun.Run(NewProfile + Load + "wait 3", data);
		// level 6: its own rock; the straight paddles send the ball into it and miss, its two turned paddles land it
		SaveAtLevel(data, 6);
		// Two drags, then the level's two paddles are set, then a second drop.
		string six = PlayerRun.Run(ToProfile + Load + "wait 10\nshow\n" + Drop + "wait 8\ndrag " + Lever + " 524 316\ndrag " + Lever + "#2 925 492\n" + Drop + "wait 8", data);
		// level 20: straight into its spike, the first paddle turned right (the others still straight) into its rock, then all three right land
		SaveAtLevel(data, 20);
		string twenty = PlayerRun.Run(ToProfile + Load + "wait 10\nshow\n" + Drop + "wait 8\ndrag " + Lever + " 368 543\n" + Drop + "wait 8\n"
			+ "drag " + Lever + "#2 682 352\ndrag " + Lever + "#3 882 234\n" + Drop + "wait 8", data);
		foreach (string level in new[] { six, twenty })
		{
			Assert.DoesNotContain("[sound] GBW_PP_01", level);
			Assert.Contains("Rock(Clone)", LastShow(level));
		}
		Assert.Equal(2, Count(LastShow(six), "Paddle(Clone)"));
		int rock = six.IndexOf("[sound] PP_Rock_Hit_01"), miss = six.IndexOf("[sound] GBW_PP_05");
		// The order is: rock hit, then the miss line, then the landing.
		Assert.True(rock > 0 && miss > rock && six.IndexOf("[sound] PP_Rock_Lands_in_Hole_0") > miss, six);
		Assert.Equal(3, Count(LastShow(twenty), "Paddle(Clone)"));
		int spike = twenty.IndexOf("[sound] PP_Spike_Hit_01"), miss1 = twenty.IndexOf("[sound] GBW_PP_05"), rock2 = twenty.IndexOf("[sound] PP_Rock_Hit_01");
		int miss2 = twenty.IndexOf("[sound] GBW_PP_06"), landed = twenty.IndexOf("[sound] PP_Rock_Lands_in_Hole_0");
		// Each failed try must finish before the next one starts. The spike comes first, then the
		// rock, then the landing after the second miss.
		Assert.True(spike > 0 && miss1 > spike && rock2 > miss1 && miss2 > rock2 && landed > miss2, twenty);
	}

	[Fact]
	public void TheAnswerRunsAgainOnALaterLevelWithAShorterPath()
	{
		string data = PlayerRun.NewDataDir();
		PlayerRun.Run(NewProfile + Load + "wait 3", data);
		// level 20's answer runs along its long path until the ball is dropped again; then level 1's three misses show its shorter one
		SaveAtLevel(data, 20);
		const string Misses = Drop + "wait 8\n" + Drop + "wait 8\n" + Drop + "wait 8\n";
		string output = PlayerRun.Run(ToProfile + Load + "wait 10\n" + Misses + "wait 1.45\ndrag " + Lever + " 368 543\ndrag " + Lever + "#2 682 352\ndrag " + Lever + "#3 882 234\n"
			+ Drop + "wait 12\nclick DoneButton\nwait 8\n" + Misses, data);
		// The answer line comes once per three misses, here once on level 20 and once on level 1.
		Assert.Equal(2, Count(output, "[sound] Pritevio_ExtraLines_"));
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void SpaceFriendsCanBeDraggedAndFlungAndBounce()
	{
		string output = PlayerRun.Run(NewProfile + Tutorial + Solve("428 328") + "drag SpaceMonster(Clone)/Skeleton 640 700\nwait 2");
		string flung = output.Substring(output.IndexOf("[sound] GBW_PP_18"));
		int voice = -1;
		// Any one of these voice lines will do. voice keeps the position of the last one in this
		// list that was found, and the bounce must come after it.
		foreach (string s in new[] { "GBW_PP_09", "GBW_PP_10", "GBW_PP_30", "GBW_PP_31", "GBW_PP_32", "GBW_PP_33", "GBW_PP_34", "GBW_PP_35" })
			if (flung.IndexOf("[sound] " + s) > 0) voice = flung.IndexOf("[sound] " + s);
		Assert.True(voice > 0, flung);
		Assert.Contains("[sound] PP_SpaceFriend_Bounce_01", flung.Substring(voice));
	}

	[Fact]
	public void WithSixFriendsInSpaceTheThreeOldestMakeRoomForTheNext()
	{
		string data = PlayerRun.NewDataDir();
		PlayerRun.Run(NewProfile + Load + "wait 3", data);
		// Starting from a saved level 1 on a later visit skips the tutorial, so the six launches
		// below are the first six friends.
		SaveAtLevel(data, 1);
		const string Done = "click DoneButton\nwait 8\n";
		const string PlayAgain = "click DoneButton\nwait 12\nclick Star1\nclick Star2\nclick Star3\nwait 6\nclick PlayAgainButton\nwait 8\n";
		// levels 1 to 3, three stars and Play again, then levels 4 to 6, three stars and Play again
		string output = PlayerRun.Run(ToProfile + Load + "wait 10\n" + Solve("428 328") + Done + Solve("467 485") + Done + Solve("475 574") + PlayAgain
			+ Solve("452 503") + Done + "drag " + Lever + " 478 380\ndrag " + Lever + "#2 688 393\ndrag " + Lever + "#3 923 197\n" + Drop + "wait 9\n" + Done
			+ "drag " + Lever + " 524 316\ndrag " + Lever + "#2 925 492\n" + Drop + "wait 9\nshow\n" + PlayAgain + "show", data);
		// The text between the first and the last show, as in the first test: the snapshot after
		// level 6's launch, with six friends in space.
		string six = output.Substring(output.IndexOf("[show]\n"), output.LastIndexOf("[show]\n") - output.IndexOf("[show]\n"));
		Assert.Equal(6, Count(six, "SpaceMonster(Clone)"));
		// level 7 starts: the three oldest are let go, a new one waits for its launch
		Assert.Equal(4, Count(LastShow(output), "SpaceMonster(Clone)"));
	}
}
