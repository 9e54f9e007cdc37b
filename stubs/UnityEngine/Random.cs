// Stand-in for the Unity engine: Random, the engine's random numbers.
namespace UnityEngine
{
	public static class Random
	{
		static System.Random sRandom = new System.Random();

		// Max is exclusive.
		public static int Range(int min, int max) { return max <= min ? min : sRandom.Next(min, max); }

		// Max is inclusive.
		public static float Range(float min, float max) { return min + (float)sRandom.NextDouble() * (max - min); }
	}
}
