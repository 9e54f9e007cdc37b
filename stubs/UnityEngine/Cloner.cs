// Stand-in for the Unity engine: Instantiate's deep copy of a hierarchy and its components' fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Cloner
	{
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		static Dictionary<Type, List<FieldInfo>> sFields = new Dictionary<Type, List<FieldInfo>>();

		internal static Object Clone(Object original)
		{
			if (original == null) throw new ArgumentException("Instantiate: the original is null or destroyed.");
			GameObject source = original is GameObject ? (GameObject)original : (original is Component ? ((Component)original).mGameObject : null);
			if (source == null)
			{
				// A copied object that is neither a GameObject nor a component, such as a
				// Material, is only a shallow member copy here: its list, array and object fields
				// still point at the original's values, whereas Unity copies the object's
				// serialized data into the new one.
				Object copy = (Object)original.GetType().GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
				copy.mInstanceID = Object.NextID();
				copy.name = original.name + "(Clone)";
				return copy;
			}

			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject root = CopyNode(source, null, map);
			root.name = source.name + "(Clone)";
			// The copy stands at the original's place in the world, with no parent.
			root.mTransform.localPosition = source.mTransform.position;
			root.mTransform.localRotation = source.mTransform.rotation;
			foreach (KeyValuePair<Object, Object> pair in map)
			{
				if (pair.Key is Component && !(pair.Key is Transform)) CopyFields((Component)pair.Key, (Component)pair.Value, map);
			}
			if (root.isLive) PlayerLoop.Propagate(root, true);
			return map[original];
		}

		static GameObject CopyNode(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(source.name, true);
			go.mActiveSelf = source.mActiveSelf;
			go.mPlaceholder = source.mPlaceholder;
			go.mAbsent = source.mAbsent;
			go.layer = source.layer;
			go.tag = source.tag;
			map[source] = go;
			Transform t = go.mTransform, st = source.mTransform;
			map[st] = t;
			if (parent != null)
			{
				t.mParent = parent;
				parent.mChildren.Add(t);
			}
			t.localPosition = st.localPosition;
			t.localRotation = st.localRotation;
			t.localScale = st.localScale;
			foreach (Component c in source.mComponents)
			{
				if (c is Transform || c.mDestroyed) continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.mGameObject = go;
				if (c is Behaviour) ((Behaviour)copy).mEnabled = ((Behaviour)c).mEnabled;
				go.mComponents.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in source.mTransform.mChildren)
			{
				if (!child.mGameObject.mDestroyed) CopyNode(child.mGameObject, t, map);
			}
			return go;
		}

		// The fields a copy takes: those of the script's own classes and of engine leaf types, not the
		// engine's bookkeeping; delegates, [NonSerialized] fields and dictionaries/sets keep the copy's own value.
		static List<FieldInfo> Fields(Type type)
		{
			List<FieldInfo> list;
			if (sFields.TryGetValue(type, out list)) return list;
			list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(Flags))
				{
					if (f.IsNotSerialized || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					if (typeof(IDictionary).IsAssignableFrom(f.FieldType) || IsSetLike(f.FieldType)) continue;
					list.Add(f);
				}
			}
			sFields[type] = list;
			return list;
		}

		static bool IsSetLike(Type t)
		{
			if (!t.IsGenericType) return false;
			Type d = t.GetGenericTypeDefinition();
			return d == typeof(HashSet<>) || d == typeof(Queue<>) || d == typeof(Stack<>) || d == typeof(Dictionary<,>);
		}

		static void CopyFields(Component source, Component copy, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo f in Fields(source.GetType()))
			{
				f.SetValue(copy, CopyValue(f.GetValue(source), map));
			}
			if (copy is Animation) ((Animation)copy).CopyStates((Animation)source);
		}

		static object CopyValue(object value, Dictionary<Object, Object> map)
		{
			if (value is Object)
			{
				Object mapped;
				return map.TryGetValue((Object)value, out mapped) ? mapped : value;
			}
			if (value is Array)
			{
				Array a = (Array)((Array)value).Clone();
				if (a.Rank == 1)
				{
					for (int i = 0; i < a.Length; i++) a.SetValue(CopyValue(a.GetValue(i), map), i);
				}
				return a;
			}
			if (value != null && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in (IList)value) list.Add(CopyValue(item, map));
				return list;
			}
			// A [Serializable] class of the game or the toolkit is copied with its fields, as the engine serializes it.
			if (value != null && value.GetType().IsClass && value.GetType().IsDefined(typeof(SerializableAttribute), false) && value.GetType().Assembly != typeof(object).Assembly)
			{
				object copy = value.GetType().GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(value, null);
				for (Type t = value.GetType(); t != null && t != typeof(object); t = t.BaseType)
				{
					foreach (FieldInfo f in t.GetFields(Flags)) f.SetValue(copy, CopyValue(f.GetValue(value), map));
				}
				return copy;
			}
			// A null field of a [Serializable] class stays null in the copy here, whereas Unity's
			// serializer gives such a field a new instance of its class.
			return value;
		}
	}
}
