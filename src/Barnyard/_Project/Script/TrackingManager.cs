/*
 * Builds analytics events and hands them to the Android bridge singleton, always under the same
 * EVENT key. Simple events pass straight through. Game-level, sticker, purchase and photo events
 * are first packed into a string-keyed dictionary. In that dictionary the page name key
 * (VIA_PRITEVIO + "." + PAGE_NAME) holds one of the public event constants, and a second entry
 * carries a detail value. World and game events turn the LEVEL enum into a tracking name through
 * CheckingGameName before sending.
 */
using System.Collections.Generic;

public static class TrackingManager  {
	/// <summary>
	/// Passed as the first argument of every bridge call in this class, so all tracking goes out
	/// under this one key.
	/// </summary>
	private const string EVENT = "event16";
	private const string VIA_PRITEVIO = "viadoragbwkindleapp";
	private const string PAGE_NAME = "pagename";
	
	public const string EVENT_ENTER_WORLD = "enter_world";
	public const string EVENT_STICKER_UNLOCKED = "sticker_unlocked";
	public const string EVENT_DAILY_START = "challenge_started";
	public const string EVENT_DAILY_COMPLETED = "challenge_completed";
	
	public const string EVENT_JUNIOR = "junior_explorer";
	public const string EVENT_GREAT = "great_explorer";
	public const string EVENT_SUPER = "super_explorer";
	
	public const string EVENT_GAME_LUCNCH = "game_launch";
	public const string EVENT_GAME_REPLAY = "game_replay";
	
	public const string EVENT_PHOTO_PROMPT = "photo_sticker_prompt";
	public const string EVENT_PHOTO_NEW = "new_photo_button";
	public const string EVENT_PHOTO_GALLERY = "gallery_photo_button";
	public const string EVENT_PHOTO_CREATE = "photo_sticker_created";

	public const string EVENT_PINATA_SHOW = "pinata_impression";
	public const string EVENT_PINATA_CLICK = "pinata_click";

	public const string EVENT_SWIPER_SHOW = "swiper_impression";
	public const string EVENT_SWIPER_CLICK = "swiper_click";
	
	public const string EVENT_PURCAHSE = "IAP_message_response";

	#region Tracking Function
	public static void TrackDeviceType() {
		AndroidBridgeManager.Instance.SendDeviceTypeTrackingEvent(EVENT);
	}
		
	public static void TrackStartSessions () {
		AndroidBridgeManager.Instance.SendStartSessionsTrackingEvent (EVENT);	
	}
	
	public static void TrackSendEndSessions(string eventName) {
		AndroidBridgeManager.Instance.SendEndSessionsTrackingEvent(EVENT);
	}
	
	/// <summary>
	/// The event name becomes the value of the page name key, the same key the dictionary-based
	/// methods fill. For example, TrackCustomEvent(EVENT_JUNIOR) sends key VIA_PRITEVIO +
	/// ".pagename" with value "junior_explorer".
	/// </summary>
	public static void TrackCustomEvent(string evt) {
		AndroidBridgeManager.Instance.SendTrackingEvent(EVENT, VIA_PRITEVIO + "." + PAGE_NAME, evt);
	}
	
	public static void TrackStickerSet(STICKER_LEVEL level) {
		// A STICKER_LEVEL value other than the three listed here sends nothing at all.
		switch (level) {
			case STICKER_LEVEL.JUNIOR:
				TrackCustomEvent(EVENT_JUNIOR);
				break;
			case STICKER_LEVEL.GREAT:
				TrackCustomEvent(EVENT_GREAT);
				break;
			case STICKER_LEVEL.SUPER:
				TrackCustomEvent(EVENT_SUPER);
				break;
		}
	}
	
	public static void TrackWorld(LEVEL level) {
		Dictionary<string, object> data = new Dictionary<string, object>();
		// Every key in the dictionary is prefixed with VIA_PRITEVIO. For LEVEL.Barn the second
		// pair is VIA_PRITEVIO + ".world" = "bennys_barn".
		data.Add(VIA_PRITEVIO + "." + PAGE_NAME, EVENT_ENTER_WORLD);			
		data.Add(VIA_PRITEVIO + ".world", CheckingGameName(level));
		AndroidBridgeManager.Instance.SendTrackingEventWithData(EVENT, data);
	}
	
