// Stand-in for the Unity engine: Application, the player's paths, settings and level loading.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		static string sDataPath = AppContext.BaseDirectory.TrimEnd('/', '\\');
		static string sPersistentDataPath = Path.Combine(Path.GetTempPath(), "UnityStandIn", "persistent");

		// Set by the host to the game's folder (the one holding Resources/ and StreamingAssets/).
		public static string dataPath
		{
			get { return sDataPath; }
			set { sDataPath = value.TrimEnd('/', '\\'); }
		}

		public static string streamingAssetsPath { get { return sDataPath + "/StreamingAssets"; } }

		// Where PlayerPrefs keeps its file; a host or test may point it elsewhere.
		public static string persistentDataPath
		{
			get { return sPersistentDataPath; }
			set { sPersistentDataPath = value.TrimEnd('/', '\\'); }
		}

		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static bool isPlaying { get { return true; } }
		public static int targetFrameRate { get; set; } = -1;

		// Set when the game called Quit; the host stops running frames.
		public static bool quitRequested { get; private set; }

		// The host's scene builder: called with the level's name after LoadLevel has cleared the old scene.
		public static Action<string> levelBuilder;

		public static void Quit() { quitRequested = true; }

		// Nothing is opened.
		public static void OpenURL(string url) { }

		// Loads at the end of the current frame, as Unity does.
		public static void LoadLevel(string name) { PlayerLoop.RequestLevel(name); }

		internal static void FinishLoadLevel(string name)
		{
			if (levelBuilder != null) levelBuilder(name);
		}
	}
}
