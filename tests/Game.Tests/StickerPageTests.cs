// Issue 9 from the player: a world's sticker page (StickerScene): the tray, placing and editing stickers, erasing, keeping them
// per profile and world, the item of the day, the camera's high-five, the idle pinata and swiper, the Sticker tutorial's hints.
using System;
using System.IO;
using Xunit;
using static PlayerRun;

/// <summary>
/// Each test works on a copy of a data folder built once, so tests start from the same saved
/// profile and none of them changes what another one sees.
/// </summary>
public class StickerPageTests
{
	/// <summary>
	/// Selects the profile in slot 1 and loads the Sticker scene directly, without going through
	/// the map.
	/// </summary>
	const string ToPage = ToProfile + "load Sticker\nwait 3\n";
	/// <summary>
	/// Four taps on the pinata, one second apart, then six seconds for the star to arrive;
	/// After150IdleSeconds… shows that three of the taps play the break sound.
	/// </summary>
	const string Pinata = "click Events/Pinata\nwait 1\nclick Events/Pinata\nwait 1\nclick Events/Pinata\nwait 1\nclick Events/Pinata\nwait 6\n";
	/// <summary>
	/// Opens the tray and drags its first sticker onto the page at screen point 220 600.
	/// </summary>
	const string Place = "click StickerBar/BarButton\nwait 1\ndrag Grid/01butterfly 220 600\nwait 1\n";
	/// <summary>
	/// This is the path of the first sticker placed on the page, which tests use to tap, drag and
	/// pinch it.
	/// </summary>
	const string Sticker = "Container/StickerAnimation(Clone)";

	// a profile "Sam" that earned a star from the pinata and bought the butterfly with it: the tray holds one sticker
	static readonly Lazy<string> Owner = new Lazy<string>(() =>
	{
		string data = PlayerRun.NewDataDir();
		// The 153-second wait is long enough for the idle pinata to come; a later test shows it
		// has not appeared by 140 seconds.
		PlayerRun.Run(NewProfile + "load Sticker\nwait 153\n" + Pinata + "click UI/StickerButton\nwait 2\nclick Junior/butterfly\nwait 1\n"
			+ "click UnlockPopup/Window/YesButton\nwait 2\nclick StickerPopup/Window/CloseButton\nwait 2", data);
		return data;
	});

	// then a second pinata star bought the frog: the Junior tier is complete, the high-five and the photo popup give a photo star
	static readonly Lazy<string> StarOwner = new Lazy<string>(() =>
	{
		// Starts from a copy, so the Owner folder keeps its one-sticker tray for the tests that
		// use OwnerCopy.
		string data = Copy(Owner.Value);
		// The pinata needs a second idle wait in this run, followed by the frog purchase, the
		// high-five and the photo.
		PlayerRun.Run(ToPage + "wait 150\n" + Pinata + "click UI/StickerButton\nwait 2\nclick Junior/frog\nwait 1\n"
			+ "click UnlockPopup/Window/YesButton\nwait 4\nclick UI Root/HiFive\nwait 14\nclick AddPhoto/CameraButton\nwait 3\n"
			+ "click ShowPhoto/DoneButton\nwait 4", data);
		return data;
	});

	/// <summary>
	/// Only files directly in the folder are copied, using their own names; subfolders are not.
	/// </summary>
	static string Copy(string data)
	{
		string copy = PlayerRun.NewDataDir();
		foreach (string f in Directory.GetFiles(data)) File.Copy(f, Path.Combine(copy, Path.GetFileName(f)));
		return copy;
	}

	static string OwnerCopy()
	{
		return Copy(Owner.Value);
	}

