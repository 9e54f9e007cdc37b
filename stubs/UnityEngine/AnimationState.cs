// Stand-in for the Unity engine: AnimationState, one clip's playback settings in an Animation.
namespace UnityEngine
{
	public class AnimationState
	{
		internal AnimationClip mClip;

		public float speed { get; set; } = 1f;
		public float length { get { return mClip != null ? mClip.mLength : 0f; } }

		internal AnimationState(AnimationClip clip) { mClip = clip; }
	}
}
