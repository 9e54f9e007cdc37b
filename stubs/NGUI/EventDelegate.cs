// Replaces NGUI: EventDelegate, a callback kept in the lists that buttons, toggles and tweens run.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

// Serializable: Instantiate copies it with its target mapped to the copy's script, as a prefab's wiring.
[System.Serializable]
public class EventDelegate
{
	public delegate void Callback();

	Callback mCallback;
	bool oneShot;
	// A prefab's wiring: a script and the name of its method without parameters.
	MonoBehaviour mTarget;
	string mMethodName;

	public EventDelegate(Callback call) { mCallback = call; }

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		mTarget = target;
		mMethodName = methodName;
	}

	void Execute()
	{
		if (mCallback != null) mCallback();
		else if (mTarget != null)
		{
			for (System.Type t = mTarget.GetType(); t != null; t = t.BaseType)
			{
				MethodInfo m = t.GetMethod(mMethodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, System.Type.EmptyTypes, null);
				if (m == null) continue;
				((Callback)System.Delegate.CreateDelegate(typeof(Callback), mTarget, m))();
				return;
			}
			Debug.Log("EventDelegate: " + mTarget.GetType().Name + " has no method " + mMethodName + "().");
		}
	}

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		// A callback may change the list it runs from; each one still in it runs once.
		EventDelegate[] copy = list.ToArray();
		for (int i = 0; i < copy.Length; ++i)
		{
			EventDelegate del = copy[i];
			if (del == null || !list.Contains(del)) continue;
			if (del.oneShot) list.Remove(del);
			del.Execute();
		}
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback) { return Add(list, callback, false); }

	public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
	{
		if (list == null) return null;
		for (int i = 0; i < list.Count; ++i)
			if (list[i] != null && list[i].mCallback == callback) return list[i];
		EventDelegate del = new EventDelegate(callback);
		del.oneShot = oneShot;
		list.Add(del);
		return del;
	}

	public static EventDelegate Set(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return null;
		list.Clear();
		return Add(list, callback);
	}

	public static bool Remove(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return false;
		for (int i = 0; i < list.Count; ++i)
		{
			if (list[i] != null && list[i].mCallback == callback)
			{
				list.RemoveAt(i);
				return true;
			}
		}
		return false;
	}
}
