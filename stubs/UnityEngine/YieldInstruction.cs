// Stand-in for the Unity engine: YieldInstruction, the base of what a coroutine waits on.
namespace UnityEngine
{
	public class YieldInstruction
	{
	}
}
