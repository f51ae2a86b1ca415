/*
 * Static fields shared across all scenes for the app's lifetime, plus helpers built on them. The
 * current profile is usersData at currentProfileIndex. The three photo-star textures are decoded
 * from that profile's strings only when first needed, and DestroyStarsTexture frees all three
 * together. A list of Spine skeleton assets is filled by AddSkeletonAsset and searched by name.
 */
using UnityEngine;
using System.Collections.Generic;

// The game's shared state: profiles, the daily pick, the sticker data and the flags scenes hand each other.
public static class Constants {
	//profiles
	public static UserData[] usersData;
	public static int usersCount = 0;
	public static int currentProfileIndex = 0;

	//daily item
	public static DailyData dailyData;

	//stickers
	public static Dictionary<string, StickerData> stickersData;
	public static int STICKER_DATA_INDEX = 0;
	public static STICKER_LEVEL currentStickerLevel = STICKER_LEVEL.JUNIOR;
	public static bool isStickerReady = false;
	public static bool isDailyItemReady = false;
	public static int stickerLoadedCount = 0;
	public static string soundUnlocked = string.Empty;

	//scene state
	public static LEVEL CURRENT_LEVEL = LEVEL.RainForest;
	public static LEVEL DAILY_LEVEL = LEVEL.RainForest;
	public static int FORCE_POPUP = -1;
	public static int STAR_COUNT = 3;
	public static bool HIDE_KEYBOARD = false;
	public static GameObject exitPopup;
	public static GameObject exitPopupPortrait;

	//sticker tutorials
	public static bool shouldPlayTapStickerTut = false;
	public static bool shouldPlayStickerResizeTut = false;
	public static bool shouldPlayRemoveStickerTut = false;
	public static bool shouldPlayStickerTrayTut = false;
	public static bool shouldPlayStickerSwipeTut = false;

	//photo stars
	public static Texture2D juniorStar;
	public static Texture2D greatStar;
	public static Texture2D superStar;

	//SystemLanguage name -> language folder
	public static Dictionary<string, string> LOCALE_FOLDERS = new Dictionary<string, string>() {
		{ "English", "English" },
		{ "German", "German" },
		{ "French", "French" },
		{ "Spanish", "Spanish" }
	};

	private static List<SkeletonDataAsset> _skeletonAssets = new List<SkeletonDataAsset>();

	public static string ProfileKey(int index) {
		// For example, index 2 gives "profile2".
		return "profile" + index;
	}

	public static UserData CurrentUserData() {
		// Returns null when no profiles are loaded or the index is out of range, so callers such
		// as CheckTextureData must check for null.
		if (usersData == null || currentProfileIndex < 0 || currentProfileIndex >= usersData.Length) {
			return null;
		}
		return usersData[currentProfileIndex];
	}

	/// <summary>
	/// A texture is decoded only while its cached field is null and the profile's string is
	/// non-empty, so repeated calls reuse the first result. Any other level value does nothing.
	/// </summary>
	public static void CheckTextureData(STICKER_LEVEL level) {
		UserData user = CurrentUserData();
		if (user == null) return;

		switch (level) {
			case STICKER_LEVEL.JUNIOR:
				if (juniorStar == null && !string.IsNullOrEmpty(user.starJunior))
					juniorStar = Utilities.DecodeTexture(2, 2, user.starJunior);
				break;
			case STICKER_LEVEL.GREAT:
				if (greatStar == null && !string.IsNullOrEmpty(user.starGreat))
					greatStar = Utilities.DecodeTexture(2, 2, user.starGreat);
				break;
			case STICKER_LEVEL.SUPER:
				if (superStar == null && !string.IsNullOrEmpty(user.starSuper))
					superStar = Utilities.DecodeTexture(2, 2, user.starSuper);
				break;
		}
	}

	public static void DestroyStarsTexture() {
		// Each texture is destroyed and its field then set to null, so the next CheckTextureData
		// call decodes again from whichever profile is current at that point.
		if (juniorStar != null) Object.Destroy(juniorStar);
		if (greatStar != null) Object.Destroy(greatStar);
		if (superStar != null) Object.Destroy(superStar);
		juniorStar = null;
		greatStar = null;
		superStar = null;
	}

	public static SkeletonDataAsset GetSkeletonAssetByName(string name) {
		for (int i = 0; i < _skeletonAssets.Count; i++) {
			// This is a linear search that returns the first match. Null entries are skipped,
			// which includes destroyed assets.
			if (_skeletonAssets[i] != null && _skeletonAssets[i].name == name) return _skeletonAssets[i];
		}
		return null;
	}

	public static void AddSkeletonAsset(SkeletonDataAsset asset) {
		// Null and the same asset twice are both rejected. Two different assets that share a name
		// are both kept, and the lookup returns the one added earlier.
		if (asset == null || _skeletonAssets.Contains(asset)) return;
		_skeletonAssets.Add(asset);
	}

	public static void ClearSkeletonAssets() {
		_skeletonAssets.Clear();
	}
}
