// Stand-in for the Unity engine: AnimationClip, a blank clip (its length is 0).
namespace UnityEngine
{
	public class AnimationClip : Object
	{
		internal float mLength;
	}
}
