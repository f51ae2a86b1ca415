/*
 * Bridges Unity and a Java plugin on Android. Awake fetches the plugin object, and each wrapper
 * forwards its call to that object. Results from the Java side arrive through the lowercase public
 * methods, which re-raise them as static C# events. Off Android, every wrapper returns a default
 * value or simulates a result so the game can run in the editor.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class AndroidBridgeManager : MonoBehaviour {
	public static event Action<string> photoReturnSucceededEvent;
	public static event Action photoReturnCanceledEvent;
	public static event Action photoReturnFailedEvent;
	public static event Action<string> imageReturnSucceededEvent;
	public static event Action imageReturnCanceledEvent;
	public static event Action imageReturnFailedEvent;
	public static event Action closeWebViewEvent;
	private static AndroidJavaObject _plugin;
	private static AndroidBridgeManager _instance;

	#region Public Parameters & Public Functions
	/// <summary>
	/// If no instance exists in the scene, one is created on first access; the plugin is fetched
	/// only when that object's Awake runs.
	/// </summary>
	public static AndroidBridgeManager Instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType<AndroidBridgeManager> ();
				if (_instance == null) {
					GameObject obj = new GameObject ("AndroidBridgeManager");
					_instance = obj.AddComponent<AndroidBridgeManager> ();
				}
			}
		
			return _instance;
		}
	}

	/// <summary>
	/// The Java side calls these methods by name, so their names and string parameter must stay as
	/// they are. Each one raises its event only when it has subscribers.
	/// </summary>
	public void photoReturnSucceeded(string filePath) {
		if (photoReturnSucceededEvent != null) {
			photoReturnSucceededEvent(filePath);
		}
	}

	public void photoReturnCanceled() {
		if (photoReturnCanceledEvent != null) {
			photoReturnCanceledEvent();
		}
	}

	public void photoReturnFailed() {
		if (photoReturnFailedEvent != null) {
			photoReturnFailedEvent();
		}
	}

	public void imageReturnSucceeded(string filePath) {
		if (imageReturnSucceededEvent != null) {
			imageReturnSucceededEvent(filePath);
		}
	}

	public void imageReturnCanceled() {
		if (imageReturnCanceledEvent != null) {
			imageReturnCanceledEvent();
		}
	}

	public void imageReturnFailed() {
		if (imageReturnFailedEvent != null) {
			imageReturnFailedEvent();
		}
	}

	public void closeWebView() {
		if (closeWebViewEvent != null) {
			closeWebViewEvent();
		}
	}
	#endregion

	#region Private Functions
	private void Awake() {
		DontDestroyOnLoad(gameObject);
		if (Application.platform != RuntimePlatform.Android)
			return;

		// The plugin handle is static and is set only on Android; every wrapper below checks the
		// platform before using it.
		using (AndroidJavaClass jc = new AndroidJavaClass("com.sybelor.unitybridge.UnityBridge")) {
			_plugin = jc.CallStatic<AndroidJavaObject>("instance");
		}
	}
	#endregion

	#region Android
	public bool HasCamera() {
		if (Application.platform != RuntimePlatform.Android)
			return false;

		return _plugin.Call<bool>("HasCamera");
	}

	/// <summary>
	/// Off Android, the success event is raised at once with the path of a bundled icon as the
	/// photo.
	/// </summary>
	public void LaunchCamera() {
		if (Application.platform != RuntimePlatform.Android) {
			photoReturnSucceeded(Application.dataPath + "/Raw/Icons/iTunesArtwork.png");
			return;
		}

		_plugin.Call("LaunchCamera");
	}

	/// <summary>
	/// Off Android, it logs the call and reports a bundled texture as the chosen image.
	/// </summary>
	public void LaunchPhotoGallery() {
		if (Application.platform != RuntimePlatform.Android) {
			Debug.Log("LaunchPhotoGallery");
			imageReturnSucceeded(Application.dataPath + "/Raw/Textures/RD/Sources/backpack.png");

			return;
		}
		
		_plugin.Call("LaunchPhotoGallery");
	}

	public void LaunchWebView(string filepath, string header) {
		if (Application.platform != RuntimePlatform.Android) {
			Debug.Log("LaunchWebView");
			return;
		}
		
		_plugin.Call("LaunchWebView", filepath, header);
	}

	public string GetPictureFolderPath() {
		if (Application.platform != RuntimePlatform.Android)
			return string.Empty;

		return _plugin.Call<string>("GetPictureFolderPath");
	}

	public bool PathExist(string path) {
		if (Application.platform != RuntimePlatform.Android)
			return false;
		
		return _plugin.Call<bool>("PathExist", path);
	}

	/// <summary>
	/// Off Android, a screen width of exactly 1024 counts as a Kindle Fire: 1024 returns true and
	/// 800 returns false.
	/// </summary>
	public bool IsKindleFire() {
		if (Application.platform != RuntimePlatform.Android) {
			if (Screen.width == 1024)
				return true;
			return false;
		}
		
		return _plugin.Call<bool>("IsKindleFire");
	}
	#endregion

	#region KT Analytics
	public void SendTrackingEvent(string eventName, string eventKey, string eventValue) {
		if (Application.platform != RuntimePlatform.Android)
			return;

		_plugin.Call("SendTrackingEvent", eventName, eventKey, eventValue);
	}

	/// <summary>
	/// Fills a java.util.HashMap by calling put through raw JNI, converting each value with
	/// ToString, so key "level" with value 3 is sent as the string "3". Each Java string is
	/// disposed after its put, and the map after the plugin call.
	/// </summary>
	public void SendTrackingEventWithData(string eventName, Dictionary<string, object> data) {
		if (Application.platform != RuntimePlatform.Android)
			return;
		
		using (var hashMap = new AndroidJavaObject("java.util.HashMap")) {
			IntPtr method_Put = AndroidJNIHelper.GetMethodID(hashMap.GetRawClass(), "put", "(Ljava/lang/Object;Ljava/lang/Object;)Ljava/lang/Object;");
         
			// The same two-slot array is reused for every entry.
			object[] args = new object[2];
			foreach (KeyValuePair<string, object> kvp in data ) {
				using(AndroidJavaObject k = new AndroidJavaObject("java.lang.String", kvp.Key)) {
					using (AndroidJavaObject v = new AndroidJavaObject("java.lang.String", kvp.Value.ToString())) {
						args[0] = k;
						args[1] = v;
	                     
						AndroidJNI.CallObjectMethod(hashMap.GetRawObject(),method_Put, AndroidJNIHelper.CreateJNIArgArray(args));
					}
				}
			}
			
			_plugin.Call("SendTrackingEventWithData", eventName, hashMap);
     	} 
	}

	public void SendDeviceTypeTrackingEvent(string eventName) {
		if (Application.platform != RuntimePlatform.Android)
			return;
		
		_plugin.Call("SendDeviceTypeTrackingEvent", eventName);
	}

	public void SendStartSessionsTrackingEvent(string eventName) {
		if (Application.platform != RuntimePlatform.Android)
			return;
		
		_plugin.Call("SendStartSessionsTrackingEvent", eventName);
	}

	public void SendEndSessionsTrackingEvent(string eventName) {
		if (Application.platform != RuntimePlatform.Android)
			return;
		
		_plugin.Call("SendEndSessionsTrackingEvent", eventName);
	}

	public void CrashLog(string msg) {
		if (Application.platform != RuntimePlatform.Android)
			return;
		
		_plugin.Call("CrashLog", msg);
	}
	
	/// <summary>
	/// This overload also passes a priority and a tag.
	/// </summary>
	public void CrashLog(int priority, string tag, string msg) {
		if (Application.platform != RuntimePlatform.Android)
			return;
		
		_plugin.Call("CrashLog", priority, tag, msg);
	}
	#endregion
}
