// Issue 7 from the player: the Map's ring of worlds, and the Nutty Forest behind a grown-up check and a purchase that never pays here.
using System;
using System.Text.RegularExpressions;
using Xunit;
using static PlayerRun;

public class MapTests
{
	// after the daily reward of a new profile
	public const string ToMap = DailyTests.ToIntro + "wait 36\n";
	const string Worlds = "UI Root/Map/Content/Levels/Grid/";
	/// <summary>
	/// Dragging RainForest to 1240 400 turns the ring so that Nutty can be tapped. Buy then opens
	/// the grown-up check, and show captures its challenge.
	/// </summary>
	const string ToNuttyPurchase = ToMap + "drag " + Worlds + "RainForest 1240 400\nwait 2\nclick " + Worlds + "Nutty\nwait 1\n"
		+ "click IAPPopup/Window/BuyButton\nwait 1\nshow\n";
	/// <summary>
	/// The index of each word is its digit and the name of its button, so "Four" gives
	/// ChildLockPopup/Window/4.
	/// </summary>
	static readonly string[] Words = { "Zero", "One", "Two", "Three", "Four", "Five", "Six", "Seven", "Eight", "Nine" };

	[Fact]
	public void TheMapShowsStarsAndItsTutorial_TheRingTurnsAndTheCentredWorldOpensItsPage()
	{
		string output = PlayerRun.Run(ToMap + "show\ndrag " + Worlds + "RainForest 1240 400\nwait 2\n"
			+ "drag " + Worlds + "Nutty 40 400\nwait 2\nclick " + Worlds + "RainForest\nwait 6\nshow");
		string map = After(output, "[scene] Map loaded");
		Assert.Contains("[sound] GBW_MN_04", map);
		Assert.Contains("[sound] GBW_MN_01", map);
		// The spaces before Label are part of the expected show text, so a change in nesting depth
		// breaks this check.
		Assert.Contains("StarCount  sprite=starCount_HD\n          Label  label=\"0\"", map);
		string turned = After(map, "[sound] GBW_MN_05");
		Assert.Contains("[sound] GBW_MN_04", turned);
		string page = After(turned, "[scene] Sticker loaded");
		Assert.Contains("texture=BG_rain_forest", page);
	}

	[Fact]
	public void NuttyForestAsksAGrownUp_WrongDigitsGiveANewChallenge()
	{
		string output = PlayerRun.Run(ToNuttyPurchase + "click ChildLockPopup/Window/0\nclick ChildLockPopup/Window/0\nclick ChildLockPopup/Window/0\nshow");
		Assert.Contains("[popup] IAPPopup shown", output);
		Assert.Contains("[popup] ChildLockPopup shown", output);
		// The first Numbers label in the output is the challenge from the first show. The run is
		// expected to give "One, Four, Seven" every time.
		string first = Regex.Match(output, "Numbers  label=\"([^\"]*)\"").Groups[1].Value;
		string after = output.Substring(output.LastIndexOf("[show]\n"));
		Assert.Equal("One, Four, Seven", first);
		Assert.Contains("Input  label=\"Incorrect\"", after);
		// After three wrong zeros the last show must read Incorrect and hold a different
		// challenge.
		Assert.DoesNotContain("Numbers  label=\"" + first + "\"", after);
		Assert.DoesNotContain("[store]", output);
	}

	[Fact]
	public void TheRightDigitsReachTheStore_WhichAnswersUnpaidSoNuttyForestStaysLocked()
	{
		string asked = PlayerRun.Run(ToNuttyPurchase);
		// The challenge is read from one run and answered in a second run of the same script. This
		// only works if both runs give the same digits, e.g. "One, Four, Seven" gives clicks 1, 4,
		// 7.
		string[] digits = Regex.Match(asked, "Numbers  label=\"([^\"]*)\"").Groups[1].Value.Split(", ");
		string script = ToNuttyPurchase;
		foreach (string d in digits) script += "click ChildLockPopup/Window/" + Array.IndexOf(Words, d) + "\n";
		// Tapping Nutty again after the unpaid purchase must bring the purchase popup back instead
		// of loading the sticker page.
		script += "wait 2\nclick " + Worlds + "Nutty\nwait 2";

		string output = PlayerRun.Run(script);
		string bought = After(output, "[store] purchase nutty_forest: unpaid");
		Assert.Contains("[popup] ChildLockPopup hidden", bought);
		Assert.Contains("[popup] IAPPopup hidden", bought);
		Assert.Contains("[popup] IAPPopup shown", bought);
		Assert.DoesNotContain("[scene] Sticker loaded", output);
	}
}