	[Fact]
	public void ThePageOpensWithItsWorldTrayStarsMusicAndTutorial_TheTrayButtonSlidesTheTray()
	{
		// Uses a copy, so the folder shared by every StarOwner user stays as it was built.
		string output = PlayerRun.Run(ToPage + "show", Copy(StarOwner.Value));
		string page = After(output, "[scene] Sticker loaded");
		Assert.Contains("[sound] rain_forest_sp_loop", page);
		Assert.Contains("Texture  texture=BG_rain_forest", page);
		Assert.Contains("StarCount  sprite=starCount_HD\n          Label  label=\"0\"", page);
		// The tray lists the two bought stickers, then the star tier's entry, in that order.
		Assert.Contains("Grid\n                01butterfly  sprite=butterfly\n                02frog  sprite=frog\n                001starJunior  texture=", page);
		Assert.Contains("[sound] GBW_ST_41", page);

		// (an empty tray: no tutorial hint moves the tray meanwhile) the tray button slides the tray up, then down
		string slides = PlayerRun.Run(NewProfile + "load Sticker\nwait 3\nclick StickerBar/BarButton\nwait 1\nclick StickerBar/BarButton\nwait 1");
		// The pattern needs the UP slide before the DOWN slide.
		Assert.Matches("TraySlide-UP_SFX_01\n(.|\n)*TraySlide-DOWN_SFX_01", After(slides, "[scene] Sticker loaded"));
	}

	[Fact]
	public void AStickerDraggedFromTheTrayIsPlaced_TappedItPlays_PannedItMoves_DroppedOnTheTrayItIsDeleted()
	{
		string output = PlayerRun.Run(ToPage + Place + "show\nclick " + Sticker + "\nwait 2\ndrag " + Sticker + " 900 500\nwait 1\n"
			+ "drag " + Sticker + " StickerBar/Frame\nwait 1\nshow", OwnerCopy());
		// Each After searches only the text after the previous marker, so the markers must come in
		// this order.
		string placed = After(output, "[sound] SP_tray_slide");
		Assert.Contains("Container\n      StickerAnimation(Clone)", placed);
		string tapped = After(placed, "[show] popups");
		Assert.Contains("[sound] butterfly_SFX_01", tapped);
		string deleted = After(tapped, "[sound] ClearScreenCrumple_SFX_01");
		Assert.Contains("[saved] profile0", deleted);
		Assert.DoesNotContain("StickerAnimation(Clone)", LastShow(output));
	}

	[Fact]
	public void APinchedStickerIsScaled_WithinHalfToOneAndAHalf_AndSavedWhenTheFingersLift()
	{
		string data = OwnerCopy();
		// The placed sticker starts at scale 0.75 (see the kept-sticker test): pinching by 1.2
		// gives 0.9, and pinching by 3 would give 2.25, which is capped at 1.5.
		string output = PlayerRun.Run(ToPage + Place + "pinch " + Sticker + " 1.2\nwait 1\npinch " + Sticker + " 3\nwait 1", data);
		Assert.Contains("StickerAnimation(Clone): scale 0.9\n", output);
		Assert.Contains("StickerAnimation(Clone): scale 1.5\n", output);
		// The scale is read back from the saved profile and compared to three decimal places.
		Assert.Equal(1.5f, Saved(data).GetStickersData(LEVEL.RainForest)["0"].localScale.Get.x, 3);
	}

	[Fact]
	public void AtThePagesMaximumOnlyTheVoiceLinePlays()
	{
		string script = ToPage + "click StickerBar/BarButton\nwait 1\n";
		// Twenty-six drags are sent; the page takes 25 of them, and the extra one only plays
		// GBW_ST_16.
		for (int i = 0; i < 26; i++) script += "drag Grid/01butterfly 220 600\n";
		string output = PlayerRun.Run(script + "wait 1\nshow", OwnerCopy());
		Assert.Equal(25, Count(After(output, "[scene] Sticker loaded"), "[sound] SP_tray_slide"));
		Assert.Equal(25, Count(LastShow(output), "StickerAnimation(Clone)"));
		Assert.Contains("[sound] GBW_ST_16", After(output, "[scene] Sticker loaded"));
	}

	[Fact]
	public void TheTrashCanAsks_NoKeepsThePage_YesClearsIt()
	{
		string output = PlayerRun.Run(ToPage + Place + "click StickerBar/TrashCan\nwait 2\nclick ErasePopup/Window/NoButton\nwait 2\nshow\n"
			+ "click StickerBar/TrashCan\nwait 2\nclick ErasePopup/Window/YesButton\nwait 2\nshow", OwnerCopy());
		string asked = After(output, "[sound] GBW_ST_12");
		Assert.Contains("[popup] ErasePopup shown", asked);
		string no = After(asked, "[sound] GBW_ST_14");
		// Only the text before the next "[show] popups" is searched, so it is the sticker still on
		// the page after No.
		Assert.Contains("StickerAnimation(Clone)", no.Substring(0, no.IndexOf("[show] popups")));
		string yes = After(no, "[sound] GBW_ST_13");
		Assert.Contains("[sound] ClearScreenCrumple_SFX_01", yes);
		Assert.DoesNotContain("StickerAnimation(Clone)", LastShow(output));
	}

