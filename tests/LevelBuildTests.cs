/*
 * Builds a small street twice from a fresh start and compares every transform's path, position and
 * rotation, so two starts from the same save must give the same layout. It then walks each
 * building's left and right floor spots, checking that floors stacked directly above one another
 * never share a filter bit and that floors were placed at all.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Floor = Alley.AlleyConfigEntry;

public class LevelBuildTests : Scene
{
	[Fact]
	public void SameSeedBuildsTheSameStreetAndMatchingFloorsNeverStack()
	{
		string[] first = StartAndBuildStreet();
		Engine.Reset();
		Random.InitState(1); // a restart begins from another random state
		string[] second = StartAndBuildStreet();
		Assert.Equal(first, second);
		Assert.Contains(first, s => s.Contains("(Clone)/Prop"));

		int placed = 0, ground = 0;
		foreach (Building b in Object.FindObjectsOfType<Building>())
			foreach (Transform[] side in new[] { b.leftFloorPos, b.rightFloorPos })
				for (int i = 0; i < side.Length; i++)
				{
					placed += side[i].childCount;
					// Filters 1, 2 or 3 are read from the child's name, and an empty spot counts
					// as 0. For example, 2 above 1 passes (2 & 1 = 0), while 3 above 1 fails (3 &
					// 1 = 1).
					if (i > 0) Assert.Equal(0, Filter(side[i - 1]) & Filter(side[i]));
					else ground += side[i].childCount;
				}
		// More than 8 placed floors and at least one on a ground spot show that the layout really
		// filled floors.
		Assert.True(placed > 8 && ground > 0);
	}

	// One start of the game: the scene, then one rebuild from the player's saved seed.
	static string[] StartAndBuildStreet()
	{
		Add<GradualCreator>("Creator");
		Add<GradualDestroyer>("Destroyer");
		StartGame();
		PrefabGrabBag bag = Add<PrefabGrabBag>("Bag");
		bag.prefabs.Add(AlleyPrefab("AlleyA"));
		bag.prefabs.Add(AlleyPrefab("AlleyB"));
		InitialTileLayoutConfig street = Add<InitialTileLayoutConfig>("Street");
		Transform left = Base(street, 0f), right = Base(street, 10f);
		Configurable.ConfigEntry[] buildings = { Entry(BuildingPrefab("Tall")), Entry(BuildingPrefab("Old")) };
		street.buildingConfigs = new[] { new InitialTileLayoutConfig.BuildingConfig { entries = buildings, baseTf = left }, new InitialTileLayoutConfig.BuildingConfig { entries = buildings, baseTf = right } };
		street.alleyConfigs = new[] { new InitialTileLayoutConfig.AlleyConfig { baseTf = Base(street, 5f), leftSideTf = left, rightSideTf = right } };
		street.alleyGrabBag = bag;

		bool done = false;
		MobileGame.Instance.StartLevelRebuild(() => done = true);
		// The rebuild gets up to 50 frames to call back. The GradualCreator and GradualDestroyer
		// added first are the objects the ground prefabs place props through.
		for (int i = 0; i < 50 && !done; i++) Engine.Frame();
		Assert.True(done);
		// Sorted so the comparison ignores the order FindObjectsOfType returns.
		return Object.FindObjectsOfType<Transform>().Select(t => Path(t) + t.position + t.rotation).OrderBy(s => s).ToArray();
	}

	static Transform Base(Component street, float x)
	{
		Transform t = new GameObject("Base" + x).transform;
		t.SetParent(street.transform);
		t.position = new Vector3(x, 0f, 0f);
		return t;
	}

	static GameObject BuildingPrefab(string name)
	{
		Building b = AddPrefab<Building>(name);
		// Eight spots per side, 2.27 units apart, so floor i sits at local height i * 2.27. For
		// example, floor 3 is at 6.81.
		b.leftFloorPos = Enumerable.Range(0, 8).Select(i => Spot(b, -1f, i)).ToArray();
		b.rightFloorPos = Enumerable.Range(0, 8).Select(i => Spot(b, 1f, i)).ToArray();
		return b.gameObject;
	}

	static Transform Spot(Building b, float x, int floor)
	{
		Transform t = Engine.Prefab("Floor" + floor, b.transform).transform;
		t.localPosition = new Vector3(x, floor * 2.27f, 0f);
		return t;
	}

	// Ground prefabs that place their props through GradualCreator; floor configs named after their filter bits.
	static GameObject AlleyPrefab(string name)
	{
		Alley alley = AddPrefab<Alley>(name);
		alley.groundPrefabs = new[] { Entry(Ground("Paved")), Entry(Ground("Dirt")) };
		// Each floor prefab is named "1", "2" or "3" after its filterType, and Filter parses the
		// number back from the clone's name.
		alley.floorConfigs = new[] { 1, 2, 3 }.Select(f => new Floor { prefab = Engine.Prefab(f.ToString()), filterType = (Floor.AlleyConfigType)f }).ToArray();
		return alley.gameObject;
	}

	static GameObject Ground(string name)
	{
		Configurable props = AddPrefab<Configurable>(name);
		props.entries = new[] { Entry(Engine.Prefab("Prop1")), Entry(Engine.Prefab("Prop2")) };
		// Only the first prop may turn, up to 360 degrees about y, so the sameness check also
		// covers random rotation.
		props.entries[0].maxRot = new Vector3(0f, 360f, 0f);
		return props.gameObject;
	}

	static Configurable.ConfigEntry Entry(GameObject prefab) { return new Configurable.ConfigEntry { prefab = prefab }; }
	/// <summary>
	/// Split('(')[0] strips the "(Clone)" suffix, so "2(Clone)" gives 2.
	/// </summary>
	static int Filter(Transform spot) { return spot.childCount == 0 ? 0 : int.Parse(spot.GetChild(0).name.Split('(')[0]); }
	static string Path(Transform t) { return t == null ? "" : Path(t.parent) + "/" + t.name; }
}
