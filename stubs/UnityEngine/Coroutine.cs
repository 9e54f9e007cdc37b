// Stand-in for the Unity engine: Coroutine, a running coroutine (a stack of IEnumerators).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Coroutine
	{
		internal MonoBehaviour mOwner;
		internal IEnumerator mRoutine;
		internal Stack<IEnumerator> mStack = new Stack<IEnumerator>();
		internal object mWait;
		internal int mWaitFrame;
		internal float mWaitUntil;
		internal bool mDone;

		internal Coroutine() { }

		// Runs until the next yield that has to wait, or to the end; a yielded IEnumerator runs nested.
		internal void Step()
		{
			while (!mDone && mStack.Count > 0)
			{
				IEnumerator top = mStack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					mDone = true;
					return;
				}
				if (mDone) return;
				if (!more)
				{
					mStack.Pop();
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator)
				{
					mStack.Push((IEnumerator)y);
					continue;
				}
				mWait = y;
				mWaitFrame = Time.frameCount;
				if (y is WaitForSeconds) mWaitUntil = Time.time + ((WaitForSeconds)y).mSeconds;
				return;
			}
			mDone = true;
		}

		// Anything else yielded (null, a number) waits one frame.
		internal bool Ready()
		{
			if (Time.frameCount <= mWaitFrame) return false;
			if (mWait is WWW) return ((WWW)mWait).finished;
			if (mWait is Coroutine) return ((Coroutine)mWait).mDone;
			if (mWait is WaitForSeconds) return Time.time >= mWaitUntil;
			return true;
		}
	}
}
