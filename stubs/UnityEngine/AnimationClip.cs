// Stand-in for the Unity engine: AnimationClip, a clip's name, length and wrap mode (no keys played).
namespace UnityEngine
{
	public class AnimationClip : Object
	{
		public float length { get; set; }
		public float frameRate { get; set; } = 60f;
		public WrapMode wrapMode { get; set; }
	}
}
