// Stand-in for UnityEngine.Random (Unity 4): seeded pseudo-random numbers (Engine.Seed sets the seed).
namespace UnityEngine
{
	public static class Random
	{
		static System.Random rng = new System.Random();

		internal static void Seed(int seed) { rng = new System.Random(seed); }

		public static int seed { set { Seed(value); } }

		// [min, max); with min > max a value in (max, min]; equal bounds give min.
		public static int Range(int min, int max)
		{
			if (min < max) return min + rng.Next(max - min);
			if (min > max) return max + 1 + rng.Next(min - max);
			return min;
		}

		// [min, max] (both ends possible, as in Unity).
		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}

		// [0, 1]
		public static float value { get { return (float)(rng.Next(0, 16777217) / 16777216.0); } }
	}
}
