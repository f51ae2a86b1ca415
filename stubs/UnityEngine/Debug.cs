// Stand-in for UnityEngine.Debug (Unity 4): log lines go to the player's output.
namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message) { Engine.Print(message == null ? "Null" : message.ToString()); }
		public static void LogWarning(object message) { Log(message); }
		public static void LogError(object message) { Log(message); }
	}
}
