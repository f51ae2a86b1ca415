using System;
using System.Collections.Generic;

// One sticker of the store, read from Resources/XML/Stickers.
// Its unlock state, index and star badge are kept per profile in the current UserData.
public class StickerData {
	public string name;
	public string vo;
	public string sfx;
	public int level;
	public int slot;
	public int price;

	public StickerData(Dictionary<string, object> data) {
		name = (string)data["name"];
		vo = (string)data["vo"];
		sfx = (string)data["sfx"];
		level = Convert.ToInt32(data["level"]);
		slot = Convert.ToInt32(data["slot"]);
		price = Convert.ToInt32(data["price"]);
	}

	public bool isUnlocked {
		get {
			bool unlocked;
			UserData user = Constants.CurrentUserData();
			return user != null && user.stickersUnlocked.TryGetValue(name, out unlocked) && unlocked;
		}
		set { Constants.CurrentUserData().stickersUnlocked[name] = value; }
	}

	public int index {
		get {
			int value;
			UserData user = Constants.CurrentUserData();
			return user != null && user.stickersIndex.TryGetValue(name, out value) ? value : 0;
		}
		// set when the sticker is unlocked (bought or found): the profile keeps it at once
		set {
			Constants.CurrentUserData().stickersIndex[name] = value;
			SaveLoadData.SaveData();
		}
	}

	// the price badge shows once the profile has reached the sticker's tier
	public bool showStar {
		get {
			bool shown;
			UserData user = Constants.CurrentUserData();
			if(user == null) return false;
			return level <= user.level || (user.stickersLevel.TryGetValue(name, out shown) && shown);
		}
		set { Constants.CurrentUserData().stickersLevel[name] = value; }
	}
}
