// Test helper: each test gets a fresh engine scene and its own folder for saves, and fails on an exception the game logs.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Scene : IDisposable
{
	public static readonly string Root = FindRoot();
	protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "carl-tests-" + Guid.NewGuid().ToString("N"));
	readonly List<string> exceptions = new List<string>();

	protected Scene()
	{
		Engine.Reset();
		Debug.echo = false;
		Application.persistentDataPath = dataPath;
		Application.logMessageReceived += Record;
	}

	/// <summary>A test fails when the game logged an exception during it, its scene's end included.</summary>
	public virtual void Dispose()
	{
		Engine.Reset();
		AssetBundle.ClearRegisteredAssets();
		Application.logMessageReceived -= Record;
		if (Directory.Exists(dataPath)) Directory.Delete(dataPath, true);
		Assert.Empty(exceptions);
	}

	void Record(string condition, string stackTrace, LogType type) { if (type == LogType.Exception) exceptions.Add(condition); }

	protected static T Add<T>(string name) where T : Component { return new GameObject(name).AddComponent<T>(); }
	protected static T AddPrefab<T>(string name) where T : Component { return Engine.Prefab(name).AddComponent<T>(); }
	protected static void Frames(int count) { for (int i = 0; i < count; i++) Engine.Frame(); }
	protected static string Data(string file) { return Path.Combine(Root, "data", file); }

	protected static T Storage<T>(string file) where T : ImportableStorage
	{
		T storage = Add<T>(file);
		typeof(T).GetField("dataFileName").SetValue(storage, Data(file));
		storage.ImportData();
		return storage;
	}

	/// <summary>The challenges of the shared prefabs, then the mobile game, which loads the saved inventory.</summary>
	protected static PlayerInventory StartGame()
	{
		Storage<ChallengeStorage>("Challenges.csv");
		return Add<MobileGame>("Game").playerInventory;
	}

	/// <summary>The world bundle's prefabs, carrying what MobileGame.SetupGame reads; the other names load as blanks.</summary>
	protected static Cannon RegisterWorld()
	{
		Cannon cannon = Engine.Prefab("Cannon", WorldPrefab("BaseTile").transform).AddComponent<Cannon>();
		CameraLayout layout = WorldPrefab("MobileCameraLayout").AddComponent<CameraLayout>();
		layout.primaryCamera = layout.gameObject.AddComponent<Cinemachine.CinemachineVirtualCamera>();
		GameObject water = Engine.Prefab("Water", WorldPrefab("MobileBackgroundObjects").transform);
		water.layer = LayerMask.NameToLayer("Water");
		water.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Water"));
		JackpotEnding jackpot = WorldPrefab("JackpotCelebration").AddComponent<JackpotEnding>();
		jackpot.fireWorksBase = jackpot.cameraSetup = Engine.Prefab("Fireworks", jackpot.transform);
		jackpot.camera = jackpot.gameObject.AddComponent<Cinemachine.CinemachineVirtualCamera>();
		jackpot.cubeMapMaterial = new Material(Shader.Find("Skybox"));
		return cannon;
	}

	static GameObject WorldPrefab(string name)
	{
		GameObject prefab = Engine.Prefab(name);
		AssetBundle.RegisterAsset("world", name, prefab);
		return prefab;
	}

	static string FindRoot()
	{
		string dir = AppContext.BaseDirectory;
		while (!File.Exists(Path.Combine(dir, "Game.sln"))) dir = Path.GetDirectoryName(dir);
		return dir;
	}
}
