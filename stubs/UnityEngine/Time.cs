// Stand-in for the Unity engine: Time, the frame clock that PlayerLoop.RunFrame advances.
namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static float timeSinceLevelLoad { get { return time - sLevelLoadTime; } }
		public static int frameCount { get; private set; }
		public static float timeScale { get; set; } = 1f;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float smoothDeltaTime { get { return deltaTime; } }

		static float sLevelLoadTime;

		internal static void Advance(float delta)
		{
			frameCount++;
			unscaledDeltaTime = delta;
			unscaledTime += delta;
			realtimeSinceStartup += delta;
			deltaTime = delta * timeScale;
			time += deltaTime;
		}

		internal static void LevelLoaded() { sLevelLoadTime = time; }
	}
}
