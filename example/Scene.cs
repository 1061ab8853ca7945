// The mobile scene as the editor holds it: a GameVersionChooser with its shared and mobile prefabs,
// their inspector values and persistent listeners, and the prefabs the content server's bundles name.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Cinemachine;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

static partial class Scene
{
	/// <summary>
	/// Builds everything in a fixed order: the three prefab roots, then the world bundle's prefabs,
	/// then carl bundle assets for each inventory item, and last the chooser that lists the prefab
	/// roots.
	/// </summary>
	public static void Build(string data, string contentURL)
	{
		// Storages has to run before the loop below, because its ImportData calls fill the
		// InventoryStorage whose itemStorage the loop reads.
		GameObject managers = Managers(), storages = Storages(data), mobile = Mobile(contentURL);
		// Register keys each prefab by its name, so the BundleObject names in LoadScreen must
		// match the names given here to InitialTileLayout and BackgroundTraffic.
		Register("world", BaseTile(), CameraLayout(), Background(), Jackpot(), Birds(), Level(), Traffic());
		foreach (InventoryStorage.InventoryItem i in storages.GetComponent<InventoryStorage>().itemStorage)
		{
			// An item with an empty prefabName gets no model here, only its material and icon.
			if (i.prefabName != "")
			{
				GameObject item = P(i.prefabName);
				// With no mount point, the model is a child of the same name that holds a
				// SkinnedMeshRenderer; with a mount point, the item object itself holds a
				// MeshRenderer.
				if (i.prefabMountPoint == "") Add<SkinnedMeshRenderer>(P(i.prefabName, item)); else Add<MeshRenderer>(item);
				Register("carl", item);
			}
			if (i.materialName != "") Register("carl", Look(P(i.materialName), i.materialName));
			// Every item registers an icon sprite, whether or not it has a model or a material.
			AssetBundle.RegisterAsset("carl", i.iconName, new Sprite { name = i.iconName });
		}
		// The chooser is made after all bundle assets are registered. sharedPrefabs holds managers
		// and storages; mobileVersionPrefabs holds the mobile prefab and its load screen.
		GameVersionChooser chooser = new GameObject("GameVersionChooser").AddComponent<GameVersionChooser>();
		chooser.sharedPrefabs = new[] { managers, storages };
		chooser.mobileVersionPrefabs = new[] { mobile, LoadScreen() };
	}

	// Helpers: a prefab part, a component, a position, a label, a button wired to handlers.
	static GameObject P(string name, GameObject parent = null, bool active = true)
	{
		// A null parent passes no transform to Engine.Prefab. The active flag is set after
		// creation, so a part built with false starts hidden until a listener or script shows it.
		GameObject g = Engine.Prefab(name, parent == null ? null : parent.transform);
		g.SetActive(active);
		return g;
	}
	static T Add<T>(GameObject g) where T : Component { return g.AddComponent<T>(); }
	/// <summary>
	/// Returns the same object, so a position can be set inside a larger expression.
	/// </summary>
	static GameObject At(GameObject g, float x, float y, float z) { g.transform.localPosition = new Vector3(x, y, z); return g; }
	/// <summary>
	/// The Text goes on a new child called name, not on parent itself.
	/// </summary>
	static Text Label(GameObject parent, string name, string text) { Text t = Add<Text>(P(name, parent)); t.text = text; return t; }
	/// <summary>
	/// The label goes on a child named Text, and the calls are added as persistent listeners in the
	/// order given.
	/// </summary>
	static Button Btn(GameObject parent, string name, string label, params UnityAction[] calls)
	{
		GameObject g = P(name, parent);
		Button b = Add<Button>(g);
		Label(g, "Text", label);
		foreach (UnityAction call in calls) b.onClick.AddPersistentListener(call);
		return b;
	}
	/// <summary>
	/// Adds one SetActive(active) listener per object after any listeners already on the button,
	/// then returns the button for chaining.
	/// </summary>
	static Button Set(Button b, bool active, params GameObject[] objects)
	{
		foreach (GameObject g in objects) b.onClick.AddPersistentListener(g.SetActive, active);
		return b;
	}
	/// <summary>
	/// Hide listeners are added before show listeners, so when they run in order an object in both
	/// from and to ends up active.
	/// </summary>
	static Button Nav(GameObject parent, string name, string label, GameObject from, params GameObject[] to) { return Set(Set(Btn(parent, name, label), false, from), true, to); }
	/// <summary>
	/// 44100 samples on one channel at 44100 Hz make a one-second mono clip that carries only the
	/// name.
	/// </summary>
	static AudioClip Clip(string name) { return AudioClip.Create(name, 44100, 1, 44100, false); }
	static GameObject Fx(string name) { GameObject g = P(name); Add<ParticleSystem>(g); return g; }
	/// <summary>
	/// Each call makes a new Standard-shader material named after material.
	/// </summary>
	static GameObject Look(GameObject g, string material) { Add<MeshRenderer>(g).sharedMaterial = new Material(Shader.Find("Standard")) { name = material }; return g; }
	static void Register(string bundle, params GameObject[] prefabs) { foreach (GameObject p in prefabs) AssetBundle.RegisterAsset(bundle, p.name, p); }

