// Tico's Nut Machine from the player (loaded directly: the Nutty world is behind the purchase gate). With seed 1 the first round after
// the tutorial has wheel, an empty slot (1), hamstertube, an empty slot (3) and the car; the toolbox holds elevatedbelt, escalator and waterspout.
// The nut comes out of the wheel low: escalator (low to high) feeds the hamstertube, which lets it out low, and waterspout (low to high)
// brings it to the car; elevatedbelt needs it high.
using Xunit;
using static PlayerRun;

public class NutMachineTests
{
	/// <summary>
	/// Thirty seconds covers the tutorial, so the script starts in the first round.
	/// </summary>
	const string Load = "load Nut Machine Mini Game\nwait 30\n";
	/// <summary>
	/// Escalator goes to slot 1 and waterspout to slot 3, the seed-1 answer. The tree tap starts
	/// the trial run.
	/// </summary>
	const string Build = "drag Toolbox Grid/escalator(Clone) Machine Grid/1\ndrag Toolbox Grid/waterspout(Clone) Machine Grid/3\nwait 2\nclick MainTree\nwait 10\n";

	static string FillTheCar()
	{
		string taps = "";
		// Ten taps four seconds apart fill the car. The last wait lets it drive off.
		for (int i = 0; i < 10; i++) taps += "click MainTree\nwait 4\n";
		return taps + "wait 30\n";
	}

	[Fact]
	public void TheFirstVisitPlaysTheTutorialThenSetsUpARound()
	{
		string output = PlayerRun.Run(Load + "show");
		Assert.Contains("[scene] Nut Machine Mini Game loaded", output);
		// Tico talks, the hand puts the right tools in (their previews play), taps the tree, the trial run goes through
		foreach (string vo in new[] { "GBW_TN_01", "GBW_TN_02", "GBW_TN_03", "GBW_TN_04", "TM-CAR_SFX_01", "GBW_TN_06" })
			Assert.Contains("[sound] " + vo, output);
		string shown = LastShow(output);
		Assert.Contains("wheel", shown);
		Assert.Contains("Empty", shown);
		Assert.Contains("Car", shown);
		Assert.Contains("elevatedbelt(Clone)", shown);
		Assert.Contains("MiniGameUI(Clone)", shown);
	}

	[Fact]
	public void APrefixedToolCanStandNextToTheCar()
	{
		// with seed 2 the round has ramp, two empty slots and elevatedbelt before the car: two prefixed tools, as asked for
		string machine = Between(LastShow(PlayerRun.Run(Load + "show", seed: 2)), "Machine Grid", "Tico");
		// The twelve spaces are the slots' depth in the show. The slot name, its Highlight and its
		// tool are on separate lines.
		Assert.Contains("3\n            Highlight\n            elevatedbelt", machine);
		Assert.Contains("0\n            Highlight\n            ramp", machine);
		Assert.Equal(2, Count(machine, "Empty"));
	}

	[Fact]
	public void AWrongToolFallsAndGoesBackAndFromTheThirdMistakeTheHintShows()
	{
		// The nut reaches slot 1 low and elevatedbelt needs it high, so the tool falls. Escalator
		// sits in slot 3 meanwhile.
		string wrong = "drag Toolbox Grid/elevatedbelt(Clone) Machine Grid/1\nwait 2\nclick MainTree\nwait 8\n";
		string output = PlayerRun.Run(Load + "drag Toolbox Grid/escalator(Clone) Machine Grid/3\n" + wrong + "show\n" + wrong + wrong
			+ "drag Toolbox Grid/waterspout(Clone) Machine Grid/1\nwait 2\nclick MainTree\nwait 10");
		int first = output.IndexOf("[sound] TM-elevatedbelt_SFX_01");
		Assert.True(first > 0);
		// One of two spoken lines follows the first fall.
		Assert.Matches("Pritevio_ExtraLines_(9|10)", output.Substring(first));
		// the wrong tool is back in the toolbox and its slot is empty again
		string afterFirst = output.Substring(output.IndexOf("[show]\n"));
		Assert.Contains("elevatedbelt(Clone)", Between(afterFirst, "Toolbox Grid", "MainTree"));
		Assert.Contains("1\n            Highlight\n            Empty", Between(afterFirst, "Machine Grid", "Tico"));
		int hint = output.IndexOf("[sound] GBW_TN_15");
		// The hint comes only after the first show, so never at the first mistake.
		Assert.True(hint > output.IndexOf("[show]\n"));
		Assert.Contains("[sound] GBW_TN_16", output.Substring(hint));
	}

