// Stand-in for the Unity engine's Random: ranges over one seeded generator (InitState sets the seed for tests).
namespace UnityEngine
{
	public static class Random
	{
		static System.Random generator = new System.Random();

		// Host API: makes the sequence repeatable.
		public static void InitState(int seed)
		{
			generator = new System.Random(seed);
		}

		// Float range includes max, as in Unity.
		public static float Range(float min, float max)
		{
			float t = generator.Next(0, (1 << 24) + 1) / (float)(1 << 24);
			return min + t * (max - min);
		}

		// Int range excludes max, as in Unity; an empty range gives min.
		public static int Range(int min, int max)
		{
			if (max <= min) return min;
			return generator.Next(min, max);
		}
	}
}
