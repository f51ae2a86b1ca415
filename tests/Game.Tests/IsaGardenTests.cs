// Isa's Garden from the player: the tutorial (and its skip), a garden (Isa asks for a number, the right packet grows that many flowers,
// each bud blooms as Isa counts, a wrong packet is a mistake), three gardens to the stars, the curriculum that rises and is saved.
// A person reads the number on the garden sign and on the packets: the tests read them from `show` and replay the run up to there.
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;
using static PlayerRun;

public class IsaGardenTests
{
	const string Enter = "load Isa Garden Mini Game\nwait 12\n";
	// where a grown flower can be: it is renamed after its render queue (4000 - its height in the garden)
	static readonly string[] FlowerNames = { "3900", "3912", "3924", "3936", "3948", "4050", "4062", "4074", "4086", "4098" };

	static int Asked(string output)
	{
		// int.Parse throws FormatException when the last show has no garden sign.
		return int.Parse(Regex.Match(LastShow(output), @"GardenSign  sprite=garden_sign\n\s+Number  label=""(\d+)""").Groups[1].Value);
	}

	// the packets of the garden in the last show: right one first
	static List<string> Packets(string output)
	{
		string asked = Asked(output).ToString();
		List<string> packets = new List<string>();
		foreach (Match m in Regex.Matches(LastShow(output), @"(Packet\d)  sprite=seed_packet\n\s+Number  label=""(\d+)"""))
		{
			// Assumes exactly one packet carries the asked number. The others follow in show
			// order, so packets[1] is a wrong one.
			if (m.Groups[2].Value == asked) packets.Insert(0, m.Groups[1].Value);
			else packets.Add(m.Groups[1].Value);
		}
		return packets;
	}

	// the garden in the last show: `mistakes` wrong packets, the right one, every bud tapped, Done, then a look at the next garden
	static string Garden(string output, int mistakes)
	{
		List<string> packets = Packets(output);
		StringBuilder s = new StringBuilder();
		// packets[1] is wrong, so each drag counts as one mistake.
		for (int i = 0; i < mistakes; i++) s.Append("drag " + packets[1] + " GardenHitBox\nwait 4\n");
		s.Append("drag " + packets[0] + " GardenHitBox\nwait 6\n");
		// Every possible flower name is tapped, whether or not it grew.
		foreach (string flower in FlowerNames) s.Append("click " + flower + "\nwait 2\n");
		return s.Append("wait 3\nclick DoneButton\nwait 8\nshow\n").ToString();
	}

	[Fact]
	public void TheFirstTimeTheTutorialPlaysThenIsaAsksForTheSignsNumber()
	{
		string data = PlayerRun.NewDataDir();
		string output = PlayerRun.Run(NewProfile + Enter + "show", data);
		int tutorial = output.IndexOf("[sound] GBW_IG_02");
		// The ask sound is 4 + the number, in two digits: asked 3 gives GBW_IG_07.
		int ask = output.IndexOf("[sound] GBW_IG_" + (4 + Asked(output)).ToString("00"));
		Assert.True(output.IndexOf("[sound] GBW_IG_01") < tutorial && tutorial < ask);
		Assert.Equal(3, Packets(output).Count);

		string again = PlayerRun.Run("wait 3\n" + Enter, data);
		Assert.DoesNotContain("[sound] GBW_IG_01", again);
	}

