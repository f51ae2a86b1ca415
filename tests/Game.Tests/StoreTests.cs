// Issue 8 from the player: the sticker store (stars for stickers, per profile), a tier's completion and its photo star.
using System.Text.RegularExpressions;
using Xunit;
using static PlayerRun;

/// <summary>
/// Each test feeds PlayerRun.Run a script of player commands (click, wait, show, pinch, drag, type)
/// and asserts on the log text it returns, cut into sections at marker lines, so the order of log
/// lines matters.
/// </summary>
public class StoreTests
{
	/// <summary>
	/// Path prefix of the store's tier grid; a tier and a sticker name are appended, as in Store +
	/// "Junior/frog".
	/// </summary>
	const string Store = "StickerPopup/Window/Tiers/Grid/";
	// RainForest's sticker page of a new profile; the daily sticker (butterfly) sits on it with this seed
	const string ToPage = MapTests.ToMap + "click UI Root/Map/Content/Levels/Grid/RainForest\nwait 4\n";
	// the daily sticker, tapped: high-five, then the store unlocks it for free
	const string FindDaily = "click SpineLevelManager/Container/butterfly\nwait 3\nclick StickerScreen/UI/StarCount\nwait 6\n"
		+ "click StickerPopup/Window/CloseButton\nwait 2\n";
	// 150 s without a touch bring the swiper; catching it gives a star
	static readonly string EarnStar = "wait 146\n" + string.Concat(System.Linq.Enumerable.Repeat("click Events/Swiper/SwiperView\nwait 0.5\n", 16)) + "wait 8\n";
	/// <summary>
	/// The first tap on the frog answers No, so a test can check that nothing is spent; the second
	/// tap answers Yes and buys it.
	/// </summary>
	const string BuyFrog = "click StickerScreen/UI/StickerButton\nwait 3\nclick " + Store + "Junior/frog\nwait 2\nclick UnlockPopup/Window/NoButton\nwait 2\n"
		+ "click " + Store + "Junior/frog\nwait 2\nclick UnlockPopup/Window/YesButton\nwait 6\n";
	// the high-five ends on a touch; then the photo star popup: camera, done
	const string PhotoStar = "click StickerPopup/Window/StarCount\nwait 12\nclick PhotoViewPopup/Window/AddPhoto/CameraButton\nwait 6\n"
		+ "click PhotoViewPopup/Window/ShowPhoto/DoneButton\nwait 4\nclick StickerPopup/Window/CloseButton\nwait 3\nshow\n";
	/// <summary>
	/// Junior is completed by the free daily butterfly plus the frog bought with the earned star,
	/// and only then does the photo star step run.
	/// </summary>
	static readonly string CompleteJunior = ToPage + FindDaily + EarnStar + BuyFrog + PhotoStar;

	[Fact]
	public void TheStoreShowsThreeTiersWithPrices_AndTooFewStarsOrAFarTierOnlyGiveAVoiceLine()
	{
		// The store is opened from the map with no stars, then the Junior butterfly and the Great
		// cow are tapped; the 20 s wait leaves time for the voice lines.
		string output = PlayerRun.Run(MapTests.ToMap + "click UI Root/Map/Content/StickerButton\nwait 3\nshow\n"
			+ "click " + Store + "Junior/butterfly\nwait 2\nclick " + Store + "Great/cow\nwait 20");
		string store = After(output, "[popup] StickerPopup shown");
		Assert.DoesNotContain("GBW_MN_", store);
		Assert.Matches("butterfly  sprite=butterfly\\n *Star  sprite=priceStar\\n *Price  label=\"1\"", store);
		// The alternation accepts either dump layout: the Great heading right after cow, or cow
		// followed by pig.
		Assert.Matches("cow  sprite=cow\\n *Great|cow  sprite=cow\\n *pig", store);
		Assert.Contains("Super", store);
		// The tap checks search only the log after the show dump.
		string taps = After(store, "[show] popups");
		Assert.Contains("[sound] GBW_BP_09", taps);
		Assert.Contains("[sound] GBW_BP_19", taps);
		// Neither tap reaches the unlock prompt or writes the profile.
		Assert.DoesNotContain("[popup] UnlockPopup shown", taps);
		Assert.DoesNotContain("[saved]", taps);
	}

	[Fact]
	public void BuyingAsksFirst_NoKeepsAll_YesSpendsTheStarAndPutsTheStickerInTheTray()
	{
		// Without the daily sticker, the caught swiper's star is the only star, so buying the frog
		// spends it.
		string output = PlayerRun.Run(ToPage + EarnStar + BuyFrog + "click StickerPopup/Window/CloseButton\nwait 3\nshow");
		// Cutting after the swiper catch keeps earlier log lines out of the checks.
		string bought = After(output, "swiper_click");
		Assert.Contains("[saved] profile0", bought);
		Assert.DoesNotContain("[saved]", Between(bought, "[popup] UnlockPopup shown", "[popup] UnlockPopup hidden"));
		// The inner After skips the first prompt, the one answered No; the outer one finds the
		// second prompt, answered Yes.
		string yes = After(After(bought, "[popup] UnlockPopup hidden"), "[popup] UnlockPopup shown");
		Assert.Contains("[saved] profile0", yes);
		string page = After(yes, "[show]");
		// The star count reads 0 once the one star is spent.
		Assert.Contains("Label  label=\"0\"", page);
		Assert.Matches("\\d\\dfrog  sprite=frog", page);
	}

