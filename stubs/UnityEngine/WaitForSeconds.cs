// Stand-in for the Unity engine: WaitForSeconds, a coroutine wait of game time.
namespace UnityEngine
{
	public sealed class WaitForSeconds
	{
		internal float mSeconds;

		public WaitForSeconds(float seconds) { mSeconds = seconds; }
	}
}
