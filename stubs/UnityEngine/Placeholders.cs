// Stand-in for the Unity engine: placeholder prefab nodes, made on first lookup (see DESIGN.md "Prefabs and resources").
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Placeholders
	{
		// The scripts whose fields are being filled; a field of one of these types stays unset.
		static List<Type> sFilling = new List<Type>();
		// While a prefab is built from its table: the scripts added, filled once its member values are set.
		internal static List<Component> sDeferred;

		internal static GameObject MakeNode(Transform parent, string name)
		{
			GameObject go = new GameObject(name, parent.mGameObject.mInScene);
			go.mPlaceholder = true;
			go.layer = parent.mGameObject.layer;
			go.mTransform.SetParent(parent, false);
			return go;
		}

		// A component that GetComponent may add to a placeholder node.
		internal static bool CanAdd(Type type)
		{
			return typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !type.IsGenericTypeDefinition
				&& type != typeof(Transform) && type != typeof(Component) && type != typeof(Behaviour) && type != typeof(MonoBehaviour);
		}

		// The game's scripts (not the engine's or NGUI's own) get a child node for each unset public
		// field of a GameObject, Transform or component type, named after the field; unset public
		// strings, arrays and lists become empty.
		internal static void FillFields(Component c)
		{
			Type type = c.GetType();
			// Missing art is blank: a texture field of a placeholder's component holds a blank texture.
			for (Type t = type; t != null && t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.FieldType == typeof(Texture) && f.GetValue(c) == null) f.SetValue(c, new Texture2D());
				}
			}
			string assembly = type.Assembly.GetName().Name;
			if (!(c is MonoBehaviour) || assembly == "UnityEngine" || assembly == "NGUI") return;
			if (sDeferred != null)
			{
				sDeferred.Add(c);
				return;
			}
			sFilling.Add(type);
			try
			{
				foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
				{
					Type ft = f.FieldType;
					if (f.IsInitOnly || f.IsNotSerialized || f.GetValue(c) != null) continue;
					// A prefab's serialized strings, arrays and lists are empty, not null.
					if (ft == typeof(string)) f.SetValue(c, "");
					else if (ft.IsArray && ft.GetArrayRank() == 1) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
					else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(ft));
					bool isObject = ft == typeof(GameObject) || ft == typeof(Transform) || CanAdd(ft);
					if (!isObject || sFilling.Contains(ft)) continue;
					GameObject node = c.transform.Find(f.Name).mGameObject;
					if (ft == typeof(GameObject)) f.SetValue(c, node);
					else if (ft == typeof(Transform)) f.SetValue(c, node.mTransform);
					else f.SetValue(c, node.GetComponent(ft));
				}
			}
			finally
			{
				sFilling.RemoveAt(sFilling.Count - 1);
			}
		}
	}
}
