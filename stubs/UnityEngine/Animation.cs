// Stand-in for the Unity engine: Animation, a component's clips by name (nothing is played).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animation : Behaviour
	{
		Dictionary<string, AnimationState> mStates = new Dictionary<string, AnimationState>();

		// A clip asked for on a placeholder prefab's node is one the prefab would hold (blank, length 0).
		public AnimationState this[string name]
		{
			get
			{
				AnimationState state;
				if (mStates.TryGetValue(name, out state)) return state;
				if (!gameObject.mPlaceholder) return null;
				AddClip(new AnimationClip(), name);
				return mStates[name];
			}
		}

		public void AddClip(AnimationClip clip, string newName) { mStates[newName] = new AnimationState(clip); }

		public bool Play(string animation) { return this[animation] != null; }

		public void Stop() { }

		// A copy made by Instantiate gets its own states for the same clips.
		internal void CopyStates(Animation source)
		{
			mStates = new Dictionary<string, AnimationState>();
			foreach (KeyValuePair<string, AnimationState> pair in source.mStates)
			{
				AnimationState copy = new AnimationState(pair.Value.mClip);
				copy.speed = pair.Value.speed;
				mStates[pair.Key] = copy;
			}
		}
	}
}