	[Fact]
	public void APlacedStickerIsKeptPerProfileAndWorld_AlsoAfterARestart()
	{
		string data = OwnerCopy();
		PlayerRun.Run(ToPage + Place + "drag " + Sticker + " 900 500\nwait 1", data);
		StickerAniData kept = Saved(data).GetStickersData(LEVEL.RainForest)["0"];
		Assert.Equal("butterfly", kept.name);
		// The saved position is expected at 0.65 by 0.25 (260 and 100 times 0.0025), and the scale
		// is 0.75.
		Assert.Equal(260f * 0.0025f, kept.position.Get.x, 3);
		Assert.Equal(100f * 0.0025f, kept.position.Get.y, 3);
		Assert.Equal(0.75f, kept.localScale.Get.x, 3);

		// restarted: the RainForest page has it back where it was left; Benny's Barn page (through the map) has nothing
		string output = PlayerRun.Run(ToPage + "show\nclick UI/MapButton\nwait 5\ndrag Grid/RainForest 40 400\nwait 2\nclick Grid/Barn\nwait 6\nshow", data);
		string back = After(output, "[scene] Sticker loaded");
		Assert.Contains("Container\n      butterfly", back.Substring(0, back.IndexOf("[show] popups")));
		string barn = After(back, "[sound] benny_barn_sp_loop");
		Assert.DoesNotContain("Container\n      ", LastShow(barn));
		// Visiting the Barn page leaves the RainForest record untouched.
		Assert.Equal(260f * 0.0025f, Saved(data).GetStickersData(LEVEL.RainForest)["0"].position.Get.x, 3);
	}

	[Fact]
	public void TheItemOfTheDayOnThePageIsTappedHighFivedAndUnlockedForFree()
	{
		// seed 1: the day's butterfly sits on the RainForest page (one chance in five)
		string output = PlayerRun.Run(NewProfile + "click UI Root/PlayerSelect/StartButton\nwait 30\nclick Grid/RainForest\nwait 6\nshow\n"
			+ "click Container/butterfly\nwait 2\nclick UI Root/HiFive\nwait 6\nshow");
		string page = After(output, "[scene] Sticker loaded");
		Assert.Contains("Container\n      butterfly", page);
		string found = After(page, "[sound] SP_found_explorer_sticker");
		Assert.Contains("[sound] GBW_HF_01", found);
		string unlocked = After(found, "[sound] High Five_SFX_01");
		Assert.Contains("challenge_completed", unlocked);
		Assert.Contains("[popup] StickerPopup shown", unlocked);
		Assert.Contains("sticker_unlocked", unlocked);
		Assert.Contains("[sound] butterfly_03", unlocked);
		// The sticker was unlocked for free, so the star count stays at 0.
		Assert.Contains("StarCount  sprite=starCount_HD\n          Label  label=\"0\"", LastShow(output));
	}

	[Fact]
	public void TheItemOfTheDayIsNotOnEveryEntry()
	{
		// seed 2: the roll misses the RainForest
		string output = PlayerRun.Run(NewProfile + "click UI Root/PlayerSelect/StartButton\nwait 30\nclick Grid/RainForest\nwait 6\nshow", null, 2);
		// The day's roll is saved even when it misses this page.
		Assert.Contains("[saved] dailyData", output);
		Assert.DoesNotContain("Container\n      butterfly", After(output, "[scene] Sticker loaded"));
	}

