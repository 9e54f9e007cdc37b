// Stand-in for the Unity engine: Screen, the size of a phone screen held upright.
namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get; set; } = 640;
		public static int height { get; set; } = 1136;
		public static int sleepTimeout { get; set; }
	}
}
