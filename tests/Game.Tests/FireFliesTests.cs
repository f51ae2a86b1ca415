// Fire Flies (Bugga Bugga Bugs) from the player: the first-time tutorial, two rounds of letter pairs, wrong-match hints, lanterns and payoff,
// stars by wrong answers, the curriculum level that follows the share of right answers and is saved.
// The player names the round's bugs Bug1..BugN in the order they are made: Bug1-Bug2, Bug3-Bug4, ... share a letter.
using System.Text;
using System.Text.RegularExpressions;
using Xunit;
using static PlayerRun;

public class FireFliesTests
{
	/// <summary>
	/// Loads the game straight away, so the profile must already exist, as with NewProfile before
	/// it.
	/// </summary>
	const string Enter = "load Fire Flies Mini Game\nwait 25\n";
	const string Lanterns = "wait 5\nclick LeftLantern\nwait 1\nclick RightLantern\nwait 3\nclick DoneButton\n";

	// match the round's pairs, light the lanterns, Done
	internal static string Round(int pairs)
	{
		StringBuilder s = new StringBuilder();
		// Pairs are odd-even neighbours, so for 4 pairs i runs 1, 3, 5, 7, giving Bug1→Bug2 up to
		// Bug7→Bug8, each followed by wait 7.
		for (int i = 1; i < 2 * pairs; i += 2) s.Append("drag Bug" + i + " Bug" + (i + 1) + "\nwait 7\n");
		// The final wait 25 lets the next round or the end of the session start before the next
		// command.
		return s.Append(Lanterns).Append("wait 25\n").ToString();
	}

	[Fact]
	public void TheFirstTimeTheTutorialLeadsIntoTwoRoundsAndLanternsEarningThreeStars()
	{
		string output = PlayerRun.Run(NewProfile + Enter + Round(4) + Round(6) + "wait 5");
		int tutorial = output.IndexOf("[sound] GBW_BB_01");
		Assert.True(tutorial >= 0 && tutorial < output.IndexOf("[sound] BB_BeeBuzz_02"));
		Assert.Contains("[sound] GBW_BB_06", output);
		// Round(4) + Round(6) match 10 pairs, one lightup each. The two lanterns of each of the
		// two rounds give 4 lantern sounds.
		Assert.Equal(10, Count(output, "[sound] BB_bugga_lightup\n"));
		Assert.Equal(4, Count(output, "[sound] BB_light_lantern\n"));
		Assert.Contains("[sound] GBW_BB_116", output);
		Assert.Contains("[sound] fiesta_trio", output);
		Assert.Contains("[sound] GBW_SC_03", output);
	}

	[Fact]
	public void ARoundMatchedFastThenRetriedStillEnds()
	{
		string fast = "";
		// Four quick matches (i = 1, 3, 5, 7), wait 1 apart. Round(4) then repeats the same drags.
		// Only four lightups and one round's two lantern sounds are allowed in total.
		for (int i = 1; i < 8; i += 2) fast += "drag Bug" + i + " Bug" + (i + 1) + "\nwait 1\n";
		string output = PlayerRun.Run(NewProfile + Enter + fast + "wait 8\n" + Round(4));
		Assert.Equal(4, Count(output, "[sound] BB_bugga_lightup\n"));
		Assert.Contains("[sound] GBW_BB_07", output);
		Assert.Equal(2, Count(output, "[sound] BB_light_lantern\n"));
	}

	[Fact]
	public void TheTutorialPlaysOnlyTheFirstTime()
	{
		string data = PlayerRun.NewDataDir();
		PlayerRun.Run(NewProfile + Enter, data);
		// There is no NewProfile here: the profile saved by the first run in the same data folder
		// is used, so GBW_BB_04 plays instead of the tutorial.
		string again = PlayerRun.Run("wait 3\n" + Enter + "show", data);
		Assert.DoesNotContain("[sound] GBW_BB_01", again);
		Assert.Contains("[sound] GBW_BB_04", again);
		Assert.Contains("Bug8", LastShow(again));
	}

	[Fact]
	public void WrongMatchesGetGrowingHintsTheThirdLightsTheMatchesAndFourCostAStar()
	{
		// Bug1 and Bug3 are from different pairs, so each drag is a wrong match. The fourth wrong
		// match comes after the show.
		string wrong = "drag Bug1 Bug3\nwait 6\n";
		string output = PlayerRun.Run(NewProfile + Enter + wrong + wrong + wrong + "wait 2\nshow\n" + wrong + Round(4) + Round(6) + "wait 5");
		Assert.Equal(4, Count(output, "[sound] GBW_BB_122\n"));
		int first = output.IndexOf("[sound] GBW_BB_118");
		int second = output.IndexOf("[sound] GBW_BB_119");
		int third = output.IndexOf("[sound] GBW_BB_121");
		Assert.True(first >= 0 && first < second && second < third);
		// The first show follows the third wrong match, so the glow is checked there.
		string hint = output.Substring(output.IndexOf("[show]\n"));
		Assert.Matches(new Regex(@"Bug1\n\s+Container  sprite=lrg_bug_glow"), hint);
		Assert.Matches(new Regex(@"Bug2\n\s+Container  sprite=lrg_bug_glow"), hint);
		// The trailing \n keeps lrg_bug_glow from matching, so Bug3 must be unlit.
		Assert.Matches(new Regex(@"Bug3\n\s+Container  sprite=lrg_bug\n"), hint);
		Assert.Contains("[sound] GBW_SC_02", output);
		Assert.DoesNotContain("[sound] GBW_SC_03", output);
	}

	[Fact]
	public void FourteenRightMatchesRaiseTheCurriculumToLowerCaseAndItIsSaved()
	{
		string data = PlayerRun.NewDataDir();
		string stars = "click Star1\nwait 2\nclick Star2\nwait 2\nclick Star3\nwait 6\n";
		// Right matches run 4 + 6 in the first session, then 4 after Play again: 14 in all. The
		// final show is of the next round.
		string output = PlayerRun.Run(NewProfile + Enter + Round(4) + Round(6) + "wait 5\n" + stars + "click PlayAgainButton\nwait 25\n" + Round(4) + "show", data);
		Assert.Contains("[sound] GBW_BB_35", output);
		Assert.Matches(new Regex(@"Bug1\n\s+Container  sprite=lrg_bug\n\s+Label  label=""[a-z]"""), LastShow(output));

		// A fresh run on the saved data must keep the lower-case letters.
		string again = PlayerRun.Run("wait 3\n" + Enter + "show", data);
		Assert.Matches(new Regex(@"Bug1\n\s+Container  sprite=lrg_bug\n\s+Label  label=""[a-z]"""), LastShow(again));
	}
}