	[Fact]
	public void TheCameraButtonHighFivesAndSavesAScreenshotToThePicturesFolder()
	{
		string data = OwnerCopy();
		string output = PlayerRun.Run(ToPage + "click UI/CameraButton\nwait 2\nclick UI Root/HiFive\nwait 4", data);
		string shot = After(output, "[sound] SP_camera_button");
		Assert.Contains("[sound] GBW_HF_02", shot);
		Assert.Contains("[sound] High Five_SFX_01", shot);
		Assert.Contains("did save to gallery: True", shot);
		// The screenshot is written under Pictures inside the run's data folder.
		Assert.True(File.Exists(Path.Combine(data, "Pictures", "PritevioGBW_SS.png")));
	}

	[Fact]
	public void After150IdleSecondsThePinataComes_FourTapsGiveAStarThatIsSaved()
	{
		string data = PlayerRun.NewDataDir();
		string output = PlayerRun.Run(NewProfile + "load Sticker\nwait 140\nshow\nwait 13\n" + Pinata + "show", data);
		// Only the output before the show at 140 seconds is searched, so the pinata must not have
		// come by then.
		Assert.DoesNotContain("pinata_impression", output.Substring(0, output.IndexOf("[show]")));
		string pinata = After(output, "pinata_impression");
		Assert.Equal(3, Count(pinata, "[sound] Pinata_Break_SFX_01a"));
		Assert.Contains("[sound] GBW_PE_02", pinata);
		Assert.Contains("StarCount  sprite=starCount_HD\n          Label  label=\"1\"", LastShow(output));
		// The star is read back from the saved profile, not only from the label on screen.
		Assert.Equal(1, Saved(data).stars);
	}

	[Fact]
	public void ATouchInTheTrayPutsTheIdleEventOff()
	{
		// The tap at 100 seconds restarts the idle wait, so nothing comes by 200 seconds (100
		// after the touch), but the event does come within the next 55 seconds, about 155 after
		// the touch.
		string output = PlayerRun.Run(ToPage + "wait 100\nclick Grid/01butterfly\nwait 100\nshow\nwait 55", OwnerCopy());
		string page = After(output, "[scene] Sticker loaded");
		Assert.DoesNotContain("_impression", page.Substring(0, page.IndexOf("[show]")));
		Assert.Contains("_impression", After(page, "[show] popups"));
	}

	[Fact]
	public void TheSwiperMomentCaughtGivesAStar()
	{
		string data = PlayerRun.NewDataDir();
		// Seed 2 with a 154-second wait brings Swiper instead of the pinata, and the tap catches
		// him.
		string output = PlayerRun.Run(NewProfile + "load Sticker\nwait 154\nclick Swiper/SwiperView\nwait 8\nshow", data, 2);
		string swiper = After(output, "swiper_impression");
		Assert.Contains("[sound] SWIPER413GRAB_OHMAN", swiper);
		Assert.Contains("StarCount  sprite=starCount_HD\n          Label  label=\"1\"", LastShow(output));
		Assert.Equal(1, Saved(data).stars);
	}

	[Fact]
	public void TheTutorialHintsFollowTheirFlagsAndStopOnATouch()
	{
		// a tray sticker and a placed one: the drag hint, then resize and trash can hints, in turn while nobody touches
		string hints = PlayerRun.Run(ToPage + Place + "wait 70", OwnerCopy());
		string page = After(hints, "[scene] Sticker loaded");
		Assert.Contains("[sound] GBW_ST_41", page);
		// The search starts after the placement and stops at the first GBW_ST_10, and the hints
		// must appear in turn within that stretch.
		string idle = After(After(page, "[sound] SP_tray_slide"), "[sound] GBW_ST_10");
		Assert.Matches("GBW_ST_41(.|\n)*GBW_ST_07(.|\n)*GBW_ST_08(.|\n)*GBW_ST_10", idle);

		// an empty tray and page: no hint
		string none = PlayerRun.Run(NewProfile + "load Sticker\nwait 15");
		// A fresh profile has nothing in its tray and nothing on its page, so no sticker tutorial
		// line plays in 15 seconds.
		Assert.DoesNotContain("GBW_ST_", After(none, "[scene] Sticker loaded"));

		// a touch during the drag hint stops it: its second line never comes
		string stopped = PlayerRun.Run(ToPage + "click Background/Texture\nwait 6", OwnerCopy());
		string hint = After(stopped, "[sound] GBW_ST_41");
		Assert.DoesNotContain("GBW_ST_42", hint);
	}
}
