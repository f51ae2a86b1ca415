/*
 * Forwards crash log messages to the Android bridge, which ignores them off Android.
 */
using UnityEngine;

public static class CrashlyticsManager {
	public static void Log(string msg) {
		AndroidBridgeManager.Instance.CrashLog(msg);
	}
	
	public static void Log(int priority, string tag, string msg) {
		AndroidBridgeManager.Instance.CrashLog(priority, tag, msg);
	}
}