	[Fact]
	public void TheLastStickerOfATierRaisesItHighFivesAndItsPhotoStarGoesIntoTheTray()
	{
		string output = PlayerRun.Run(CompleteJunior);
		// The later checks start at the GBW_SI_07 sound, so junior_explorer and GBW_HF_01 must
		// come after it.
		string complete = After(output, "[sound] GBW_SI_07");
		Assert.Contains("junior_explorer", complete);
		Assert.Contains("[sound] GBW_HF_01", complete);
		string photo = After(complete, "[popup] PhotoViewPopup shown");
		Assert.Contains("LaunchCamera()", photo);
		// No GBW_ST_ sound may play before the photo popup hides.
		Assert.DoesNotContain("GBW_ST_", Between(photo, "", "[popup] PhotoViewPopup hidden"));
		Assert.Contains("[saved] profile0", After(photo, "[sound] GBW_PG_07"));
		Assert.Contains("001starJunior", After(photo, "[show]"));
	}

	[Fact]
	public void TheGalleryGivesThePhoto_ItZoomsAndMovesUnderTheStarMask_AndDoneSavesTheStar()
	{
		// The photo comes from the gallery, is pinched by 2 and dragged by 800, 500 on the mask,
		// dumped, then confirmed with Done.
		string output = PlayerRun.Run(ToPage + FindDaily + EarnStar + BuyFrog + "click StickerPopup/Window/StarCount\nwait 12\n"
			+ "click PhotoViewPopup/Window/AddPhoto/GalleryButton\nwait 6\npinch PhotoViewPopup/StarMask/Masking 2\nwait 1\ndrag PhotoViewPopup/StarMask/Masking 800 500\nwait 1\nshow\n"
			+ "click PhotoViewPopup/Window/ShowPhoto/DoneButton\nwait 4\nclick StickerPopup/Window/CloseButton\nwait 3\nshow\n");
		string photo = After(output, "[popup] PhotoViewPopup shown");
		Assert.Contains("[sound] GBW_PG_09", photo);
		Assert.Matches("LaunchPhotoGallery\\(\\)\\nOnEventImageLoaded = .*Gallery.image_1\\.png\\n\\[sound\\] GBW_PG_07", photo);
		Assert.DoesNotContain("LaunchCamera()", photo);
		Assert.DoesNotContain("[player] not found", photo);
		Assert.Contains("Masking: scale 480\n", photo);
		string moved = After(photo, "[show]");
		// After the drag, Masking still sits under StarMask in the dump.
		Assert.Matches("StarMask\\n *StarSize.*\\n *Masking\\n", moved);
		Assert.Contains("[show] popups: StickerPopup, PhotoViewPopup", moved);
		Assert.Contains("[saved] profile0", moved);
		Assert.Contains("001starJunior", After(moved, "[popup] PhotoViewPopup hidden"));
	}

	[Fact]
	public void UnlocksAndThePhotoStayAfterARestart_TheDailyIsNotGivenTwice_AndAnotherProfileDoesNotSeeThem()
	{
		// One data directory is shared by the following runs, so later runs see what the first one
		// saved.
		string data = PlayerRun.NewDataDir();
		PlayerRun.Run(CompleteJunior, data);

		const string ToStore = "wait 36\nclick UI Root/Map/Content/StickerButton\nwait 3\nshow\n";
		// This run reopens the saved profile in the same data directory.
		string same = PlayerRun.Run(ToProfile + "click UI Root/PlayerSelect/StartButton\n" + ToStore + "click " + Store + "Junior/butterfly\nwait 2", data, 3);
		Assert.Contains("[sound] Pritevio_ExtraLines_8", same);
		string store = After(same, "[popup] StickerPopup shown");
		Assert.Contains("[sound] butterfly_04", After(store, "[show] popups"));
		// Both Junior stickers show without Price or Holder, so both stay owned after the restart.
		string junior = Between(store, "Junior\n", "Great\n");
		Assert.Matches("butterfly  sprite=butterfly\\n *frog  sprite=frog\\n", junior);
		Assert.DoesNotContain("Price", junior);
		Assert.DoesNotContain("Holder", junior);
		// Great still shows its price of 2 for this profile.
		Assert.Contains("Price  label=\"2\"", Between(store, "Great\n", "Super\n"));

		// A second profile is made on another slot in the same data directory.
		string other = PlayerRun.Run("wait 3\nclick UI Root/Title/PlayButton\nwait 2\nclick UI Root/PlayerSelect/Profile2\nwait 1\ntype BEN\n"
			+ "click ProfilePopup/Window/DoneButton\nwait 1\nclick UI Root/PlayerSelect/StartButton\n" + ToStore, data, 3);
		string otherStore = After(other, "[popup] StickerPopup shown");
		// The new profile sees the Junior price of 1 again, and Great shows no Price for it.
		Assert.Contains("Price  label=\"1\"", Between(otherStore, "Junior\n", "Great\n"));
		Assert.DoesNotContain("Price", Between(otherStore, "Great\n", "Super\n"));
	}
}
