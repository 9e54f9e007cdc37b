// The host's part: plays the Unity player for the game. It builds what the first scene holds, runs
// frames, and takes typed commands on standard input (show, click PATH, type PATH TEXT, wait SECONDS, quit).
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using UnityEngine;

static class Program
{
	const float FrameTime = 1f / 60f;

	static GameObject sRoot;

	static int Main(string[] args)
	{
		Application.dataPath = args.Length > 0 ? Path.GetFullPath(args[0]) : FindGameFolder();
		Application.levelBuilder = name => BuildScene();
		BuildScene();

		BlockingCollection<string> commands = new BlockingCollection<string>();
		Thread reader = new Thread(() =>
		{
			string line;
			while ((line = Console.In.ReadLine()) != null) commands.Add(line);
			commands.Add("quit");
		});
		reader.IsBackground = true;
		reader.Start();

		Stopwatch clock = Stopwatch.StartNew();
		double waitUntil = 0;
		while (!Application.quitRequested)
		{
			string command;
			if (clock.Elapsed.TotalSeconds >= waitUntil && commands.TryTake(out command))
			{
				if (!Run(command.Trim(), ref waitUntil, clock.Elapsed.TotalSeconds)) break;
				Console.Out.Flush();
			}
			PlayerLoop.RunFrame(FrameTime);
			Thread.Sleep((int)(FrameTime * 1000));
		}
		return 0;
	}

	// The folder that holds the game's Resources and StreamingAssets: src/ beside the host.
	static string FindGameFolder()
	{
		string dir = AppContext.BaseDirectory;
		while (dir != null && !Directory.Exists(Path.Combine(dir, "src", "Resources"))) dir = Path.GetDirectoryName(dir);
		return dir == null ? Directory.GetCurrentDirectory() : Path.Combine(dir, "src");
	}

	// What the first scene holds: a UIRoot (with its UIPanel, as NGUI's root has) and its UICamera, and the Index that starts the game.
	internal static void BuildScene()
	{
		sRoot = new GameObject("UI Root");
		sRoot.AddComponent<UIRoot>();
		sRoot.AddComponent<UIPanel>();
		GameObject camera = new GameObject("Camera");
		camera.transform.parent = sRoot.transform;
		camera.AddComponent<Camera>();
		camera.AddComponent<UICamera>();
		GameObject index = new GameObject("Index");
		index.AddComponent<Index>().isObb = false;
	}

	static bool Run(string command, ref double waitUntil, double now)
	{
		string[] parts = command.Split(new char[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
		if (parts.Length == 0) return true;
		switch (parts[0])
		{
			case "quit":
				return false;
			case "show":
				Show(sRoot.transform, "");
				break;
			case "wait":
				float seconds;
				if (parts.Length > 1 && float.TryParse(parts[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out seconds))
					waitUntil = now + seconds;
				else
					Console.WriteLine("usage: wait SECONDS");
				break;
			case "click":
			case "type":
				GameObject target = parts.Length > 1 ? Find(parts[1]) : null;
				if (target == null)
				{
					Console.WriteLine("no active node " + (parts.Length > 1 ? parts[1] : ""));
				}
				else if (parts[0] == "click")
				{
					UICamera.Click(target);
				}
				else
				{
					UIInput input = target.GetComponent<UIInput>();
					if (input == null) Console.WriteLine("no UIInput on " + parts[1]);
					else input.value = parts.Length > 2 ? parts[2] : "";
				}
				break;
			default:
				Console.WriteLine("commands: show, click PATH, type PATH TEXT, wait SECONDS, quit");
				break;
		}
		return true;
	}

	// An active node by its path under the UI root, without making nodes that are not there.
	// A name may end in [N] to pick the N-th (from 0) of the active siblings of that name.
	internal static GameObject Find(string path)
	{
		Transform node = sRoot.transform;
		foreach (string part in path.Trim('/').Split('/'))
		{
			string name = part;
			int index = 0;
			int open = part.LastIndexOf('[');
			if (open > 0 && part.EndsWith("]") && int.TryParse(part.Substring(open + 1, part.Length - open - 2), out index) && !HasChild(node, part))
				name = part.Substring(0, open);
			else
				index = 0;
			Transform next = null;
			for (int i = 0; i < node.childCount && next == null; i++)
			{
				Transform child = node.GetChild(i);
				if (child.name == name && child.gameObject.activeSelf && index-- == 0) next = child;
			}
			if (next == null) return null;
			node = next;
		}
		return node.gameObject;
	}

	static bool HasChild(Transform node, string name)
	{
		for (int i = 0; i < node.childCount; i++)
		{
			if (node.GetChild(i).name == name) return true;
		}
		return false;
	}

	// One active node a line: its path under the root and what its widgets show; where active
	// siblings share a name, each gets its index among them ([0], [1], ...), as Find takes it.
	static void Show(Transform node, string path)
	{
		for (int i = 0; i < node.childCount; i++)
		{
			Transform child = node.GetChild(i);
			if (!child.gameObject.activeSelf) continue;
			int index = 0, count = 0;
			for (int j = 0; j < node.childCount; j++)
			{
				Transform other = node.GetChild(j);
				if (other.name != child.name || !other.gameObject.activeSelf) continue;
				if (j < i) index++;
				count++;
			}
			string name = count > 1 ? child.name + "[" + index + "]" : child.name;
			string childPath = path.Length == 0 ? name : path + "/" + name;
			StringBuilder line = new StringBuilder(childPath);
			foreach (Component c in child.GetComponents<Component>()) Describe(c, line);
			Console.WriteLine(line);
			Show(child, childPath);
		}
	}

	static void Describe(Component c, StringBuilder line)
	{
		if (c is UILabel) line.Append(" [label \"" + ((UILabel)c).text + "\"]");
		else if (c is UISprite) line.Append(" [sprite " + ((UISprite)c).spriteName + "]");
		else if (c is UIInput) line.Append(" [input \"" + ((UIInput)c).value + "\"]");
		else if (c is UIToggle) line.Append(" [toggle " + (((UIToggle)c).value ? "on" : "off") + "]");
		else if (c is UIButton) line.Append(((UIButton)c).isEnabled ? " [button]" : " [button disabled]");
		else if (c is UIProgressBar) line.Append(" [value " + ((UIProgressBar)c).value + "]");
		else if (c is MonoBehaviour && !(c is UIWidget)) line.Append(" [" + c.GetType().Name + "]");
	}
}
