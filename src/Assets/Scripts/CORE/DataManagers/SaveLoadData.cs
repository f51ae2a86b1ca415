/*
 * Data round-trips as object, then BinaryFormatter bytes, then Base64 text. Saves write
 * PlayerPrefs first and then the cloud copy. Loads prefer the cloud copy and fall back to
 * PlayerPrefs. The merge methods pick a winner between two Base64 strings, write it to PlayerPrefs
 * only, and update the matching in-memory copy in Constants.
 */
using UnityEngine;
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

// Keeps each profile's UserData and the DailyData as Base64 of BinaryFormatter, in PlayerPrefs and (on a Kindle) in Whispersync.
public static class SaveLoadData {
	public const string DAILY_KEY = "dailyData";

	public static UserData LoadData(string key) {
		// The 'as' cast yields null both when nothing is stored and when the stored object is not
		// a UserData.
		return Deserialize(LoadString(key)) as UserData;
	}

	public static void SaveData() {
		UserData user = Constants.CurrentUserData();
		if (user == null) return;

		SaveString(Constants.ProfileKey(Constants.currentProfileIndex), Serialize(user));
	}

	public static void RemoveData(string key) {
		PlayerPrefs.DeleteKey(key);
		PlayerPrefs.Save();
		AmazonGameCircleManager.Instance.RemovePlayerData(key);
	}

	public static DailyData LoadDailyData(string key) {
		DailyData daily = Deserialize(LoadString(key)) as DailyData;
		// Never returns null: a missing save becomes a fresh DailyData.
		return daily ?? new DailyData();
	}

	public static void SaveDailyData() {
		if (Constants.dailyData == null) return;

		SaveString(DAILY_KEY, Serialize(Constants.dailyData));
	}

	//Whispersync conflict: keep the more recent day
	public static string MergeDailyData(string key, string local, string cloud) {
		DailyData localData = Deserialize(local) as DailyData;
		DailyData cloudData = Deserialize(cloud) as DailyData;
		string result = local;
		// When the local copy cannot be read, the cloud copy wins even if it is null too. On equal
		// dates the local copy is kept.
		if (localData == null || (cloudData != null && cloudData.date > localData.date)) {
			result = cloud;
			Constants.dailyData = cloudData;
		}
		// Only PlayerPrefs is written here; the chosen string is returned to the caller.
		PlayerPrefs.SetString(key, result);
		PlayerPrefs.Save();
		return result;
	}

	//Whispersync conflict: keep the profile that went further
	public static string MergeUserData(string key, string local, string cloud) {
		UserData localData = Deserialize(local) as UserData;
		UserData cloudData = Deserialize(cloud) as UserData;
		string result = local;
		// The cloud copy wins whenever CompareFile returns false for it.
		if (localData == null || (cloudData != null && !localData.CompareFile(cloudData))) {
			result = cloud;
			for (int i = 0; Constants.usersData != null && i < Constants.usersData.Length; i++) {
				// The winner replaces the in-memory profile whose key matches.
				if (Constants.ProfileKey(i) == key) Constants.usersData[i] = cloudData;
			}
		}
		PlayerPrefs.SetString(key, result);
		PlayerPrefs.Save();
		return result;
	}

	private static string LoadString(string key) {
		string data = AmazonGameCircleManager.Instance.LoadPlayerData(key);
		// An empty or null cloud value falls back to the local copy.
		if (string.IsNullOrEmpty(data)) {
			data = PlayerPrefs.GetString(key, string.Empty);
		}
		return data;
	}

	private static void SaveString(string key, string data) {
		PlayerPrefs.SetString(key, data);
		PlayerPrefs.Save();
		AmazonGameCircleManager.Instance.SavePlayerData(key, data);
	}

	private static string Serialize(object data) {
		BinaryFormatter bf = new BinaryFormatter();
		using (MemoryStream ms = new MemoryStream()) {
			bf.Serialize(ms, data);
			return Convert.ToBase64String(ms.ToArray());
		}
	}

	private static object Deserialize(string data) {
		// Empty input gives null rather than an exception; text that is not Base64 makes
		// FromBase64String throw FormatException.
		if (string.IsNullOrEmpty(data)) return null;

		BinaryFormatter bf = new BinaryFormatter();
		using (MemoryStream ms = new MemoryStream(Convert.FromBase64String(data))) {
			return bf.Deserialize(ms);
		}
	}
}
