// Stand-in for the Unity engine: AnimationCurve, keys joined by Hermite segments (clamped at both ends).
using System;

namespace UnityEngine
{
	public class AnimationCurve
	{
		Keyframe[] mKeys;

		public AnimationCurve(params Keyframe[] keys)
		{
			mKeys = (Keyframe[])keys.Clone();
			Array.Sort(mKeys, (a, b) => a.time.CompareTo(b.time));
		}

		public float Evaluate(float time)
		{
			if (mKeys.Length == 0) return 0f;
			if (time <= mKeys[0].time) return mKeys[0].value;
			Keyframe last = mKeys[mKeys.Length - 1];
			if (time >= last.time) return last.value;
			int i = 1;
			while (mKeys[i].time < time) i++;
			Keyframe a = mKeys[i - 1], b = mKeys[i];
			float dt = b.time - a.time;
			if (dt <= 0f) return b.value;
			float t = (time - a.time) / dt;
			float t2 = t * t, t3 = t2 * t;
			// An infinite tangent yields infinity or NaN here; Unity steps, holding the earlier
			// key's value.
			return (2f * t3 - 3f * t2 + 1f) * a.value + (t3 - 2f * t2 + t) * a.outTangent * dt
				+ (-2f * t3 + 3f * t2) * b.value + (t3 - t2) * b.inTangent * dt;
		}

		public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));
		}
	}
}