	[Fact]
	public void ANutDroppedIntoAnEmptySlotFallsAndTicoAsksForATool()
	{
		// Slot 1 is empty, so the nut drops, and no tool hint plays yet.
		string output = PlayerRun.Run(Load + "click MainTree\nwait 6");
		Assert.Contains("[sound] TM-Nut Drops_SFX_01", output);
		Assert.Contains("[sound] GBW_TN_08", output);
		Assert.DoesNotContain("GBW_TN_16", output);
	}

	[Fact]
	public void EachTapFillsTheCarThenItDrivesOffThePayoffPlaysAndDoneShows()
	{
		string output = PlayerRun.Run(Load + Build + FillTheCar() + "show\nclick TicoCar\nwait 2");
		Assert.Contains("[sound] GBW_TN_16", output);
		Assert.Contains("[sound] Pritevio_Extra_Counting_Spanish_1a", output);
		int full = output.IndexOf("[sound] GBW_TN_58");
		Assert.True(full > output.IndexOf("Pritevio_Extra_Counting_Spanish_1a"));
		Assert.Contains("[sound] GBW_TN_39", output.Substring(full));
		Assert.Contains("DoneButton", LastShow(output));
		Assert.Matches(@"\[sound\] TM-Payoff-[123]_SFX_01", output.Substring(output.LastIndexOf("[show]")));
	}

	[Fact]
	public void EverySecondRoundGivesStarsAndTheLevelUpIsSavedForTheNextVisit()
	{
		string data = PlayerRun.NewDataDir();
		// round 2: empty, ramp (high to low), empty, platform (low to high), car; corkscrew keeps the nut high, spoonboard keeps it low
		string secondRound = "drag Toolbox Grid/corkscrew(Clone) Machine Grid/0\ndrag Toolbox Grid/spoonboard(Clone) Machine Grid/2\nwait 2\nclick MainTree\nwait 10\n";
		string output = PlayerRun.Run(NewProfile + Load + Build + FillTheCar() + "click DoneButton\nwait 40\n" + secondRound + FillTheCar()
			+ "click DoneButton\nwait 20\nshow\nclick Star1\nwait 2\nclick Star2\nwait 2\nclick Star3\nwait 10\nclick PlayAgainButton\nwait 40\nshow", data);
		// the first Done starts the next round at once; the second gives three stars (no mistakes)
		int done = output.IndexOf("Click Done Button");
		// GBW_TN_05 opens a round without the tutorial.
		Assert.Contains("[sound] GBW_TN_05", output.Substring(done));
		string stars = output.Substring(output.IndexOf("[show]\n"));
		Assert.Contains("Star3", stars.Substring(0, stars.IndexOf("[show] popups")));
		Assert.Contains("label=\"3\"", LastShow(output));
		// won twice with no mistake: level 2, saved with Play again, has five slots and the car
		Assert.Contains("[saved] profile0", output.Substring(output.IndexOf("Click Playagain Button")));
		Assert.Contains("          5\n", LastShow(output));

		// ToProfile and the same data directory: the saved level and the tutorial flag apply.
		string again = PlayerRun.Run(ToProfile + Load + "show", data);
		Assert.DoesNotContain("GBW_TN_01", again);
		Assert.Contains("[sound] GBW_TN_05", again);
		Assert.Contains("          5\n", LastShow(again));
	}
}
