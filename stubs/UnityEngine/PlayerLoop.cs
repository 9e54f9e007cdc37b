// Stand-in for the Unity engine: the player loop (lifecycle in Unity's order, coroutines, Invoke, Destroy, level loads).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class PlayerLoop
	{
		class Invocation
		{
			public MonoBehaviour owner;
			public string method;
			public float time;
			public bool cancelled;
		}

		static List<GameObject> sObjects = new List<GameObject>();
		static List<MonoBehaviour> sBehaviours = new List<MonoBehaviour>();
		static List<MonoBehaviour> sStartQueue = new List<MonoBehaviour>();
		static List<Coroutine> sCoroutines = new List<Coroutine>();
		static List<Invocation> sInvokes = new List<Invocation>();
		static List<Object> sDestroys = new List<Object>();
		static string sPendingLevel;

		// Runs one frame: Time advances, new scripts Start, Update, coroutines, Invoke, LateUpdate,
		// then the objects destroyed this frame go (and a requested level loads).
		public static void RunFrame(float deltaTime)
		{
			// No FixedUpdate or physics step runs in this frame, unlike Unity, which calls
			// FixedUpdate before Update; only the callbacks named below are called.
			Time.Advance(deltaTime);
			RunStarts();
			foreach (MonoBehaviour mb in sBehaviours.ToArray())
			{
				if (Runs(mb)) Scripts.Call(mb, "Update");
			}
			RunCoroutines();
			RunInvokes();
			foreach (MonoBehaviour mb in sBehaviours.ToArray())
			{
				if (Runs(mb)) Scripts.Call(mb, "LateUpdate");
			}
			RunDestroys();
			if (sPendingLevel != null) LoadLevel();
		}

		static bool Runs(MonoBehaviour mb) { return mb.mStarted && mb.mEnabled && !mb.mDestroyed && mb.mGameObject.isLive; }

		internal static void Register(GameObject go) { sObjects.Add(go); }

		internal static GameObject[] SceneObjects() { return sObjects.ToArray(); }

		// A component was added: it wakes now if its object is active in the scene.
		internal static void Added(Component c)
		{
			if (c.mGameObject.isLive) Wake(c);
		}

		// The object's active state in the scene changed: its hierarchy wakes and enables, or disables.
		internal static void Propagate(GameObject go, bool activate)
		{
			if (activate) Activate(go);
			else Deactivate(go);
		}

		static void Activate(GameObject go)
		{
			if (!go.isLive) return;
			foreach (Component c in go.mComponents.ToArray())
			{
				if (!c.mDestroyed && go.isLive) Wake(c);
			}
			foreach (Transform child in go.mTransform.mChildren.ToArray())
			{
				Activate(child.mGameObject);
			}
		}

		static void Wake(Component c)
		{
			if (!c.mAwoken)
			{
				c.mAwoken = true;
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null)
				{
					sBehaviours.Add(mb);
					Scripts.Call(mb, "Awake");
				}
			}
			Behaviour b = c as Behaviour;
			if (b != null && b.mEnabled && !b.mEnabledCalled && !c.mDestroyed && c.mGameObject.isLive) Enable(b);
		}

		static void Deactivate(GameObject go)
		{
			foreach (Component c in go.mComponents.ToArray())
			{
				if (c is MonoBehaviour) StopCoroutines((MonoBehaviour)c, null);
				if (c is Behaviour) Disable((Behaviour)c);
			}
			foreach (Transform child in go.mTransform.mChildren.ToArray())
			{
				Deactivate(child.mGameObject);
			}
		}

		internal static void Enable(Behaviour b)
		{
			b.mEnabledCalled = true;
			MonoBehaviour mb = b as MonoBehaviour;
			if (mb == null) return;
			if (!mb.mStarted && !mb.mStartQueued)
			{
				mb.mStartQueued = true;
				sStartQueue.Add(mb);
			}
			Scripts.Call(mb, "OnEnable");
		}

		internal static void Disable(Behaviour b)
		{
			if (!b.mEnabledCalled) return;
			b.mEnabledCalled = false;
			if (b is MonoBehaviour) Scripts.Call(b, "OnDisable");
		}

		static void RunStarts()
		{
			while (sStartQueue.Count > 0)
			{
				MonoBehaviour[] queue = sStartQueue.ToArray();
				sStartQueue.Clear();
				foreach (MonoBehaviour mb in queue)
				{
					mb.mStartQueued = false;
					if (mb.mStarted || mb.mDestroyed || !mb.mEnabled || !mb.mGameObject.isLive || DestroyDue(mb)) continue;
					mb.mStarted = true;
					IEnumerator routine = Scripts.Call(mb, "Start") as IEnumerator;
					if (routine != null) StartCoroutine(mb, routine);
				}
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) return null;
			if (!owner.mGameObject.isLive)
			{
				Debug.LogError("StartCoroutine: " + owner.name + " is not active; the coroutine does not run.");
				return null;
			}
			Coroutine co = new Coroutine();
			co.mOwner = owner;
			co.mRoutine = routine;
			co.mStack.Push(routine);
			sCoroutines.Add(co);
			co.Step();
			return co;
		}

		// Stops the owner's coroutines started with that routine, or all of them.
		internal static void StopCoroutines(MonoBehaviour owner, IEnumerator routine)
		{
			foreach (Coroutine co in sCoroutines)
			{
				if (co.mOwner == owner && (routine == null || co.mRoutine == routine)) co.mDone = true;
			}
		}

		// A coroutine that ends resumes at once the coroutines waiting for it.
		static void Step(Coroutine co)
		{
			co.Step();
			if (!co.mDone) return;
			foreach (Coroutine waiter in sCoroutines.ToArray())
			{
				if (!waiter.mDone && waiter.mWait == co && !waiter.mOwner.mDestroyed) Step(waiter);
			}
		}

		static void RunCoroutines()
		{
			foreach (Coroutine co in sCoroutines.ToArray())
			{
				if (co.mDone) continue;
				if (co.mOwner.mDestroyed) co.mDone = true;
				else if (co.Ready()) Step(co);
			}
			sCoroutines.RemoveAll(co => co.mDone);
		}

		internal static void AddInvoke(MonoBehaviour owner, string method, float time)
		{
			Invocation i = new Invocation();
			i.owner = owner;
			i.method = method;
			i.time = Time.time + time;
			sInvokes.Add(i);
		}

		internal static void CancelInvoke(MonoBehaviour owner, string method)
		{
			foreach (Invocation i in sInvokes)
			{
				if (i.owner == owner && (method == null || i.method == method)) i.cancelled = true;
			}
		}

		static void RunInvokes()
		{
			foreach (Invocation i in sInvokes.ToArray())
			{
				if (i.cancelled) continue;
				if (i.owner.mDestroyed)
				{
					i.cancelled = true;
					continue;
				}
				if (i.time > Time.time) continue;
				i.cancelled = true;
				MethodInfo m = Scripts.FindMethod(i.owner.GetType(), i.method, 0);
				if (m == null)
				{
					Debug.LogError("Invoke: " + i.owner.GetType().Name + " has no method " + i.method + "().");
					continue;
				}
				try
				{
					m.Invoke(i.owner, null);
				}
				catch (TargetInvocationException e)
				{
					Debug.LogException(e.InnerException);
				}
			}
			sInvokes.RemoveAll(i => i.cancelled);
		}

		internal static void ScheduleDestroy(Object obj) { sDestroys.Add(obj); }

		// Destroyed in the frame that made it, before its first Start: it gets no Start, as in Unity.
		static bool DestroyDue(MonoBehaviour mb)
		{
			if (sDestroys.Contains(mb)) return true;
			for (Transform t = mb.mGameObject.mTransform; t != null; t = t.mParent)
			{
				if (sDestroys.Contains(t.mGameObject)) return true;
			}
			return false;
		}

		static void RunDestroys()
		{
			Object[] due = sDestroys.ToArray();
			sDestroys.Clear();
			foreach (Object obj in due) DestroyNow(obj);
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj == null) return;
			if (obj is GameObject) DestroyGameObject((GameObject)obj);
			else if (obj is Transform) Debug.LogError("Destroy: a Transform goes only with its GameObject.");
			else if (obj is Component) DestroyComponent((Component)obj);
			else obj.mDestroyed = true;
		}

		static void DestroyGameObject(GameObject go)
		{
			Deactivate(go);
			DestroyNodes(go);
			Transform t = go.mTransform;
			if (t.mParent != null)
			{
				t.mParent.mChildren.Remove(t);
				t.mParent = null;
			}
		}

		static void DestroyNodes(GameObject go)
		{
			foreach (Component c in go.mComponents.ToArray()) DestroyComponent(c);
			foreach (Transform child in go.mTransform.mChildren.ToArray()) DestroyNodes(child.mGameObject);
			go.mTransform.mDestroyed = true;
			go.mDestroyed = true;
			sObjects.Remove(go);
		}

		static void DestroyComponent(Component c)
		{
			if (c.mDestroyed) return;
			Behaviour b = c as Behaviour;
			if (b != null) Disable(b);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
			{
				StopCoroutines(mb, null);
				CancelInvoke(mb, null);
				if (mb.mAwoken) Scripts.Call(mb, "OnDestroy");
				sBehaviours.Remove(mb);
			}
			if (!(c is Transform)) c.mGameObject.mComponents.Remove(c);
			c.mDestroyed = true;
		}

		internal static void RequestLevel(string name) { sPendingLevel = name; }

		// The old scene goes except what DontDestroyOnLoad kept; then the host builds the new one.
		static void LoadLevel()
		{
			string name = sPendingLevel;
			sPendingLevel = null;
			foreach (GameObject go in SceneObjects())
			{
				if (go.mTransform.mParent == null && !go.mDontDestroyOnLoad) DestroyNow(go);
			}
			Application.FinishLoadLevel(name);
		}
	}
}
