// Stand-in for UnityEngine.Random (Unity 4): seeded pseudo-random numbers (Engine.Seed sets the seed).
using System;

namespace UnityEngine
{
	public static class Random
	{
		static System.Random rng = new System.Random();

		internal static void Seed(int seed) { rng = new System.Random(seed); }
		internal static void InitState(int seed) { Seed(seed); }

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

		public static Vector2 insideUnitCircle
		{
			get
			{
				double a = rng.NextDouble() * Math.PI * 2, r = Math.Sqrt(rng.NextDouble());
				return new Vector2((float)(Math.Cos(a) * r), (float)(Math.Sin(a) * r));
			}
		}

		public static Vector3 onUnitSphere
		{
			get
			{
				double z = rng.NextDouble() * 2 - 1, a = rng.NextDouble() * Math.PI * 2, r = Math.Sqrt(1 - z * z);
				return new Vector3((float)(Math.Cos(a) * r), (float)(Math.Sin(a) * r), (float)z);
			}
		}

		public static Vector3 insideUnitSphere
		{
			get { return onUnitSphere * (float)Math.Pow(rng.NextDouble(), 1.0 / 3.0); }
		}

		public static Quaternion rotation
		{
			get { return Quaternion.Euler(Range(0f, 360f), Range(0f, 360f), Range(0f, 360f)); }
		}
	}
}
