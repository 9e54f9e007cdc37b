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
		static Dictionary<string, string[]> sTableNodes;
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
			GameObject go = new GameObject(Name(sTablePaths.TryGetValue(path, out listed) ? listed : path), false);
			go.mPlaceholder = true;
			if (table.TryGetValue(path, out script))
			{
				Type type = FindScript(script);
				if (type != null) go.AddComponent(type);
				else Debug.LogError("prefabs.txt: no script class " + script + " for " + path);
			}
			string[] nodes;
			if (sTableNodes.TryGetValue(path, out nodes))
			{
				foreach (string node in nodes)
				{
					int colon = node.LastIndexOf(':');
					Type type = colon > 0 ? FindScript(node.Substring(colon + 1)) : null;
					if (type != null) go.transform.Find(node.Substring(0, colon)).gameObject.AddComponent(type);
					else Debug.LogError("prefabs.txt: no script class for " + node + " in " + path);
				}
			}
			sLoaded[key] = go;
			return go;
		}

		// Application.dataPath/Resources/prefabs.txt: "path" or "path RootScript" a line, then any scripts
		// on nodes under the root as "node/path:Script"; # starts a comment line.
		static Dictionary<string, string> Table()
		{
			string file = Path.Combine(Application.dataPath, "Resources", "prefabs.txt");
			if (sTable != null && sTablePath == file) return sTable;
			sTable = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			sTablePaths = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			sTableNodes = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase);
			sTablePath = file;
			if (!File.Exists(file)) return sTable;
			foreach (string raw in File.ReadAllLines(file))
			{
				string line = raw.Trim();
				if (line.Length == 0 || line.StartsWith("#")) continue;
				string[] parts = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
				string listedPath = parts[0].Trim('/');
				sTablePaths[listedPath] = listedPath;
				if (parts.Length > 1) sTable[listedPath] = parts[1];
				if (parts.Length > 2) sTableNodes[listedPath] = parts[2..];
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
