// Stand-in for the Unity engine: Time, the frame clock that PlayerLoop.RunFrame advances.
namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		internal static int frameCount { get; private set; }

		internal static void Advance(float delta)
		{
			frameCount++;
			deltaTime = delta;
			time += delta;
		}
	}
}
