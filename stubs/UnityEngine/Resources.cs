// Stand-in for the Unity engine: Resources, placeholder prefabs from the prefab table and blank assets.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class Resources
	{
		// Paths are case-insensitive, as the engine's are.
		static Dictionary<string, Object> sLoaded = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
		static Dictionary<string, string> sTable;
		static Dictionary<string, string> sTablePaths;
		static Dictionary<string, List<string>> sTableNodes;
		static string sTablePath;
		static Dictionary<string, Type> sScripts = new Dictionary<string, Type>();

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		// A GameObject (or Object) is the path's placeholder prefab, a component is taken from it,
		// and any other asset type is a blank one (a TextAsset holds Resources/<path>.* if that exists).
		public static Object Load(string path, Type systemTypeInstance)
		{
			Type type = systemTypeInstance ?? typeof(Object);
			path = path.Replace('\\', '/').Trim('/');
			if (type == typeof(Object) || type == typeof(GameObject)) return Prefab(path);
			if (typeof(Component).IsAssignableFrom(type)) return Prefab(path).GetComponent(type);
			if (type == typeof(Texture)) type = typeof(Texture2D);
			if (type.IsAbstract) return null;
			string key = type.FullName + ":" + path;
			Object asset;
			if (sLoaded.TryGetValue(key, out asset)) return asset;
			if (type == typeof(TextAsset)) asset = new TextAsset(Name(path), ReadFile(path));
			else
			{
				asset = (Object)Activator.CreateInstance(type, true);
				asset.name = Name(path);
			}
			sLoaded[key] = asset;
			return asset;
		}

		public static void UnloadUnusedAssets() { }

		static string Name(string path) { return path.Substring(path.LastIndexOf('/') + 1); }

		// Resources/<path>.<any extension>, each part of the path matched without regard to case.
		static byte[] ReadFile(string path)
		{
			string dir = Path.Combine(Application.dataPath, "Resources");
			string[] parts = path.Split('/');
			for (int i = 0; i < parts.Length; i++)
			{
				if (!Directory.Exists(dir)) return new byte[0];
				string found = null;
				bool last = i == parts.Length - 1;
				foreach (string entry in last ? Directory.GetFiles(dir) : Directory.GetDirectories(dir))
				{
					string name = last ? Path.GetFileNameWithoutExtension(entry) : Path.GetFileName(entry);
					if (string.Equals(name, parts[i], StringComparison.OrdinalIgnoreCase)) found = entry;
				}
				if (found == null) return new byte[0];
				if (last) return File.ReadAllBytes(found);
				dir = found;
			}
			return new byte[0];
		}

		static GameObject Prefab(string path)
		{
			string key = "prefab:" + path;
			Object loaded;
			if (sLoaded.TryGetValue(key, out loaded)) return (GameObject)loaded;
			Dictionary<string, string> table = Table();
			string listed, script;
			// A prefab that no line lists takes its folder's "folder/*" line, if any, with * for its name.
			string line = path;
			if (!sTablePaths.ContainsKey(path) && path.Contains("/"))
			{
				string folder = path.Substring(0, path.LastIndexOf('/')) + "/*";
				if (sTablePaths.ContainsKey(folder)) line = folder;
			}
			GameObject go = new GameObject(Name(sTablePaths.TryGetValue(path, out listed) ? listed : path), false);
			go.mPlaceholder = true;
			// The scripts added while the prefab is built get their placeholder fill after its member values.
			List<Component> added = new List<Component>();
			Placeholders.sDeferred = added;
			try
			{
				if (table.TryGetValue(line, out script)) AddScript(go, script, path);
				List<string> tokens;
				if (sTableNodes.TryGetValue(line, out tokens))
				{
					if (line != path) tokens = tokens.ConvertAll(t => t.Replace("*", Name(path)));
					// Nodes, scripts, tags and states first, so that members and clicks find every script.
					foreach (string token in tokens) Apply(go, token, path, false);
					foreach (string token in tokens) Apply(go, token, path, true);
				}
			}
			finally
			{
				Placeholders.sDeferred = null;
			}
			foreach (Component c in added) Placeholders.FillFields(c);
			sLoaded[key] = go;
			return go;
		}

		const string Signs = ":#!+@";

		// One token: a node path, then parts that each start with a sign (see the table's header).
		static void Apply(GameObject root, string token, string prefab, bool members)
		{
			if (token.EndsWith("?"))
			{
				// A node the prefab doesn't hold: its parent makes none of that name on lookup.
				string absent = token.TrimEnd('?');
				int slash = absent.LastIndexOf('/');
				GameObject parent = slash < 0 ? root : Node(root.mTransform, absent.Substring(0, slash)).mGameObject;
				if (!members) (parent.mAbsent ??= new HashSet<string>()).Add(absent.Substring(slash + 1));
				return;
			}
			int start = token.IndexOfAny(Signs.ToCharArray());
			GameObject node = Node(root.mTransform, start < 0 ? token : token.Substring(0, start)).mGameObject;
			while (start >= 0)
			{
				int end = token.IndexOfAny(Signs.ToCharArray(), start + 1);
				char sign = token[start];
				string text = end < 0 ? token.Substring(start + 1) : token.Substring(start + 1, end - start - 1);
				start = end;
				if (members && sign == '+') SetMember(node, text, prefab);
				else if (members && sign == '@') Wire(node, text, prefab);
				else if (!members && sign == ':') AddScript(node, text, prefab);
				else if (!members && sign == '#') node.tag = text;
				else if (!members && sign == '!') node.SetActive(false);
			}
		}

		// "." is the node itself, a path that starts with "/" is from the prefab's root; other paths are found (and made) under it.
		static Transform Node(Transform from, string path)
		{
			if (path.StartsWith("/"))
			{
				// From the prefab's root.
				while (from.mParent != null) from = from.mParent;
				path = path.Length == 1 ? "." : path.Substring(1);
			}
			return path == "." ? from : from.Find(path);
		}

		// The node's script of that class, added if it has none.
		static Component AddScript(GameObject node, string name, string prefab)
		{
			Type type = FindScript(name);
			if (type == null)
			{
				Debug.LogError("prefabs.txt: no script class " + name + " for " + prefab);
				return null;
			}
			foreach (Component c in node.mComponents)
			{
				if (c.GetType() == type) return c;
			}
			return node.AddComponent(type);
		}

		// "Script.member=value": a field or property of the script, from the value's text.
		static void SetMember(GameObject node, string text, string prefab)
		{
			int eq = text.IndexOf('=');
			int dot = eq < 0 ? -1 : text.LastIndexOf('.', eq);
			Component c = dot > 0 ? AddScript(node, text.Substring(0, dot), prefab) : null;
			if (c == null)
			{
				Debug.LogError("prefabs.txt: bad member " + text + " in " + prefab);
				return;
			}
			string member = text.Substring(dot + 1, eq - dot - 1), value = text.Substring(eq + 1);
			try
			{
				for (Type t = c.GetType(); t != null; t = t.BaseType)
				{
					FieldInfo f = t.GetField(member, MemberFlags);
					if (f != null)
					{
						f.SetValue(c, Value(f.FieldType, value, node.mTransform));
						return;
					}
					PropertyInfo p = t.GetProperty(member, MemberFlags);
					if (p != null && p.CanWrite)
					{
						p.SetValue(c, Value(p.PropertyType, value, node.mTransform));
						return;
					}
				}
				Debug.LogError("prefabs.txt: " + c.GetType().Name + " has no member " + member + " in " + prefab);
			}
			catch (Exception e)
			{
				// A value the member's type cannot take (or a setter that throws) is reported; the prefab still loads.
				Debug.LogError("prefabs.txt: bad value " + text + " in " + prefab + ": " + (e.InnerException ?? e).Message);
			}
		}

		const BindingFlags MemberFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		// A node, its Transform or its component for engine types; comma-separated elements for arrays and lists.
		static object Value(Type type, string text, Transform node)
		{
			if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
			{
				Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
				string[] items = text.Length == 0 ? new string[0] : text.Split(',');
				Array array = Array.CreateInstance(element, items.Length);
				for (int i = 0; i < items.Length; i++) array.SetValue(Value(element, items[i], node), i);
				if (type.IsArray) return array;
				System.Collections.IList list = (System.Collections.IList)Activator.CreateInstance(type);
				foreach (object item in array) list.Add(item);
				return list;
			}
			if (type == typeof(GameObject)) return Node(node, text).mGameObject;
			if (type == typeof(Transform)) return Node(node, text);
			if (typeof(Component).IsAssignableFrom(type)) return Node(node, text).mGameObject.GetComponent(type);
			if (type == typeof(string)) return text;
			if (type.IsEnum) return Enum.Parse(type, text, true);
			if (type.IsClass)
			{
				// An entry of another class (an atlas's UISpriteData) is a new one named by the value.
				object entry = Activator.CreateInstance(type);
				type.GetField("name").SetValue(entry, text);
				return entry;
			}
			return Convert.ChangeType(text, type, System.Globalization.CultureInfo.InvariantCulture);
		}

		// "Script.Method": the node's UIButton runs Method of the Script on this node or the nearest above,
		// through an EventDelegate of target and method name, as a prefab's wiring is kept.
		static void Wire(GameObject node, string text, string prefab)
		{
			int dot = text.LastIndexOf('.');
			Type type = dot > 0 ? FindScript(text.Substring(0, dot)) : null;
			Component target = null;
			for (Transform t = node.mTransform; t != null && target == null && type != null; t = t.mParent)
			{
				foreach (Component c in t.mGameObject.mComponents)
				{
					if (type.IsInstanceOfType(c)) target = c;
				}
			}
			Type button = FindScript("UIButton");
			if (target == null || button == null)
			{
				Debug.LogError("prefabs.txt: no script for the click " + text + " in " + prefab);
				return;
			}
			object list = button.GetField("onClick").GetValue(node.GetComponent(button));
			Type delegateType = list.GetType().GetGenericArguments()[0];
			((System.Collections.IList)list).Add(Activator.CreateInstance(delegateType, target, text.Substring(dot + 1)));
		}

		// Application.dataPath/Resources/prefabs.txt: "path", "path RootScript" and tokens a line (see its
		// header); a line that starts with whitespace adds tokens to the prefab above; # starts a comment line.
		static Dictionary<string, string> Table()
		{
			string file = Path.Combine(Application.dataPath, "Resources", "prefabs.txt");
			if (sTable != null && sTablePath == file) return sTable;
			sTable = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			sTablePaths = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			sTableNodes = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
			sTablePath = file;
			if (!File.Exists(file)) return sTable;
			string listedPath = null;
			foreach (string raw in File.ReadAllLines(file))
			{
				string line = raw.Trim();
				if (line.Length == 0 || line.StartsWith("#")) continue;
				string[] parts = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
				int first = 0;
				if (!char.IsWhiteSpace(raw[0]))
				{
					listedPath = parts[0].Trim('/');
					sTablePaths[listedPath] = listedPath;
					first = 1;
					// The root's script: a plain class name, not a token.
					if (parts.Length > 1 && parts[1].IndexOfAny((Signs + "/").ToCharArray()) < 0)
					{
						sTable[listedPath] = parts[1];
						first = 2;
					}
				}
				if (listedPath == null) continue;
				List<string> tokens;
				if (!sTableNodes.TryGetValue(listedPath, out tokens)) sTableNodes[listedPath] = tokens = new List<string>();
				for (int i = first; i < parts.Length; i++) tokens.Add(parts[i]);
			}
			return sTable;
		}

		// A component class of that name in any loaded assembly.
		static Type FindScript(string name)
		{
			Type found;
			if (sScripts.TryGetValue(name, out found)) return found;
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try
				{
					types = assembly.GetTypes();
				}
				catch (ReflectionTypeLoadException e)
				{
					types = e.Types;
				}
				foreach (Type t in types)
				{
					if (t != null && (t.Name == name || t.FullName == name) && typeof(Component).IsAssignableFrom(t)) found = t;
				}
			}
			sScripts[name] = found;
			return found;
		}
	}
}