	/// <summary>
	/// Builds the Managers object: the audio player and its storage, the gradual creator, destroyer
	/// and quality components, and a Score child that holds the arcade values and GameScore.
	/// </summary>
	static GameObject Managers()
	{
		GameObject m = P("Managers");
		Add<Audio>(m);
		AudioStorage sounds = Add<AudioStorage>(m);
		sounds.painSounds = Pool(P("PainSounds", m), "ouch", "oof");
		sounds.thudSounds = Pool(P("ThudSounds", m), "thud", "crunch");
		sounds.outroSounds = Add<OutroSoundChooser>(P("OutroSounds", m));
		// A single outro clip with an empty filter array.
		sounds.outroSounds.entries = new[] { new OutroSoundChooser.SoundEntry { clip = Clip("sad_trombone"), filters = new OutroSoundChooser.Filter[0] } };
		Add<GradualCreator>(m);
		Add<GradualDestroyer>(m);
		Add<AutoQualityAdjust>(m);
		GameObject score = P("Score", m);
		// AwningValue and BonusBuildingValue are the names that the alley floors' ScoringTrigger
		// configName fields use; no object built here uses AlleyValue.
		Add<ArcadeConfig>(score).configValues = new[] { ("AlleyValue", 25), ("AwningValue", 150), ("BonusBuildingValue", 1000) }
			.Select(v => new ArcadeConfig.ConfigValue { name = v.Item1, value = v.Item2 }).ToArray();
		Add<GameScore>(score);
		return m;
	}

	static AudioRenewablePool Pool(GameObject g, params string[] clips)
	{
		AudioRenewablePool pool = Add<AudioRenewablePool>(g);
		// Every clip in both pools gets group 2, the value AudioType gives Effect_Cannon_Hit, so
		// stopping that group stops pain and thud sounds alike.
		pool.clips = clips.Select(c => new Audio.AudioGroupClip { clip = Clip(c), group = 2 }).ToArray();
		return pool;
	}

	// Each storage imports its data file as the editor does, before the prefab is instantiated.
	static GameObject Storages(string data)
	{
		GameObject s = P("Storages");
		InventoryStorage items = Add<InventoryStorage>(s);
		// The CSV paths are absolute and built from the data folder that Build receives.
		items.dataFileName = Path.Combine(data, "Items.csv");
		items.defaultEquippedItems = new[] { "head_cap", "body_tshirt", "gloves_work", "boots_sneakers" };
		Add<ChallengeStorage>(s).dataFileName = Path.Combine(data, "Challenges.csv");
		Add<DailyRewardsStorage>(s).dataFileName = Path.Combine(data, "DailyRewards.csv");
		Add<StaminaLevelStorage>(s).dataFileName = Path.Combine(data, "StaminaLevels.csv");
		// Unlike the other storages, Consumables.csv is read here into a TextAsset, so a missing
		// file throws while the scene is built.
		Add<ConsumableStorage>(s).consumableCSVFile = new TextAsset(File.ReadAllText(Path.Combine(data, "Consumables.csv")));
		// Calls ImportData on each component of the object that is an ImportableStorage, after all
		// of their fields are set above.
		foreach (ImportableStorage storage in s.GetComponents<ImportableStorage>()) storage.ImportData();
		return s;
	}

