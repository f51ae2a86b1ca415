using UnityEngine;
using System.Collections.Generic;
using System;

// The sticker of the day: one pick per calendar day, shared by all profiles; empty once found.
[Serializable()]
public class DailyData {
	public DateTime date;
	public string stickerName;
	public bool isPickedUp;

	public DailyData() {
		date = new DateTime();
		stickerName = string.Empty;
		isPickedUp = false;
	}

	//today's sticker among the candidates, or empty when today's one has been found already
	public string GetSticker(List<string> candidates) {
		DateTime today = DateTime.Now.Date;
		// A new day resets the pick, so yesterday's found flag doesn't carry over.
		if (date != today) {
			date = today;
			isPickedUp = false;
			stickerName = string.Empty;
		}

		if (isPickedUp) {
			return string.Empty;
		}

		// Pick again when today's sticker is no longer a candidate; with no candidates the result
		// stays empty.
		if (stickerName == string.Empty || !candidates.Contains(stickerName)) {
			stickerName = candidates.Count > 0 ? candidates[UnityEngine.Random.Range(0, candidates.Count)] : string.Empty;
		}

		return stickerName;
	}

	public void PickupDailySticker() {
		date = DateTime.Now.Date;
		// Found today: GetSticker returns empty until the date changes.
		isPickedUp = true;
		stickerName = string.Empty;
	}
}
