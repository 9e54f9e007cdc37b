// Stand-in for the Unity engine: Object, the base of every engine object (name, Instantiate, Destroy, fake null).
namespace UnityEngine
{
	public class Object
	{
		static int sNextID;

		string mName = "";
		internal int mInstanceID = ++sNextID;
		internal bool mDestroyed;

		public string name
		{
			get { return GetName(); }
			set { SetName(value); }
		}

		internal virtual string GetName() { return mName; }
		internal virtual void SetName(string value) { mName = value; }

		internal static int NextID() { return ++sNextID; }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
		public override bool Equals(object other) { return ReferenceEquals(this, other); }
		public override int GetHashCode() { return mInstanceID; }

		// Unity's fake null: a destroyed object compares equal to null.
		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.mDestroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static implicit operator bool(Object o) { return !IsNull(o); }

		public static Object Instantiate(Object original) { return Cloner.Clone(original); }

		public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original); }

		// The object goes at the end of the frame.
		public static void Destroy(Object obj)
		{
			if (!IsNull(obj)) PlayerLoop.ScheduleDestroy(obj);
		}

		public static void DestroyImmediate(Object obj) { PlayerLoop.DestroyNow(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target is Component ? ((Component)target).gameObject : target as GameObject;
			if (go != null) go.transform.root.gameObject.mDontDestroyOnLoad = true;
		}
	}
}
