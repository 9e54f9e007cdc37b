// Stand-in for the Unity engine: MonoBehaviour, the base of scripts (coroutines, Invoke).
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool mStarted;
		internal bool mStartQueued;

		// Runs the routine up to its first yield now, then on from frame to frame.
		public Coroutine StartCoroutine(IEnumerator routine) { return PlayerLoop.StartCoroutine(this, routine); }

		public void StopCoroutine(IEnumerator routine) { PlayerLoop.StopCoroutines(this, routine); }

		public void Invoke(string methodName, float time) { PlayerLoop.AddInvoke(this, methodName, time); }

		public void CancelInvoke() { PlayerLoop.CancelInvoke(this, null); }

		public void CancelInvoke(string methodName) { PlayerLoop.CancelInvoke(this, methodName); }
	}
}
