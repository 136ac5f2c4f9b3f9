// Stand-in for the Unity engine: Random, over a seeded System.Random.
namespace UnityEngine
{
	public static class Random
	{
		private static System.Random s_random = new System.Random();

		public static void InitState(int seed)
		{
			s_random = new System.Random(seed);
		}

		// Max excluded.
		public static int Range(int min, int max)
		{
			return max <= min ? min : s_random.Next(min, max);
		}

		// Max included.
		public static float Range(float min, float max)
		{
			return min + (float)s_random.NextDouble() * (max - min);
		}
	}
}
