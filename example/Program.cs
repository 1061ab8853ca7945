// The host: builds the mobile scene (Scene*.cs), runs its frames in real time and reads commands on
// standard input. Everything else it prints is the game's log.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Object = UnityEngine.Object;

static class Program
{
	static readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();

	static void Main()
	{
		string root = AppContext.BaseDirectory;
		while (!File.Exists(Path.Combine(root, "Game.sln"))) root = Path.GetDirectoryName(root);
		Application.persistentDataPath = Setting("CARL_DATA", Path.GetFullPath("save"));
		ProductCatalog.path = Path.Combine(root, "data", "IAPProductCatalog.json");
		Debug.echo = true;
		Scene.Build(Path.Combine(root, "data"), Setting("CARL_CONTENT_URL", "http://127.0.0.1:8000"));
		for (string line; !Engine.quitRequested && (line = Console.ReadLine()) != null;)
		{
			string[] cmd = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
			if (cmd.Length == 0 || cmd[0].StartsWith("#")) continue;
			Console.WriteLine("> " + line.Trim());
			string arg = cmd.Length > 1 ? cmd[1].Trim() : "";
			if (cmd[0] == "quit") break;
			else if (cmd[0] == "wait") Wait(float.Parse(arg, CultureInfo.InvariantCulture));
			else if (cmd[0] == "click") Click(arg);
			else if (cmd[0] == "type") Input.Type(arg);
			else if (cmd[0] == "show") Show(arg);
			else Console.WriteLine("commands: wait SECONDS | click PATH | type TEXT | show [PART OF PATH] | quit");
		}
		Engine.Shutdown();
	}

	static string Setting(string name, string fallback) { return Environment.GetEnvironmentVariable(name) ?? fallback; }

	// Frames of Engine.frameTime, each started no sooner than its time on the wall clock.
	static void Wait(float seconds)
	{
		float end = Time.time + seconds - Engine.frameTime * 0.5f;
		double due = clock.Elapsed.TotalSeconds;
		while (Time.time < end && !Engine.quitRequested)
		{
			Engine.Frame();
			due += Engine.frameTime;
			double ahead = due - clock.Elapsed.TotalSeconds;
			if (ahead > 0) Thread.Sleep(TimeSpan.FromSeconds(ahead));
		}
	}

	// Invokes the onClick of the active Button whose path is PATH or ends with "/PATH".
	static void Click(string path)
	{
		Transform[] all = Object.FindObjectsOfType<Transform>();
		Transform t = all.FirstOrDefault(x => PathOf(x) == path) ?? all.FirstOrDefault(x => PathOf(x).EndsWith("/" + path));
		Button button = t == null ? null : t.GetComponent<Button>();
		if (button == null || !button.isActiveAndEnabled) { Console.WriteLine("no active button at " + path); return; }
		try { button.onClick.Invoke(); }
		catch (Exception e) { Debug.LogException(e); }
	}

	// Every active Text and TextMesh, or those whose path contains the given part.
	static void Show(string part)
	{
		foreach (Transform t in Object.FindObjectsOfType<Transform>().Where(x => PathOf(x).Contains(part)))
		{
			Text text = t.GetComponent<Text>();
			TextMesh mesh = t.GetComponent<TextMesh>();
			string shown = text != null && text.isActiveAndEnabled ? text.text : mesh != null ? mesh.text : null;
			if (shown != null) Console.WriteLine("  " + PathOf(t) + ": " + shown.Replace("\n", " / "));
		}
	}

	// Names from the root down; a name its siblings share gets its index among them, e.g. "Item[2]".
	static string PathOf(Transform t)
	{
		if (t.parent == null) return t.name;
		Transform[] same = t.parent.Cast<Transform>().Where(s => s.name == t.name).ToArray();
		return PathOf(t.parent) + "/" + t.name + (same.Length > 1 ? "[" + Array.IndexOf(same, t) + "]" : "");
	}
}
