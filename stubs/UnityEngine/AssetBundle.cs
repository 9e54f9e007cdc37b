// Stand-in for the Unity engine: AssetBundle, here a zip of text files loaded as TextAssets by entry name.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public class AssetBundle : Object
	{
		Dictionary<string, TextAsset> mAssets = new Dictionary<string, TextAsset>();

		// Null when the bytes are not a zip, as a bad bundle gives null in the engine.
		internal static AssetBundle FromBytes(byte[] bytes)
		{
			AssetBundle bundle = new AssetBundle();
			try
			{
				using (ZipArchive zip = new ZipArchive(new MemoryStream(bytes), ZipArchiveMode.Read))
				{
					foreach (ZipArchiveEntry entry in zip.Entries)
					{
						if (entry.Name.Length == 0) continue;
						MemoryStream data = new MemoryStream();
						using (Stream s = entry.Open()) s.CopyTo(data);
						string name = Path.GetFileNameWithoutExtension(entry.Name);
						bundle.mAssets[name] = new TextAsset(name, data.ToArray());
					}
				}
			}
			catch (InvalidDataException)
			{
				Debug.LogError("AssetBundle: the bytes are not a zip.");
				return null;
			}
			return bundle;
		}

		public Object Load(string name) { return Load(name, typeof(Object)); }

		public Object Load(string name, Type type)
		{
			TextAsset asset;
			if (mDestroyed || !mAssets.TryGetValue(name, out asset) || !type.IsAssignableFrom(typeof(TextAsset))) return null;
			return asset;
		}

		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects)
			{
				foreach (TextAsset asset in mAssets.Values) asset.mDestroyed = true;
			}
			mAssets.Clear();
			mDestroyed = true;
		}
	}
}
