// Stand-in for the Unity engine: Animation, clips and their states; playing only advances their time.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animation : Behaviour, IEnumerable
	{
		List<AnimationState> mStates = new List<AnimationState>();

		public AnimationClip clip { get; set; }
		public bool playAutomatically { get; set; } = true;
		public WrapMode wrapMode { get; set; }

		// A clip asked for on a placeholder prefab's node is one the prefab would hold (blank, length 0).
		public AnimationState this[string name]
		{
			get
			{
				foreach (AnimationState s in mStates)
				{
					if (s.name == name) return s;
				}
				if (!gameObject.mPlaceholder) return null;
				AnimationClip blank = new AnimationClip();
				blank.name = name;
				AddClip(blank, name);
				return mStates[mStates.Count - 1];
			}
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			RemoveClip(newName);
			mStates.Add(new AnimationState(clip, newName));
		}

		public void RemoveClip(string clipName) { mStates.RemoveAll(s => s.name == clipName); }

		public AnimationClip GetClip(string name)
		{
			AnimationState s = this[name];
			return s != null ? s.clip : null;
		}

		public int GetClipCount() { return mStates.Count; }

		// A copy made by Instantiate gets its own states for the same clips.
		internal void CopyStates(Animation source)
		{
			mStates = new List<AnimationState>();
			foreach (AnimationState s in source.mStates)
			{
				AnimationState copy = new AnimationState(s.clip, s.name);
				copy.speed = s.speed;
				copy.wrapMode = s.wrapMode;
				mStates.Add(copy);
			}
		}

		public bool isPlaying
		{
			get
			{
				foreach (AnimationState s in mStates)
				{
					if (s.enabled) return true;
				}
				return false;
			}
		}

		public bool IsPlaying(string name)
		{
			AnimationState s = this[name];
			return s != null && s.enabled;
		}

		public bool Play()
		{
			if (clip != null) return Play(clip.name);
			return mStates.Count > 0 && Play(mStates[0].name);
		}

		public bool Play(string animation)
		{
			AnimationState state = this[animation];
			if (state == null) return false;
			foreach (AnimationState s in mStates) s.enabled = false;
			state.enabled = true;
			state.time = 0f;
			state.weight = 1f;
			return true;
		}

		public bool Play(string animation, PlayMode mode) { return Play(animation); }

		public void CrossFade(string animation) { Play(animation); }

		public void CrossFade(string animation, float fadeLength) { Play(animation); }

		public void Stop()
		{
			foreach (AnimationState s in mStates)
			{
				s.enabled = false;
				s.time = 0f;
			}
		}

		public void Stop(string name)
		{
			AnimationState s = this[name];
			if (s == null) return;
			s.enabled = false;
			s.time = 0f;
		}

		public void Rewind()
		{
			foreach (AnimationState s in mStates) s.time = 0f;
		}

		public void Sample() { }

		// Called each frame by the player loop: playing states advance and stop at their end.
		internal void Tick(float deltaTime)
		{
			foreach (AnimationState s in mStates)
			{
				if (!s.enabled) continue;
				s.time += deltaTime * s.speed;
				WrapMode mode = s.wrapMode != WrapMode.Default ? s.wrapMode : wrapMode;
				if (mode == WrapMode.Loop || mode == WrapMode.PingPong || mode == WrapMode.ClampForever) continue;
				if ((s.speed >= 0f && s.time >= s.length) || (s.speed < 0f && s.time <= 0f)) s.enabled = false;
			}
		}

		public IEnumerator GetEnumerator() { return mStates.ToArray().GetEnumerator(); }
	}
}
