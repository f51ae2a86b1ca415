// Stand-in for UnityEngine.Time (Unity 4): game time advancing one fixed frame per Engine.Step; timeScale scales deltaTime and time.
namespace UnityEngine
{
	public static class Time
	{
		static float scale = 1f;
		static float now, unscaledNow, frameDelta, levelStart, fixedDelta = 0.02f;
		static int frames;
		internal static bool inFixed;

		/// <summary>
		/// Unity returns Time.fixedTime for time inside FixedUpdate. This stub gives the frame time
		/// there too.
		/// </summary>
		public static float time { get { return now; } }
		public static float deltaTime { get { return inFixed ? fixedDelta : frameDelta * scale; } }
		public static float unscaledTime { get { return unscaledNow; } }
		public static float unscaledDeltaTime { get { return frameDelta; } }
		public static float timeSinceLevelLoad { get { return now - levelStart; } }
		public static float fixedDeltaTime { get { return fixedDelta; } set { fixedDelta = value; } }
		public static int frameCount { get { return frames; } }
		public static float timeScale
		{
			get { return scale; }
			set { scale = value < 0f ? 0f : value; }
		}

		internal static void BeginFrame(float dt)
		{
			frames++;
			frameDelta = dt;
			unscaledNow += dt;
			now += dt * scale;
		}
		internal static void LevelLoaded() { levelStart = now; }
	}
}
