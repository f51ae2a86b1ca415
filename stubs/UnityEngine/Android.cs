// Stand-in for the Unity 4 Android Java bridge (AndroidJavaObject, AndroidJavaClass, AndroidJNI, AndroidJNIHelper, jvalue) and the device behind it:
// the Java class com.sybelor.unitybridge.UnityBridge prints each call as "[device] Method(args)"; its camera and gallery write a blank PNG file and answer
// through UnitySendMessage to the "AndroidBridgeManager" object; its web view prints the page and closes; java.util.HashMap and java.lang.String hold values.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace UnityEngine
{
	/// <summary>
	/// The fields here are separate, not overlapping as in Unity's explicit-layout union, so
	/// setting one leaves the others untouched.
	/// </summary>
	public struct jvalue
	{
		public bool z;
		public int i;
		public long j;
		public float f;
		public double d;
		public IntPtr l;
	}

	public class AndroidJavaObject : IDisposable
	{
		internal readonly string className;
		internal object value;   // string for java.lang.String, Dictionary for java.util.HashMap
		internal IntPtr handle;

		public AndroidJavaObject(string className, params object[] args)
		{
			this.className = className;
			handle = AndroidJNI.Register(this);
			if (className == "java.util.HashMap") value = new Dictionary<string, string>();
			else if (className == "java.lang.String") value = args != null && args.Length > 0 && args[0] != null ? args[0].ToString() : "";
		}

		public IntPtr GetRawObject() { return handle; }
		/// <summary>
		/// Registers a fresh handle on every call rather than returning one class reference.
		/// </summary>
		public IntPtr GetRawClass() { return AndroidJNI.Register(className); }
		/// <summary>
		/// Releases nothing, unlike Unity, which deletes the Java reference; handles stay in
		/// AndroidJNI's table for the life of the process.
		/// </summary>
		public void Dispose() { }

		public void Call(string methodName, params object[] args) { AndroidDevice.Call(this, methodName, args); }
		public T Call<T>(string methodName, params object[] args) { return Convert<T>(AndroidDevice.Call(this, methodName, args)); }
		public T CallStatic<T>(string methodName, params object[] args) { return Convert<T>(AndroidDevice.CallStatic(className, methodName, args)); }

		static T Convert<T>(object r)
		{
			if (r is T) return (T)r;
			if (r == null) return default(T);
			return (T)System.Convert.ChangeType(r, typeof(T));
		}

		public override string ToString()
		{
			Dictionary<string, string> map = value as Dictionary<string, string>;
			if (map != null)
			{
				List<string> parts = new List<string>();
				foreach (KeyValuePair<string, string> kv in map) parts.Add(kv.Key + "=" + kv.Value);
				return "{" + string.Join(", ", parts) + "}";
			}
			return value != null ? value.ToString() : className;
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}

	public static class AndroidJNIHelper
	{
		/// <summary>
		/// Class and signature are ignored and the ID records only the method name, so overloads
		/// are not told apart.
		/// </summary>
		public static IntPtr GetMethodID(IntPtr javaClass, string methodName, string signature) { return AndroidJNI.Register("method:" + methodName); }

		public static jvalue[] CreateJNIArgArray(object[] args)
		{
			jvalue[] r = new jvalue[args.Length];
			for (int i = 0; i < args.Length; i++)
			{
				object a = args[i];
				if (a is AndroidJavaObject) r[i].l = ((AndroidJavaObject)a).GetRawObject();
				else if (a is string) r[i].l = new AndroidJavaObject("java.lang.String", a).GetRawObject();
				else if (a is bool) r[i].z = (bool)a;
				else if (a is int) r[i].i = (int)a;
				else if (a is long) r[i].j = (long)a;
				else if (a is float) r[i].f = (float)a;
				else if (a is double) r[i].d = (double)a;
			}
			return r;
		}
	}

	public static class AndroidJNI
	{
		static readonly Dictionary<IntPtr, object> handles = new Dictionary<IntPtr, object>();
		static long next = 1;

		internal static IntPtr Register(object o)
		{
			IntPtr h = new IntPtr(next++);
			handles[h] = o;
			return h;
		}
		internal static object Resolve(IntPtr h) { object o; return handles.TryGetValue(h, out o) ? o : null; }

		// Only HashMap.put is called through raw JNI.
		public static IntPtr CallObjectMethod(IntPtr obj, IntPtr methodID, jvalue[] args)
		{
			AndroidJavaObject target = Resolve(obj) as AndroidJavaObject;
			string method = Resolve(methodID) as string;
			Dictionary<string, string> map = target != null ? target.value as Dictionary<string, string> : null;
			if (map != null && method == "method:put" && args.Length >= 2)
			{
				object k = Resolve(args[0].l), v = Resolve(args[1].l);
				map[k != null ? k.ToString() : "null"] = v != null ? v.ToString() : "null";
			}
			// Returns IntPtr.Zero even for put, where Java's HashMap.put gives back the previous
			// value, and does nothing for any other object or method.
			return IntPtr.Zero;
		}
	}

	// The device side: the game's Java plugin com.sybelor.unitybridge.UnityBridge.
	static class AndroidDevice
	{
		const string Bridge = "com.sybelor.unitybridge.UnityBridge";
		static AndroidJavaObject bridge;
		static int shots;

		static string Args(object[] args)
		{
			if (args == null) return "";
			List<string> s = new List<string>();
			foreach (object a in args) s.Add(a == null ? "null" : a.ToString());
			return string.Join(", ", s);
		}

		internal static object CallStatic(string className, string method, object[] args)
		{
			if (className == Bridge && method == "instance")
			{
				if (bridge == null) bridge = new AndroidJavaObject(Bridge);
				return bridge;
			}
			Engine.Print("[device] " + className + "." + method + "(" + Args(args) + ")");
			return null;
		}

		internal static object Call(AndroidJavaObject target, string method, object[] args)
		{
			if (target.className != Bridge)
			{
				Engine.Print("[device] " + target.className + "." + method + "(" + Args(args) + ")");
				return null;
			}
			Engine.Print("[device] " + method + "(" + Args(args) + ")");
			switch (method)
			{
				case "HasCamera": return true;
				case "IsKindleFire": return false;
				case "GetPictureFolderPath": return PictureFolder();
				case "PathExist":
					string p = args != null && args.Length > 0 ? args[0] as string : null;
					return p != null && (File.Exists(p) || Directory.Exists(p));
				case "LaunchCamera":
					UnitySendMessage("AndroidBridgeManager", "photoReturnSucceeded", BlankImage("Camera"));
					return null;
				case "LaunchPhotoGallery":
					UnitySendMessage("AndroidBridgeManager", "imageReturnSucceeded", BlankImage("Gallery"));
					return null;
				case "LaunchWebView":
					ShowPage(args != null && args.Length > 0 ? args[0] as string : null, args != null && args.Length > 1 ? args[1] as string : null);
					UnitySendMessage("AndroidBridgeManager", "closeWebView", "");
					return null;
			}
			return null;
		}

		static string PictureFolder()
		{
			string dir = Path.Combine(Engine.DataPath, "Pictures");
			Directory.CreateDirectory(dir);
			return dir;
		}

		// A blank white picture the "user" took or picked.
		static string BlankImage(string folder)
		{
			string dir = Path.Combine(Engine.DataPath, folder);
			Directory.CreateDirectory(dir);
			string path = Path.Combine(dir, "image_" + (++shots) + ".png");
			Texture2D t = new Texture2D(320, 240);
			Color[] px = new Color[320 * 240];
			for (int i = 0; i < px.Length; i++) px[i] = Color.white;
			t.SetPixels(px);
			File.WriteAllBytes(path, t.EncodeToPNG());
			return path;
		}

		static void ShowPage(string path, string header)
		{
			string text = path;
			if (path != null && File.Exists(path))
			{
				text = File.ReadAllText(path, Encoding.UTF8);
				text = Regex.Replace(text, "<(script|style)[^>]*>.*?</\\1>", " ", RegexOptions.Singleline | RegexOptions.IgnoreCase);
				text = Regex.Replace(text, "<[^>]+>", " ");
				text = System.Net.WebUtility.HtmlDecode(Regex.Replace(text, "\\s+", " ")).Trim();
			}
			Engine.Print("[web] " + header + ": " + text);
		}

		// What the Java side's UnityPlayer.UnitySendMessage does: a message with one string to a named object.
		internal static void UnitySendMessage(string objectName, string method, string message)
		{
			GameObject g = GameObject.Find(objectName);
			if (g != null) g.SendMessage(method, message, SendMessageOptions.DontRequireReceiver);
		}
	}

	public enum FullScreenMovieControlMode { Full = 0, Minimal = 1, CancelOnInput = 2, Hidden = 3 }
	public enum FullScreenMovieScalingMode { None = 0, AspectFit = 1, AspectFill = 2, Fill = 3 }

	// Stand-in for UnityEngine.Handheld (Unity 4): a movie is printed, not played; vibration is printed.
	public static class Handheld
	{
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode)
		{
			return PlayFullScreenMovie(path, bgColor, controlMode, FullScreenMovieScalingMode.AspectFit);
		}
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
		{
			// Prints and returns true at once, whereas Unity pauses the player until the movie
			// ends.
			Engine.Print("[movie] " + path);
			return true;
		}
	}
}