	static GameObject LoadScreen()
	{
		// Only Checking starts active; Asking, Downloading and Error start hidden.
		GameObject l = P("LoadScreen");
		AssetBundleLoadScreen s = Add<AssetBundleLoadScreen>(l);
		s.checking = P("Checking", l);
		Label(s.checking, "Text", "Checking for new content...");
		s.asking = P("Asking", l, false);
		s.amountText = Label(s.asking, "Amount", "");
		// The Download and Retry buttons are kept in no field; the Skip and Exit buttons of both
		// panels are.
		Btn(s.asking, "Download", "Download", s.StartDownloading);
		s.askSkipButton = Btn(s.asking, "Skip", "Skip", s.SkipDownloading).gameObject;
		s.askExitButton = Btn(s.asking, "Exit", "Exit", s.Quit).gameObject;
		s.downloading = P("Downloading", l, false);
		Label(s.downloading, "Text", "Downloading...");
		s.error = P("Error", l, false);
		s.errorText = Label(s.error, "Message", "");
		Btn(s.error, "Retry", "Try again", s.StartLoading);
		s.errorSkipButton = Btn(s.error, "Skip", "Skip", s.SkipDownloading).gameObject;
		s.errorExitButton = Btn(s.error, "Exit", "Exit", s.Quit).gameObject;
		// These names must match what Build registers in the world bundle: InitialTileLayout from
		// Level and BackgroundTraffic from Traffic.
		s.immediatelyInstantiate = new[] { new AssetBundleLoadScreen.BundleObject { objectName = "InitialTileLayout", bundleName = "world" } };
		s.afterCreationImmediatelyInstantiate = new[] { new AssetBundleLoadScreen.BundleObject { objectName = "BackgroundTraffic", bundleName = "world" } };
		return l;
	}

	// Carl: the watched node Hips under Root carries the ragdoll's first Rigidbody; Root/Head is a mount point.
	static GameObject Carl(string name, bool ragdoll)
	{
		// Every Carl gets the same Root, Hips and Head parts, with Head 0.6 above Root; only the
		// ragdoll adds physics.
		GameObject carl = P(name), root = P("Root", carl), hips = P("Hips", root), head = At(P("Head", root), 0, 0.6f, 0);
		// The posing and celebration Carls stop here with an Animator and no Rigidbody, collider
		// or tag.
		if (!ragdoll) { Add<Animator>(carl); return carl; }
		carl.tag = "Player";
		Add<Rigidbody>(hips);
		Add<BoxCollider>(hips);
		Add<Rigidbody>(head);
		Add<SphereCollider>(head).radius = 0.25f;
		return carl;
	}

	// The world bundle's prefabs.
	static GameObject BaseTile()
	{
		// Muzzle is a child of Barrel, and Barrel a child of Cannon, so any rotation of Barrel
		// carries the spawn point with it.
		GameObject tile = P("BaseTile"), c = P("Cannon", tile), barrel = P("Barrel", c);
		Cannon cannon = Add<Cannon>(c);
		Add<Animator>(c);
		// The keyframes run from -10 at time 0 to 10 at time 1.5.
		Add<ProceduralPivotAnim>(barrel).zRot = new AnimationCurve(new Keyframe(0, -10), new Keyframe(1.5f, 10));
		cannon.spawnTf = At(P("Muzzle", barrel), 1, 1, 0).transform;
		// Euler(-40, 90, 0) points the muzzle's forward axis along +x and raises it 40 degrees,
		// giving about (0.77, 0.64, 0).
		cannon.spawnTf.localRotation = Quaternion.Euler(-40, 90, 0);
		cannon.firePower = 30;
		// VelocityChange is Unity's mass-independent force mode, so a firePower of 30 read in it
		// is a velocity change of 30 units per second.
		cannon.mode = ForceMode.VelocityChange;
		cannon.fireVoiceClips = new[] { Clip("carl_yahoo") };
		cannon.fireBoomClips = new[] { Clip("cannon_boom") };
		return tile;
	}

	static GameObject CameraLayout()
	{
		GameObject l = P("MobileCameraLayout");
		CameraLayout layout = Add<CameraLayout>(l);
		// FollowCam is the primary camera; CloseCam and StreetCam are the secondary cameras, in
		// that order.
		layout.primaryCamera = Add<CinemachineVirtualCamera>(P("FollowCam", l));
		layout.secondaryCameras = new[] { Add<CinemachineVirtualCamera>(P("CloseCam", l)), Add<CinemachineVirtualCamera>(P("StreetCam", l)) };
		layout.setPrimaryToLookAt = true;
		return l;
	}

	static GameObject Background()
	{
		// The harbor sits 2 below and 60 along z from the background root; the skyline gets no
		// position or component.
		GameObject bg = P("MobileBackgroundObjects"), water = At(P("Harbor", bg), 0, -2, 60);
		P("Skyline", bg);
		water.layer = LayerMask.NameToLayer("Water");
		Look(water, "water").GetComponent<MeshRenderer>().sharedMaterial.SetColor(Shader.PropertyToID("_DiffuseColor"), new Color(0.1f, 0.3f, 0.5f));
		return bg;
	}

