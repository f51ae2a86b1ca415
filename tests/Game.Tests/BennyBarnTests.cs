// Benny's Barn from the player, with a profile (the game saves its progress in it). With seed 1 the first round after the tutorial
// has one stall, the mother pig EN, and piglets TEN, DUG (the distractor), MEN, PEN, DEN; played as below (one mistake), the second round
// has UN with SUN, RUN, NAP (the distractor), BUN, FUN.
using Xunit;
using static PlayerRun;

public class BennyBarnTests
{
	/// <summary>
	/// The wait covers the tutorial, so the script goes on in the first real round: the EN stall
	/// with five piglets.
	/// </summary>
	const string FirstVisit = NewProfile + "load Benny Barn Mini Game\nwait 55\n";
	/// <summary>
	/// A piglet shows its word only once tapped; later steps look for the labels, so a drag before
	/// this finds no words.
	/// </summary>
	const string Reveal = "click Piglet1\nwait 3\nclick Piglet2\nwait 3\nclick Piglet3\nwait 3\nclick Piglet4\nwait 3\nclick Piglet5\nwait 5\n";
	/// <summary>
	/// Piglets 1, 3, 4 and 5 are the seed-1 rhymes. Piglet2 is DUG, left out so this round has no
	/// mistake.
	/// </summary>
	const string FirstRound = "drag Piglet1 Mamma1\nwait 4\ndrag Piglet3 Mamma1\nwait 4\ndrag Piglet4 Mamma1\nwait 4\ndrag Piglet5 Mamma1\nwait 20\n";

	[Fact]
	public void TheFirstVisitPlaysTheTutorialAndALaterVisitStartsAtOnce()
	{
		string data = PlayerRun.NewDataDir();
		string first = PlayerRun.Run(FirstVisit + "show", data);
		// Benny and Pritevio talk; the hand taps the piglets and drags them into the AN and AP stalls; then the real round is set
		foreach (string vo in new[] { "GBW_WH_01", "GBW_WH_02", "GBW_WH_04", "GBW_WH_03", "GBW_WH_06", "GBW_WH_195", "GBW_WH_196", "GBW_WH_197" })
			Assert.Contains("[sound] " + vo + "\n", first);
		Assert.Contains("[saved] profile0", first);
		Assert.Contains("label=\"EN\"", LastShow(first));
		Assert.Contains("Piglet5", LastShow(first));

		// Uses the same data directory, so the tutorial flag saved by the first run is read here.
		string later = PlayerRun.Run(ToProfile + "load Benny Barn Mini Game\nwait 15", data);
		Assert.Matches(@"\[sound\] GBW_WH_07(_ALT)?\n", later);
		Assert.DoesNotContain("GBW_WH_04", later);
	}

	[Fact]
	public void ARoundRevealsTheWordsTakesTheRhymesAndEndsInTheMudPayoff()
	{
		string output = PlayerRun.Run(FirstVisit + Reveal + "show\ndrag Piglet2 Mamma1\nwait 4\n" + FirstRound + "show\nclick Piglet1\nwait 3");
		string revealed = output.Substring(output.IndexOf("[show]\n"));
		foreach (string word in new[] { "TEN", "DUG", "MEN", "PEN", "DEN" })
			Assert.Contains("label=\"" + word + "\"", revealed.Substring(0, revealed.IndexOf("[show] popups")));
		// DUG into the EN stall: the mother pig says no and it comes back
		string afterReveal = revealed.Substring(revealed.IndexOf("[show] popups"));
		// Skips the popups line itself. Nothing with a bracket may come before the two sounds, so
		// the refusal and the first hint are the first output after the drag.
		Assert.Matches(@"^[^\[]*\[sound\] GBW_WH_216(_ALT2)?\n\[sound\] GBW_WH_67\n", afterReveal.Substring(afterReveal.IndexOf("\n") + 1));
		// the rhymes stay and Pritevio cheers; with all four in, the mud payoff and Done
		Assert.Matches(@"\[sound\] GBW_WH_1(74|77|78|79|80)\n", afterReveal);
		int payoff = output.IndexOf("[sound] GBW_WH_192");
		Assert.True(payoff > 0);
		Assert.Contains("DoneButton", LastShow(output));
		Assert.Contains("label=\"DUG\"", LastShow(output));
		Assert.Matches(@"\[sound\] Pig Squeal_SFX_0[1-4]", output.Substring(output.LastIndexOf("[show] popups")));
	}

	[Fact]
	public void TheHintsGrowWithEachMistake()
	{
		// Six seconds lets each hint finish before the next drag, which keeps the three sounds in
		// order.
		string wrong = "drag Piglet2 Mamma1\nwait 6\n";
		string output = PlayerRun.Run(FirstVisit + Reveal + wrong + wrong + wrong);
		int first = output.IndexOf("[sound] GBW_WH_67\n");
		// Matched without the line end, so a suffixed variant of GBW_WH_68 also counts.
		int second = output.IndexOf("[sound] GBW_WH_68");
		int third = output.IndexOf("[sound] GBW_WH_69\n");
		Assert.True(first > 0 && second > first && third > second);
	}

	[Fact]
	public void APigletTappedWhileTheExitPopupIsOpenStandsUpWithItsWordAfterNo()
	{
		string output = PlayerRun.Run(FirstVisit + "key escape\nwait 2\nclick Piglet1\nwait 2\nclick NoButton\nwait 5\nshow");
		string piglet = LastShow(output).Substring(LastShow(output).IndexOf("Piglet1"));
		Assert.Contains("label=\"TEN\"", piglet.Substring(0, piglet.IndexOf("Piglet2")));
	}

	[Fact]
	public void EverySecondRoundGivesStarsAndTheLevelGoesUpAndIsSaved()
	{
		string data = PlayerRun.NewDataDir();
		// Piglet3 is NAP, the second round's distractor, so it stays out.
		string secondRound = Reveal + "drag Piglet1 Mamma1\nwait 4\ndrag Piglet2 Mamma1\nwait 4\ndrag Piglet4 Mamma1\nwait 4\ndrag Piglet5 Mamma1\nwait 20\n";
		// Piglet2 (DUG) in the middle is the one mistake the header describes.
		string firstRound = "drag Piglet1 Mamma1\nwait 4\ndrag Piglet3 Mamma1\nwait 4\ndrag Piglet2 Mamma1\nwait 4\ndrag Piglet4 Mamma1\nwait 4\ndrag Piglet5 Mamma1\nwait 20\n";
		string output = PlayerRun.Run(FirstVisit + Reveal + firstRound + "click DoneButton\nwait 30\n" + secondRound
			+ "click DoneButton\nwait 20\nshow\nclick Star1\nwait 2\nclick Star2\nwait 2\nclick Star3\nwait 10\nclick PlayAgainButton\nwait 30\nshow", data);
		// the first Done goes straight to the next round; the second one gives the stars
		Assert.Contains("[sound] GBW_WH_190", output.Substring(output.IndexOf("Click Done Button")));
		// The script's first show comes after the second Done, so this is the star popup.
		string stars = output.Substring(output.IndexOf("[show]\n"));
		Assert.Contains("Star3", stars.Substring(0, stars.IndexOf("[show] popups")));
		Assert.Contains("label=\"3\"", LastShow(output));
		// The profile is saved when Play again is clicked.
		Assert.Contains("[saved] profile0", output.Substring(output.IndexOf("Click Playagain Button")));

		UserData saved = Saved(data);
		Assert.Equal("2", saved.bennyBarnData["GAMELEVEL"]);
		Assert.Equal("2", saved.bennyBarnData["NUMBER_OF_ROUNDS"]);
	}

}
