// Stand-in for the Unity engine: GameObject, a scene node holding components and an active state.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal List<Component> mComponents = new List<Component>();
		internal Transform mTransform;
		internal bool mActiveSelf = true;
		// False for the nodes of a loaded prefab: they are assets, no lifecycle runs on them.
		internal bool mInScene = true;
		// A placeholder node of a prefab: missing children and components are made on lookup.
		internal bool mPlaceholder;
		// Names of nodes that this placeholder's prefab doesn't hold (null: none): a lookup makes none of them.
		internal HashSet<string> mAbsent;
		internal bool mDontDestroyOnLoad;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, true) { }

		internal GameObject(string name, bool inScene)
		{
			this.name = name;
			mInScene = inScene;
			mTransform = new Transform();
			mTransform.mGameObject = this;
			mComponents.Add(mTransform);
			if (inScene) PlayerLoop.Register(this);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return mTransform; } }
		public int layer { get; set; }
		public string tag { get; set; } = "Untagged";

		public bool activeSelf { get { return mActiveSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				if (!mActiveSelf) return false;
				Transform p = mTransform.mParent;
				return p == null || p.mGameObject.activeInHierarchy;
			}
		}

		// Active in the running scene: lifecycle callbacks happen only here.
		internal bool isLive { get { return mInScene && !mDestroyed && activeInHierarchy; } }

		public void SetActive(bool value)
		{
			if (mActiveSelf == value) return;
			bool was = isLive;
			mActiveSelf = value;
			if (was != isLive) PlayerLoop.Propagate(this, !was);
		}

		// Components named by the type's [RequireComponent] come first; Awake runs now if the object is active.
		public Component AddComponent(Type componentType)
		{
			foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (GetComponents(r.mType).Length == 0) AddComponent(r.mType);
			}
			Component c = (Component)Activator.CreateInstance(componentType, true);
			c.mGameObject = this;
			mComponents.Add(c);
			if (mPlaceholder) Placeholders.FillFields(c);
			PlayerLoop.Added(c);
			return c;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		// On a placeholder node a missing concrete component is added, as the prefab would hold it.
		public Component GetComponent(Type type)
		{
			foreach (Component c in mComponents)
			{
				if (type.IsInstanceOfType(c)) return c;
			}
			if (mPlaceholder && Placeholders.CanAdd(type)) return AddComponent(type);
			return null;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		Component[] GetComponents(Type type)
		{
			List<Component> result = new List<Component>();
			foreach (Component c in mComponents)
			{
				if (type.IsInstanceOfType(c)) result.Add(c);
			}
			return result.ToArray();
		}

		public T[] GetComponents<T>() { return Cast<T>(GetComponents(typeof(T))); }

		static T[] Cast<T>(IList<Component> found)
		{
			T[] result = new T[found.Count];
			for (int i = 0; i < result.Length; i++) result[i] = (T)(object)found[i];
			return result;
		}

		// Depth first, this object first; only active objects unless asked. A placeholder node
		// without one holds it itself, as for GetComponent.
		public T GetComponentInChildren<T>()
		{
			Component[] all = GetComponentsInChildren(typeof(T), false);
			if (all.Length == 0 && mPlaceholder && Placeholders.CanAdd(typeof(T))) return (T)(object)AddComponent(typeof(T));
			return all.Length > 0 ? (T)(object)all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive) { return Cast<T>(GetComponentsInChildren(typeof(T), includeInactive)); }

		Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			List<Component> result = new List<Component>();
			CollectInChildren(type, includeInactive, result);
			return result.ToArray();
		}

		void CollectInChildren(Type type, bool includeInactive, List<Component> result)
		{
			if (!includeInactive && !activeInHierarchy) return;
			foreach (Component c in mComponents)
			{
				if (type.IsInstanceOfType(c)) result.Add(c);
			}
			foreach (Transform child in mTransform.mChildren.ToArray())
			{
				child.mGameObject.CollectInChildren(type, includeInactive, result);
			}
		}

		// This object or the nearest active parent that has one.
		public T GetComponentInParent<T>()
		{
			for (Transform t = mTransform; t != null; t = t.mParent)
			{
				if (!t.mGameObject.activeInHierarchy) continue;
				foreach (Component c in t.mGameObject.mComponents)
				{
					if (c is T) return (T)(object)c;
				}
			}
			return default(T);
		}

		// Calls the method on every script of this object that has it.
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!Scripts.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage: no script of " + name + " has " + methodName + ".");
			}
		}

		// Calls the method on every script of this object and of its active children.
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			if (!Broadcast(methodName, parameter) && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("BroadcastMessage: no script under " + name + " has " + methodName + ".");
			}
		}

		bool Broadcast(string methodName, object parameter)
		{
			if (!activeInHierarchy) return false;
			bool received = Scripts.Send(this, methodName, parameter);
			foreach (Transform child in mTransform.mChildren.ToArray())
			{
				if (child.mGameObject.Broadcast(methodName, parameter)) received = true;
			}
			return received;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> result = new List<GameObject>();
			foreach (GameObject go in PlayerLoop.SceneObjects())
			{
				if (go.tag == tag && go.activeInHierarchy) result.Add(go);
			}
			return result.ToArray();
		}

		public static GameObject FindWithTag(string tag)
		{
			GameObject[] found = FindGameObjectsWithTag(tag);
			return found.Length > 0 ? found[0] : null;
		}
	}
}