	static GameObject Jackpot()
	{
		GameObject j = P("JackpotCelebration");
		JackpotEnding ending = Add<JackpotEnding>(j);
		// The camera setup, fireworks and bonus sign start hidden; the jump trail is built by Fx
		// without a parent.
		ending.cameraSetup = P("CameraSetup", j, false);
		ending.camera = Add<CinemachineVirtualCamera>(P("JackpotCam", ending.cameraSetup));
		ending.fireWorksBase = P("Fireworks", j, false);
		Add<ParticleSystem>(ending.fireWorksBase);
		ending.bonusSignPrefab = P("BonusSign", j, false);
		Add<TextMesh>(ending.bonusSignPrefab).text = "JACKPOT!";
		// A single center point, 25 above the celebration root.
		ending.centerPoint = new List<Transform> { At(P("Sky", j), 0, 25, 0).transform };
		ending.jumpParticlesPrefab = Fx("JumpTrail");
		ending.cubeMapMaterial = new Material(Shader.Find("Skybox/Cubemap")) { name = "sky" };
		ending.jackpotAudioClip = Clip("jackpot_fanfare");
		return j;
	}

	static GameObject Birds() { GameObject b = P("BirdManager"); Add<BirdManager>(b); return b; }

	static GameObject Traffic()
	{
		GameObject t = P("BackgroundTraffic");
		RandomBackgroundTraffic traffic = Add<RandomBackgroundTraffic>(t);
		// Taxi is built without a parent rather than under BackgroundTraffic, and it is the only
		// vehicle listed.
		traffic.allVehiclePrefabs = new[] { P("Taxi") };
		// One start point, at (-90, 0, 40) under the traffic root.
		traffic.trafficStartPoints = new[] { At(P("Avenue", t), -90, 0, 40).transform };
		return t;
	}

	// The level: two buildings with four floors a side, the alley between them filled with scoring floors.
	static GameObject Level()
	{
		// Building, and later Alley, are built without a parent; the level refers to them only
		// through its configs and grab bag.
		GameObject level = P("InitialTileLayout"), building = P("Building");
		InitialTileLayoutConfig layout = Add<InitialTileLayoutConfig>(level);
		Building floors = Add<Building>(building);
		// The west floors sit at x -2 and the east floors at x 2 inside the building.
		floors.leftFloorPos = Floors(building, "WestFloor", -2);
		floors.rightFloorPos = Floors(building, "EastFloor", 2);
		Transform left = At(P("LeftLot", level), -5, 0, 0).transform, right = At(P("RightLot", level), 5, 0, 0).transform;
		// Both lots, at x -5 and 5, use the same building prefab as their only entry.
		layout.buildingConfigs = new[] { left, right }.Select(t => new InitialTileLayoutConfig.BuildingConfig
			{ baseTf = t, entries = new[] { new Configurable.ConfigEntry { prefab = building } } }).ToArray();
		// The alley lot gets no position and names the two building lots as its sides.
		layout.alleyConfigs = new[] { new InitialTileLayoutConfig.AlleyConfig { baseTf = P("AlleyLot", level).transform, leftSideTf = left, rightSideTf = right } };
		GameObject alley = P("Alley");
		Alley fill = Add<Alley>(alley);
		fill.groundPrefabs = new Configurable.ConfigEntry[0];
		// Awning has weight 3 and BonusSign weight 1; Floor gives both a minHeight of -1.
		fill.floorConfigs = new[] { Floor("Awning", "AwningValue", 3), Floor("BonusSign", "BonusBuildingValue", 1) };
		// The grab bag gets the alley as its default and also adds it to its prefab list.
		layout.alleyGrabBag = Add<PrefabGrabBag>(level);
		layout.alleyGrabBag.defaultPrefab = alley;
		layout.alleyGrabBag.prefabs.Add(alley);
		return level;
	}

	// Floors 2.27 apart; a floor's 2-unit trigger touches no other.
	static Transform[] Floors(GameObject building, string name, float x)
	{
		// For i from 0 to 3 the floors sit at y 2, 4.27, 6.54 and 8.81, named for example
		// WestFloor0 to WestFloor3.
		return Enumerable.Range(0, 4).Select(i => At(P(name + i, building), x, 2 + i * 2.27f, 0).transform).ToArray();
	}

	static Alley.AlleyConfigEntry Floor(string name, string value, float weight)
	{
		GameObject g = P(name);
		// A 2-unit cube trigger with no offset, so it reaches 1 unit each way from the floor's
		// origin.
		BoxCollider box = Add<BoxCollider>(g);
		box.isTrigger = true;
		box.size = Vector3.one * 2;
		Add<ScoringTrigger>(g).configName = value;
		// The label shows the prefab name and the config name, for example Awning (AwningValue).
		Add<TextMesh>(g).text = name + " (" + value + ")";
		return new Alley.AlleyConfigEntry { displayName = name, prefab = g, weight = weight, minHeight = -1 };
	}
}