	[Fact]
	public void TheFirstTutorialCannotBeSkippedAndLeavingTheGardenIsClean()
	{
		// The skip is tapped at one second, yet GBW_IG_02 must still follow GBW_IG_01, so the
		// first tutorial runs through.
		string output = PlayerRun.Run(NewProfile + "load Isa Garden Mini Game\nwait 1\nclick TutorialSkipper\nwait 20\nshow\nclick CloseButton\nwait 3");
		int skip = output.IndexOf("[sound] GBW_IG_01"), told = output.IndexOf("[sound] GBW_IG_02");
		Assert.True(skip > 0 && told > skip && output.IndexOf("[sound] GBW_IG_" + (4 + Asked(output)).ToString("00")) > told, output);
		Assert.Contains("[scene] Sticker loaded", output);
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void TheRightPacketGrowsThatManyBudsThatBloomAsIsaCountsAndDoneBringsTheNextGarden()
	{
		string script = NewProfile + Enter + "show\n";
		// Each Run replays the whole script, so numbers read here stay valid as the script is
		// extended.
		string first = PlayerRun.Run(script);
		int asked = Asked(first);
		List<string> packets = Packets(first);
		script += "drag " + packets[1] + " GardenHitBox\nwait 4\ndrag " + packets[0] + " GardenHitBox\nwait 6\nshow\n";
		string planted = PlayerRun.Run(script);
		Assert.Matches(new Regex(@"\[sound\] GBW_IG_2[5-7]\n"), planted);
		Assert.Contains("[sound] IG_SeedsShaking_01", planted);
		// Grown flowers show as lines holding only a four-digit name.
		MatchCollection flowers = Regex.Matches(LastShow(planted), @"^\s+(\d{4})$", RegexOptions.Multiline);
		Assert.Equal(asked, flowers.Count);

		foreach (Match flower in flowers) script += "click " + flower.Groups[1].Value + "\nwait 2\n";
		script += "wait 3\nclick " + flowers[0].Groups[1].Value + "\nwait 3\nclick DoneButton\nwait 8\nshow";
		string output = PlayerRun.Run(script);
		// Counting sounds start at GBW_IG_36 for the first bud, and the last bud has its own:
		// asked 3 gives 36, 37 and then 48.
		for (int i = 0; i < asked - 1; i++) Assert.Contains("[sound] GBW_IG_" + (36 + i), output);
		Assert.Contains("[sound] GBW_IG_" + (45 + asked), output);
		Assert.Matches(new Regex(@"\[sound\] IG_[a-z]+_payoff\n"), output);
		Assert.Matches(new Regex(@"\[sound\] GBW_IG_(68|69|70)\n\[sound\] GBW_IG_03\n"), output);
		Assert.Equal(3, Packets(output).Count);
	}

	[Fact]
	public void ThreeGardensWithThreeMistakesEarnTwoStarsAndPlayAgainStartsAgain()
	{
		string script = NewProfile + Enter + "show\n";
		string output = PlayerRun.Run(script);
		for (int garden = 0; garden < 3; garden++)
		{
			// Only the first garden has mistakes (three), which gives two stars.
			script += Garden(output, garden == 0 ? 3 : 0);
			output = PlayerRun.Run(script);
		}
		Assert.Contains("[sound] fiesta_trio", output);
		Assert.Contains("[sound] GBW_SC_02", output);
		Assert.DoesNotContain("[sound] GBW_SC_03", output);

		output = PlayerRun.Run(script + "click Star1\nwait 2\nclick Star2\nwait 6\nclick PlayAgainButton\nwait 8\nshow");
		Assert.Contains("label=\"2\"", output.Substring(output.LastIndexOf("StarCounter")));
		Assert.Contains("[sound] GBW_IG_04", output);
		Assert.Equal(3, Packets(output).Count);
	}

	[Fact]
	public void SixRightAnswersRaiseTheCurriculumToSpanishAndItIsSaved()
	{
		string stars = "click Star1\nwait 2\nclick Star2\nwait 2\nclick Star3\nwait 6\nclick PlayAgainButton\nwait 8\nshow\n";
		string script = NewProfile + Enter + "show\n";
		string output = PlayerRun.Run(script);
		for (int garden = 0; garden < 6; garden++)
		{
			// After the third garden the stars are tapped and Play again is clicked before the
			// next three gardens.
			script += Garden(output, 0) + (garden == 2 ? stars : "");
			output = PlayerRun.Run(script);
		}
		string data = PlayerRun.NewDataDir();
		// Replayed into a fresh data directory so that the raised curriculum is saved there.
		PlayerRun.Run(script, data);
		string again = PlayerRun.Run("wait 3\n" + Enter + "show", data);
		// After the rise the ask sound moves to 14 + the number: asked 3 gives GBW_IG_17.
		Assert.Contains("[sound] GBW_IG_" + (14 + Asked(again)), again);
	}
}
