using UnityEngine;

// The screen's density as Android's DisplayMetrics gives it.
public static class DisplayMetricsAndroid {
	public static float DensityDPI {
		get { return Screen.dpi; }
	}
}
