// Stand-in for the Unity engine: Random, the engine's random numbers.
namespace UnityEngine
{
	public static class Random
	{
		static System.Random sRandom = new System.Random();

		public static float value { get { return (float)sRandom.NextDouble(); } }

		public static int seed
		{
			set { sRandom = new System.Random(value); }
		}

		// Max is exclusive.
		public static int Range(int min, int max) { return max <= min ? min : sRandom.Next(min, max); }

		// Max is inclusive.
		public static float Range(float min, float max) { return min + (float)sRandom.NextDouble() * (max - min); }

		public static Vector2 insideUnitCircle
		{
			get
			{
				float angle = Range(0f, Mathf.PI * 2f);
				float r = Mathf.Sqrt(value);
				return new Vector2(Mathf.Cos(angle) * r, Mathf.Sin(angle) * r);
			}
		}
	}
}
