// Issue 6 from the player: Start leads through the "Intro" level (movie, daily reward) to the Map.
using System.Text.RegularExpressions;
using Xunit;
using static PlayerRun;

public class DailyTests
{
	// a new profile in slot 1, then Start
	public const string ToIntro = NewProfile + "click UI Root/PlayerSelect/StartButton\n";

	[Fact]
	public void StartSavesTheFirstTimeFlagPlaysTheMovieThenTheDailyScene()
	{
		// The checks are chained through After, so each marker is looked for only in what After
		// gives for the one before: the save and the movie after the scene load, then the daily
		// voice and the Daily panel after the movie.
		string output = PlayerRun.Run(ToIntro + "wait 8\nshow");
		string intro = After(output, "[scene] Intro loaded");
		Assert.Contains("[saved] profile0", intro);
		Assert.Contains("[movie] intro_first_time.mp4", intro);
		string daily = After(intro, "[movie]");
		Assert.Contains("[sound] GBW_DC_01", daily);
		Assert.Contains("Daily", After(daily, "[show]"));
	}

	[Fact]
	public void TheDailyRewardShowsTodaysStickerThenTheMap_AndTheSameOneLaterThatDay()
	{
		string data = PlayerRun.NewDataDir();
		string output = PlayerRun.Run(ToIntro + "wait 8\nshow\nwait 30", data);
		// The first "Item  texture=" word is taken as the day's sticker. With no match it is the
		// empty string, which is not in the array, so the check fails.
		string sticker = Regex.Match(output, "Item  texture=(\\w+)").Groups[1].Value;
		Assert.Contains(sticker, new[] { "butterfly", "frog" });
		Assert.Contains("[saved] dailyData", output);
		Assert.Contains("[sound] " + sticker + "_01", output);
		Assert.Contains("[sound] " + sticker + "_02", output);
		// The map must load after GBW_DC_04, the last voice of the reward.
		Assert.Contains("[scene] Map loaded", After(output, "[sound] GBW_DC_04"));

		// later the same day, with other random numbers: the same sticker again
		string again = PlayerRun.Run(ToIntro + "wait 30", data, 7);
		Assert.Contains("[sound] " + sticker + "_01", again);
		Assert.Contains("[scene] Map loaded", again);
	}

	[Fact]
	public void ATapSkipsToTheMapOnlyOnceTheStickerIsNamed()
	{
		// Only the output after the item-pops-on sound is checked. The map must load there without
		// the closing GBW_DC_04 voice.
		string output = PlayerRun.Run(ToIntro + "wait 3\nclick UI Root/Daily\nwait 3\nclick UI Root/Daily\nwait 2");
		string named = After(output, "[sound] DCS-Item Of The Day Pops On_SFX_01");
		Assert.Contains("[scene] Map loaded", named);
		Assert.DoesNotContain("[sound] GBW_DC_04", named);
	}
}
