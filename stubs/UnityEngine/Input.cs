// Stand-in for the Unity engine: Input, a device that has no touches.
namespace UnityEngine
{
	public static class Input
	{
		public static int touchCount { get { return 0; } }
	}
}
