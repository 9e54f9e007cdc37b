// Stand-in for the Unity engine: finds and calls scripts' magic methods and messages by name (cached per type).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Scripts
	{
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		static Dictionary<Type, Dictionary<string, MethodInfo[]>> sCache = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();
		static Dictionary<Type, Dictionary<string, MethodInfo>> sByCount = new Dictionary<Type, Dictionary<string, MethodInfo>>();

		// All methods of that name on the type and its bases, most derived first.
		static MethodInfo[] Methods(Type type, string name)
		{
			Dictionary<string, MethodInfo[]> byName;
			if (!sCache.TryGetValue(type, out byName))
			{
				byName = new Dictionary<string, MethodInfo[]>();
				sCache[type] = byName;
			}
			MethodInfo[] found;
			if (!byName.TryGetValue(name, out found))
			{
				List<MethodInfo> list = new List<MethodInfo>();
				for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					foreach (MethodInfo m in t.GetMethods(Flags))
					{
						if (m.Name == name && !m.IsGenericMethodDefinition) list.Add(m);
					}
				}
				found = list.ToArray();
				byName[name] = found;
			}
			return found;
		}

		internal static MethodInfo FindMethod(Type type, string name, int parameterCount)
		{
			Dictionary<string, MethodInfo> byKey;
			if (!sByCount.TryGetValue(type, out byKey))
			{
				byKey = new Dictionary<string, MethodInfo>();
				sByCount[type] = byKey;
			}
			string key = parameterCount == 0 ? name : name + "/" + parameterCount;
			MethodInfo found;
			if (byKey.TryGetValue(key, out found)) return found;
			foreach (MethodInfo m in Methods(type, name))
			{
				if (m.GetParameters().Length == parameterCount)
				{
					found = m;
					break;
				}
			}
			byKey[key] = found;
			return found;
		}

		// Calls a parameterless magic method if the script has one; exceptions are logged, as Unity does.
		internal static object Call(Component c, string name)
		{
			MethodInfo m = FindMethod(c.GetType(), name, 0);
			if (m == null) return null;
			try
			{
				return m.Invoke(c, null);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
			return null;
		}

		// Calls the method on every script of the object that has it; true when one had it.
		internal static bool Send(GameObject go, string name, object value)
		{
			bool received = false;
			foreach (Component c in go.mComponents.ToArray())
			{
				if (!(c is MonoBehaviour) || c.mDestroyed) continue;
				MethodInfo one = null, none = null;
				foreach (MethodInfo m in Methods(c.GetType(), name))
				{
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length == 1 && one == null && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value))) one = m;
					else if (ps.Length == 0 && none == null) none = m;
				}
				MethodInfo target = one ?? none;
				if (target == null) continue;
				received = true;
				try
				{
					target.Invoke(c, target == one ? new object[] { value } : null);
				}
				catch (TargetInvocationException e)
				{
					Debug.LogException(e.InnerException);
				}
			}
			return received;
		}
	}
}
