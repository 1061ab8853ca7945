// Test helper: each test gets a fresh engine scene and its own folder for saves.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Scene : IDisposable
{
	public static readonly string Root = FindRoot();
	protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "carl-tests-" + Guid.NewGuid().ToString("N"));

	protected Scene()
	{
		Engine.Reset();
		Debug.echo = false;
		Application.persistentDataPath = dataPath;
	}

	public virtual void Dispose()
	{
		Engine.Reset();
		if (Directory.Exists(dataPath)) Directory.Delete(dataPath, true);
	}

	protected static T Add<T>(string name) where T : Component { return new GameObject(name).AddComponent<T>(); }
	protected static T AddPrefab<T>(string name) where T : Component { return Engine.Prefab(name).AddComponent<T>(); }
	protected static void Frames(int count) { for (int i = 0; i < count; i++) Engine.Frame(); }
	protected static string Data(string file) { return Path.Combine(Root, "data", file); }

	static string FindRoot()
	{
		string dir = AppContext.BaseDirectory;
		while (!File.Exists(Path.Combine(dir, "Game.sln"))) dir = Path.GetDirectoryName(dir);
		return dir;
	}
}