	public static void TrackUnlockedSticker(int stickerSlot) {
		Dictionary<string, object> data = new Dictionary<string, object>();
		data.Add(VIA_PRITEVIO + "." + PAGE_NAME, EVENT_STICKER_UNLOCKED);			
		// The slot is sent as text, so slot 3 becomes "3".
		data.Add(VIA_PRITEVIO + ".number", stickerSlot.ToString());
		AndroidBridgeManager.Instance.SendTrackingEventWithData(EVENT, data);
	}
	
	public static void TrackGameLaunch(LEVEL level) {
		Dictionary<string, object> data = new Dictionary<string, object>();
		data.Add(VIA_PRITEVIO + "." + PAGE_NAME, EVENT_GAME_LUCNCH);			
		data.Add(VIA_PRITEVIO + ".game", CheckingGameName(level));
		AndroidBridgeManager.Instance.SendTrackingEventWithData(EVENT, data);
	}
	
	public static void TrackGameRestart(LEVEL level) {
		Dictionary<string, object> data = new Dictionary<string, object>();
		data.Add(VIA_PRITEVIO + "." + PAGE_NAME, EVENT_GAME_REPLAY);			
		data.Add(VIA_PRITEVIO + ".game", CheckingGameName(level));
		AndroidBridgeManager.Instance.SendTrackingEventWithData(EVENT, data);
	}
	
	public static void TrackPurchase(PURCHASE evt) {
		Dictionary<string, object> data = new Dictionary<string, object>();
				
		// A PURCHASE value matched by neither case leaves the dictionary empty, and the empty
		// dictionary is still sent below.
		switch (evt) {
			case PURCHASE.OK:
				data.Add(VIA_PRITEVIO + "." + PAGE_NAME, EVENT_PURCAHSE);			
				data.Add(VIA_PRITEVIO + ".touched", "ok");
				break;
			case PURCHASE.CANCEL:
				data.Add(VIA_PRITEVIO + "." + PAGE_NAME, EVENT_PURCAHSE);			
				data.Add(VIA_PRITEVIO + ".touched", "cancel");
				break;
		}
		AndroidBridgeManager.Instance.SendTrackingEventWithData(EVENT, data);
	}

	public static void TrackCreatePhoto(PHOTO_CREATE_EVENT evt) {
		Dictionary<string, object> data = new Dictionary<string, object>();
		
		// Same shape as TrackPurchase: a PHOTO_CREATE_EVENT value matched by neither case sends an
		// empty dictionary.
		switch (evt) {
		case PHOTO_CREATE_EVENT.NEW:
			data.Add(VIA_PRITEVIO + "." + PAGE_NAME, EVENT_PHOTO_CREATE);			
			data.Add(VIA_PRITEVIO + ".type", "new");
			break;
		case PHOTO_CREATE_EVENT.GALLERY:
			data.Add(VIA_PRITEVIO + "." + PAGE_NAME, EVENT_PHOTO_CREATE);			
			data.Add(VIA_PRITEVIO + ".type", "gallery");
			break;
		}
		AndroidBridgeManager.Instance.SendTrackingEventWithData(EVENT, data);
	}
	#endregion
	
	#region Subfunction
	private static string CheckingGameName(LEVEL level) {
		// Starts as "rainforest", so RainForest and any LEVEL without its own case both report
		// that name.
		string strLevel = "rainforest";
		
		switch (level) {
		case LEVEL.RainForest:
			strLevel = "rainforest";
			break;
		case LEVEL.Barn:
			strLevel = "bennys_barn";
			break;
		case LEVEL.Garden:
			strLevel = "isas_garden";
			break;
		case LEVEL.PPlanet:
			strLevel = "purple_planet";
			break;
		case LEVEL.Nutty:
			strLevel = "nutty_forest";
			break;
		}
		
		return strLevel;
	}
	#endregion
}
