using UnityEngine;

// What kind of Android device the game runs on.
public static class AndroidPhoneOrTablet {
	private const float TABLET_INCHES = 6.5f;

	public static bool IsDeviceAKindle() {
		return AndroidBridgeManager.Instance.IsKindleFire();
	}

	//a screen diagonal of 6.5 inches or more
	public static bool IsDeviceATablet() {
		float dpi = DisplayMetricsAndroid.DensityDPI;
		if (dpi <= 0) return true;
		float inches = Mathf.Sqrt(Screen.width * Screen.width + Screen.height * Screen.height) / dpi;
		return inches >= TABLET_INCHES;
	}
}
