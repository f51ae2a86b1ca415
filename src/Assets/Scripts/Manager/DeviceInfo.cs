using UnityEngine;

public enum SCREEN_ASSET {
	RD,
	HD
}

// Which art set (RD/HD) suits the screen, and device quirks.
public class DeviceInfo {
	private static DeviceInfo _share;
	public static DeviceInfo SHARE {
		get {
			if (_share == null) _share = new DeviceInfo();
			return _share;
		}
	}

	//the assets manager always loads HD
	public SCREEN_ASSET SCREEN {
		get { return AssetsManager.deviceType == AssetsManager.RD ? SCREEN_ASSET.RD : SCREEN_ASSET.HD; }
	}

	//the Nabi Jr's 800x480 screen
	public bool IsNabiJR() {
		return Mathf.Max(Screen.width, Screen.height) == 800 && Mathf.Min(Screen.width, Screen.height) == 480;
	}
}
