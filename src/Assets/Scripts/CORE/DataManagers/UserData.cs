/*
 * Holds one player's saved progress as a serializable object: star counts, level, sticker maps,
 * per-world string data and five per-world sticker animation maps. The animation maps are private
 * and are reached only through the methods below, which pick a map by LEVEL value and ignore any
 * LEVEL outside the five handled worlds. CompareFile decides which of two saved copies to prefer,
 * and ClearData puts an instance back into the state the constructor builds.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable()]
public class UserData {
	//userdata information
	public bool isFirstTime;
	public DateTime firstCreateDate;

	public string username;

	public int totalStarsAllTime;
	public int stars;
	public int level;
	public Dictionary<string, bool> stickersUnlocked;
	public Dictionary<string, bool> stickersLevel;
	public Dictionary<string, int> stickersIndex;
	public string starJunior;
	public string starGreat;
	public string starSuper;
	public bool isUnlockedAllStickers;

	//Ani data information
	private Dictionary<string, StickerAniData> _forestAniData;	
	private Dictionary<string, StickerAniData> _barnAniData;
	private Dictionary<string, StickerAniData> _gardenAniData;
	private Dictionary<string, StickerAniData> _planetAniData;
	private Dictionary<string, StickerAniData> _nuttyAniData;

	public Dictionary<string, string> purplePlanetData;
	public Dictionary<string, string> isaGardenData;
	public Dictionary<string, string> bennyBarnData;
	public Dictionary<string, string> firefliesData;
	public Dictionary<string, string> nutMachineData;

	
	public UserData() {
		// new DateTime() is DateTime.MinValue, so a copy with any real creation date compares as
		// later in CompareFile.
		firstCreateDate = new DateTime();
		isFirstTime = true;

		username = string.Empty;
		stars = 0;
		totalStarsAllTime = stars;
		level = 0;
		starJunior = string.Empty;
		starGreat = string.Empty;
		starSuper = string.Empty;
		isUnlockedAllStickers = false;

		stickersUnlocked = new Dictionary<string, bool>();
		stickersLevel = new Dictionary<string, bool>();
		stickersIndex = new Dictionary<string, int>();

		_forestAniData = new Dictionary<string, StickerAniData>();
		_barnAniData = new Dictionary<string, StickerAniData>();
		_gardenAniData = new Dictionary<string, StickerAniData>();
		_planetAniData = new Dictionary<string, StickerAniData>();
		_nuttyAniData = new Dictionary<string, StickerAniData>();

		purplePlanetData = new Dictionary<string, string>();
		isaGardenData = new Dictionary<string, string>();
		bennyBarnData = new Dictionary<string, string>();
		firefliesData = new Dictionary<string, string>();
		nutMachineData = new Dictionary<string, string>();
	}

	/// <summary>
	/// Returns true when this copy should be preferred over other, testing in order: more all-time
	/// stars, then more entries in stickersUnlocked, then a later firstCreateDate. A later test
	/// runs whenever the earlier one fails, including when this copy has fewer stars, so 10 stars
	/// with 5 unlocked stickers against 20 stars with 3 returns true. Fully equal copies return
	/// false, and other must not be null.
	/// </summary>
	public bool CompareFile(UserData other) {
		bool isMoreUpdate = false;
		
		if(this.totalStarsAllTime > other.totalStarsAllTime)
			isMoreUpdate = true;
		else if(this.stickersUnlocked.Count > other.stickersUnlocked.Count)
			isMoreUpdate = true;
		else if(DateTime.Compare(firstCreateDate, other.firstCreateDate) == 1)
			isMoreUpdate = true;
		
		return isMoreUpdate;
	}

	//call this to clear data when the user remove the file manually
	public void ClearData() {
		firstCreateDate = new DateTime();
		isFirstTime = true;

		username = string.Empty;

		stars = 0;
		totalStarsAllTime = stars;
		level = 0;
		starJunior = string.Empty;
		starGreat = string.Empty;
		starSuper = string.Empty;
		isUnlockedAllStickers = false;

		
		// A non-empty map is emptied and then replaced by a new instance, so code still holding
		// the old reference sees it empty; an already-empty map keeps its instance.
		if(stickersUnlocked.Count > 0) {
			stickersUnlocked.Clear();
			stickersUnlocked = new Dictionary<string, bool>();
		}
		if(stickersLevel.Count > 0) {
			stickersLevel.Clear();
			stickersLevel = new Dictionary<string, bool>();
		}
		if(stickersIndex.Count > 0) {
			stickersIndex.Clear();
			stickersIndex = new Dictionary<string, int>();
		}
		
		if(_forestAniData.Count > 0) {
			_forestAniData.Clear();
			_forestAniData = new Dictionary<string, StickerAniData>();
		}
		if(_barnAniData.Count > 0) {
			_barnAniData.Clear();
			_barnAniData = new Dictionary<string, StickerAniData>();
		}
		if(_gardenAniData.Count > 0) {
			_gardenAniData.Clear();
			_gardenAniData = new Dictionary<string, StickerAniData>();
		}
		if(_planetAniData.Count > 0) {
			_planetAniData.Clear();
			_planetAniData = new Dictionary<string, StickerAniData>();
		}
		if(_nuttyAniData.Count > 0) {
			_nuttyAniData.Clear();
			_nuttyAniData = new Dictionary<string, StickerAniData>();
		}
		if(purplePlanetData.Count > 0) {
			purplePlanetData.Clear();
			purplePlanetData = new Dictionary<string, string>();
		}
		if(isaGardenData.Count > 0) {
			isaGardenData.Clear();
			isaGardenData = new Dictionary<string, string>();
		}
		if(bennyBarnData.Count > 0) {
			bennyBarnData.Clear();
			bennyBarnData = new Dictionary<string, string>();
		}
		if(firefliesData.Count > 0) {
			firefliesData.Clear();
			firefliesData = new Dictionary<string, string>();
		}
		if(nutMachineData.Count > 0) {
			nutMachineData.Clear();
			nutMachineData = new Dictionary<string, string>();
		}
	}

	/// <summary>
	/// Returns the live map for the world, not a copy, so a caller's changes change this object;
	/// any LEVEL other than the five handled returns null.
	/// </summary>
	public Dictionary<string, StickerAniData> GetStickersData(LEVEL level) {
		Dictionary<string, StickerAniData> aniDatas = null;

		switch(level) {
			case LEVEL.RainForest:
				aniDatas = _forestAniData;
				break;
			case LEVEL.Barn:
				aniDatas = _barnAniData;
				break;
			case LEVEL.Garden:
				aniDatas = _gardenAniData;
				break;
			case LEVEL.PPlanet:
				aniDatas = _planetAniData;
				break;
			case LEVEL.Nutty:
				aniDatas = _nuttyAniData;
				break;
		}
		
		return aniDatas;
	}

	/// <summary>
	/// The target map is chosen by the LEVEL cast from stickerAni.level, not by a parameter. An
	/// existing key is overwritten and a new key is added. A level value outside the five cases
	/// stores nothing.
	/// </summary>
	public void UpdateStickerAni(string key, StickerAniData stickerAni) {
		LEVEL level = (LEVEL)stickerAni.level;
		switch(level) {
			case LEVEL.RainForest:
				if(_forestAniData.ContainsKey(key))
					_forestAniData[key] = stickerAni;
				else
					_forestAniData.Add(key, stickerAni);
				break;
			case LEVEL.Barn:
				if(_barnAniData.ContainsKey(key))
					_barnAniData[key] = stickerAni;
				else
					_barnAniData.Add(key, stickerAni);
				break;
			case LEVEL.Garden:
				if(_gardenAniData.ContainsKey(key))
					_gardenAniData[key] = stickerAni;
				else
					_gardenAniData.Add(key, stickerAni);
				break;
			case LEVEL.PPlanet:
				if(_planetAniData.ContainsKey(key))
					_planetAniData[key] = stickerAni;
				else
					_planetAniData.Add(key, stickerAni);
				break;
			case LEVEL.Nutty:
				if(_nuttyAniData.ContainsKey(key))
					_nuttyAniData[key] = stickerAni;
				else
					_nuttyAniData.Add(key, stickerAni);
				break;
		}
	}

	/// <summary>
	/// A missing key or an unhandled level leaves every map unchanged.
	/// </summary>
	public void RemoveStickerAniDataAt(string key, LEVEL level) {
		switch(level) {
			case LEVEL.RainForest:
				if(_forestAniData.ContainsKey(key))
					_forestAniData.Remove(key);
				break;
			case LEVEL.Barn:
				if(_barnAniData.ContainsKey(key))
					_barnAniData.Remove(key);
				break;
			case LEVEL.Garden:
				if(_gardenAniData.ContainsKey(key))
					_gardenAniData.Remove(key);
				break;
			case LEVEL.PPlanet:
				if(_planetAniData.ContainsKey(key))
					_planetAniData.Remove(key);
				break;
			case LEVEL.Nutty:
				if(_nuttyAniData.ContainsKey(key))
					_nuttyAniData.Remove(key);
				break;
		}
	}

	/// <summary>
	/// Empties the map in place, so references obtained earlier from GetStickersData see it empty;
	/// unlike ClearAllStickerAniData it does not swap in a new instance.
	/// </summary>
	public void ClearStickerAniData(LEVEL level) {
		switch(level) {
			case LEVEL.RainForest:
				_forestAniData.Clear();
				break;
			case LEVEL.Barn:
				_barnAniData.Clear();
				break;
			case LEVEL.Garden:
				_gardenAniData.Clear();
				break;
			case LEVEL.PPlanet:
				_planetAniData.Clear();
				break;
			case LEVEL.Nutty:
				_nuttyAniData.Clear();
				break;
		}
	}

	/// <summary>
	/// Each map is cleared before being replaced, so references handed out earlier by
	/// GetStickersData are left empty rather than holding old entries.
	/// </summary>
	public void ClearAllStickerAniData() {
		_forestAniData.Clear();
		_barnAniData.Clear();
		_gardenAniData.Clear();
		_planetAniData.Clear();
		_nuttyAniData.Clear();
		
		_forestAniData = new Dictionary<string, StickerAniData>();
		_barnAniData = new Dictionary<string, StickerAniData>();
		_gardenAniData = new Dictionary<string, StickerAniData>();
		_planetAniData = new Dictionary<string, StickerAniData>();
		_nuttyAniData = new Dictionary<string, StickerAniData>();
	}
}
