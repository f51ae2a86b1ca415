// Stand-in for UnityEngine.Application (Unity 4): an Android player; levels are built by the player's scene builders.
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum SystemLanguage { Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, Unknown, Hungarian = 18 }

	public static class Application
	{
		internal static string levelName = "";
		internal static int levelIndex;

		/// <summary>
		/// These are fixed answers whatever the host is: Android, English and no network.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static string persistentDataPath { get { Directory.CreateDirectory(Engine.DataPath); return Engine.DataPath; } }
		public static string dataPath { get { return Path.GetDirectoryName(Engine.ResourcesRoot); } }
		public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
		public static NetworkReachability internetReachability { get { return NetworkReachability.NotReachable; } }
		public static int targetFrameRate { get; set; } = -1;
		public static string loadedLevelName { get { return levelName; } }

		public static void LoadLevel(string name) { Engine.RequestLevel(name); }
		public static void Quit()
		{
			Engine.Print("[quit]");
			// Only prints and sets a flag, whereas Unity's Quit shuts down the running player.
			Engine.QuitRequested = true;
		}
	}
}
