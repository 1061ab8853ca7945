/*
 * Tests background world behaviours under seeded randomness and simulated time. Covered are bird
 * spawners and a waypoint flock, traffic, a random skybox with matching fog, spinning and pivoting
 * objects, random flips, rotations, scales and spawns, a soda machine, a mouth chooser, sprite
 * fades and ticket arrows. Stage supplies helpers for finding spawned clones, building inactive
 * components, placing points and comparing vectors within 0.01.
 */
using System.Linq;
using UnityEngine;
using UnityStandardAssets.Utility;
using Xunit;

public abstract class Stage : Scene
{
	/// <summary>
	/// Unity names instantiated copies with a (Clone) suffix, so only spawned objects match and the
	/// prefab itself does not.
	/// </summary>
	protected static GameObject[] Clones(string name) { return Object.FindObjectsOfType<Transform>().Where(t => t.name == name + "(Clone)").Select(t => t.gameObject).ToArray(); }
	/// <summary>
	/// The object is inactive before the component is added, so Awake and OnEnable wait until the
	/// test sets fields and activates it.
	/// </summary>
	protected static T Off<T>(string name) where T : Component { GameObject g = new GameObject(name); g.SetActive(false); return g.AddComponent<T>(); }
	protected static Transform Point(float x, float y, float z) { Transform t = new GameObject("Point").transform; t.position = new Vector3(x, y, z); return t; }
	protected static void Near(Vector3 expected, Vector3 actual) { Assert.True((expected - actual).magnitude < 0.01f); }
}

public class WorldLifeTests : Stage
{
	[Fact]
	public void BirdsFillTheSkyAndGoPastSeventy()
	{
		// Seed 1 fixes spawn positions and timing so the counts below repeat on every run.
		Random.InitState(1);
		BirdController birds = Add<BirdController>("Birds");
		birds.spawnPos = Point(10, 20, 0);
		birds.birdPrefab = Engine.Prefab("Bird");
		birds.minBirdSpawnRate = birds.maxBirdSpawnRate = 1f;
		Engine.Frame();
		birds.StartSpawningBirds();
		GameObject[] first = Clones("Bird");
		// StartSpawningBirds places six at once, and the first five lie between x 10 and 55.
		Assert.Equal(6, first.Length);
		Assert.All(first.Take(5), b => Assert.InRange(b.transform.position.x, 10f, 55f));
		first[0].transform.position = new Vector3(70, 20, 0);
		Engine.Run(1.1f);
		// A bird moved to x 70 is removed within 1.1 s.
		Assert.True(first[0] == null);
		Engine.Run(10f);
		// After ten more simulated seconds exactly ten birds exist.
		Assert.Equal(10, Clones("Bird").Length);
	}

	[Fact]
	public void BirdsFlyRoundACircuitThenGo()
	{
		WaypointCircuit circuit = Add<WaypointCircuit>("Circuit");
		circuit.Waypoints = new[] { Point(0, 5, 0), Point(10, 5, 0) };
		GameObject prefab = Engine.Prefab("Bird");
		prefab.AddComponent<PhysicsWaypointFollower>();
		BirdManager manager = Add<BirdManager>("Manager");
		manager.paths = new[] { circuit };
		manager.birdPrefabs = new[] { prefab };
		// Equal min and max rates remove randomness from spawn timing, and only the first bird is
		// followed.
		manager.minSpawnRate = manager.maxSpawnRate = 10f;
		Engine.Frame();
		GameObject bird = Clones("Bird")[0];
		Engine.Run(0.5f);
		// Half a second in, the bird is near x 5, midway between the waypoints; by 2.1 s it has
		// been removed.
		Assert.InRange(bird.transform.position.x, 4.5f, 5.5f);
		Engine.Run(1.6f);
		Assert.True(bird == null);
	}

	[Fact]
	public void CarsDriveUntilPastAHundred()
	{
		RandomBackgroundTraffic traffic = Add<RandomBackgroundTraffic>("Traffic");
		// The 90 degree turn about y makes cars drive along +x, so a car starting at 95 reaches
		// 100.17 after 1 s.
		traffic.transform.rotation = Quaternion.Euler(0, 90, 0);
		traffic.allVehiclePrefabs = new[] { Engine.Prefab("Car") };
		traffic.trafficStartPoints = new[] { Point(95, 0, 0) };
		traffic.minSpawnRate = traffic.maxSpawnRate = 1f;
		Engine.Frame();
		GameObject car = Clones("Car")[0];
		Engine.Run(1f);
		Near(new Vector3(100.17f, 0, 0), car.transform.position);
		Engine.Run(1.1f);
		Assert.True(car == null);
		// Once the first car passes 100 it is gone, and a new car has started near x 95.
		Assert.InRange(Clones("Car")[0].transform.position.x, 95f, 96f);
	}

	[Fact]
	public void SkyboxAndFogComeFromOneIndex()
	{
		// With seed 4, twelve picks must land on both skyboxes; each CLEAN_UP_CONFIGURABLES
		// message triggers a new pick.
		Random.InitState(4);
		Material[] skies = { new Material(Shader.Find("A")), new Material(Shader.Find("B")) };
		RandomSkybox sky = Off<RandomSkybox>("Sky");
		sky.skyboxMat = skies;
		sky.gameObject.SetActive(true);
		int[] seen = new int[2];
		for (int i = 0; i < 12; i++)
		{
			int index = System.Array.IndexOf(skies, RenderSettings.skybox);
			seen[index]++;
			// Fog red follows the same index: 246/255 for the second material and 163/255 for the
			// first.
			Assert.Equal(index == 1 ? 246 / 255f : 163 / 255f, RenderSettings.fogColor.r);
			Dispatcher.Dispatch(Dispatcher.Messages.CLEAN_UP_CONFIGURABLES);
		}
		Assert.DoesNotContain(0, seen);
	}

	[Fact]
	public void SpinnersTurnAtTheirRates()
	{
		Spinner spinner = Add<Spinner>("Spinner");
		rotateConstantLocal turner = Add<rotateConstantLocal>("Turner");
		turner.EulerSpeed = new Vector3(0, 10, 0);
		ProceduralPivotAnim pivot = Add<ProceduralPivotAnim>("Pivot");
		pivot.zRot = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 30));
		Engine.Run(1f);
		Assert.Equal(15f, spinner.transform.eulerAngles.z, 0.01f);
		Assert.Equal(30f, turner.transform.eulerAngles.y, 0.01f);
		Assert.Equal(23.52f, pivot.transform.eulerAngles.z, 0.01f);
		// Pause and Resume bracket a simulated second; the later readings show where the curve
		// continues afterwards.
		pivot.Pause();
		Engine.Run(1f);
		pivot.Resume();
		Engine.Run(1f);
		Assert.Equal(30f, pivot.transform.eulerAngles.z, 0.01f);
		Engine.Run(1f);
		Assert.Equal(0.84f, pivot.transform.eulerAngles.z, 0.01f);
	}

	[Fact]
	public void RandomPicksStayWithinTheirChoices()
	{
		Random.InitState(5);
		// Eight flips with seed 5 give at least one flipped object, with negative z scale and a
		// 180 degree y turn.
		ChanceFlip[] flips = Enumerable.Range(0, 8).Select(i => Add<ChanceFlip>("Flip")).ToArray();
		ChooseRandomRotation turn = Add<ChooseRandomRotation>("Turn");
		turn.rotations = new[] { new Vector3(0, 90, 0), new Vector3(0, 0, 45) };
		SetRandomScale scale = Off<SetRandomScale>("Scale");
		scale.scaleMin = Vector3.one;
		scale.scaleMax = 2 * Vector3.one;
		scale.useScaleHeight = scale.useScaleWidth = true;
		SpawnRandomGameObject spawner = Off<SpawnRandomGameObject>("Spawner");
		spawner.allObjects = new[] { Engine.Prefab("Crate"), Engine.Prefab("Barrel") };
		spawner.allPositions = new[] { Point(1, 0, 0), Point(2, 0, 0), Point(3, 0, 0) };
		scale.gameObject.SetActive(true);
		spawner.gameObject.SetActive(true);
		Engine.Frame();
		Assert.Contains(flips, f => f.transform.localScale.z < 0);
		Assert.All(flips, f => Assert.Equal(f.transform.localScale.z < 0 ? 180f : 0f, f.transform.eulerAngles.y, 0.01f));
		Assert.Contains(turn.rotations, r => Quaternion.Euler(r) == turn.transform.rotation);
		Vector3 s = scale.transform.localScale;
		Assert.InRange(s.x, 1f, 2f);
		// With both height and width scaling, y follows x at the fixed factor 0.5625.
		Assert.Equal(s.x * 0.5625f, s.y);
		// Each spawn position receives one child placed at its own location.
		Assert.All(spawner.allPositions, p => Near(p.position, p.GetChild(0).position));
	}

	[Fact]
	public void SodaMachineThrowsTwelveCans()
	{
		GameObject can = Engine.Prefab("Can");
		can.AddComponent<Rigidbody>();
		SodaMachineMayhem machine = Add<SodaMachineMayhem>("Soda");
		machine.sodaCan = can;
		machine.mode = ForceMode.VelocityChange;
		machine.localForce = new Vector3(0, 0, 2);
		machine.transform.position = Vector3.up;
		machine.transform.rotation = Quaternion.Euler(0, 90, 0);
		Engine.Run(10f);
		Rigidbody[] cans = Object.FindObjectsOfType<Rigidbody>();
		Assert.Equal(12, cans.Length);
		// Ten seconds produce twelve cans. localForce (0,0,2) under the 90 degree y turn becomes
		// world velocity (2,0,0) with VelocityChange.
		Assert.All(cans, c => Near(new Vector3(2, 0, 0), c.velocity));
	}

	[Fact]
	public void OneMouthShowsAndSlowClosesIt()
	{
		Random.InitState(6);
		RandomMouthChooser face = Add<RandomMouthChooser>("Face");
		face.mouths = new[] { new GameObject("A"), new GameObject("B"), new GameObject("C") };
		// closedMouthIdx lies beyond the three mouths; after 0.6 s only the last mouth stays
		// active.
		face.closedMouthIdx = 7;
		Engine.Frame();
		Assert.Single(face.mouths, m => m.activeSelf);
		Engine.Run(0.6f);
		Assert.Equal(new[] { false, false, true }, face.mouths.Select(m => m.activeSelf));
	}

	[Fact]
	public void SpriteFadesOutOrIn()
	{
		SpriteRenderer sprite = Off<SpriteRenderer>("Sprite");
		SpriteFadeInOrOut fade = sprite.gameObject.AddComponent<SpriteFadeInOrOut>();
		fade.fadeOutDelay = 1f;
		fade.flipFlop = true;
		// Toggling the object restarts the fade. The first pass goes from 1 to 0 after the 1 s
		// delay; with flipFlop cleared, the second goes from about 0.5 at 0.5 s up to 1.
		for (int i = 0; i < 2; i++)
		{
			fade.gameObject.SetActive(false);
			fade.gameObject.SetActive(true);
			Engine.Run(0.5f);
			Assert.InRange(sprite.color.a, 1f - 0.6f * i, 1f - 0.4f * i);
			Engine.Run(1.6f);
			Assert.Equal(i, sprite.color.a);
			fade.flipFlop = false;
		}
	}

	/// <summary>
	/// Each arrow starts at y 15 with its own material so alpha can be read per arrow.
	/// </summary>
	static MoveTicketArrows Arrows(Transform root)
	{
		GameObject g = new GameObject("Arrow");
		g.transform.SetParent(root);
		g.transform.position = new Vector3(0, 15, 0);
		g.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Arrow"));
		MoveTicketArrows move = g.AddComponent<MoveTicketArrows>();
		move.objectTransform = g.transform;
		return move;
	}

	/// <summary>
	/// Flattens each arrow into its y position and material alpha, in argument order.
	/// </summary>
	static float[] Look(params MoveTicketArrows[] a) { return a.SelectMany(m => new[] { m.transform.position.y, m.GetComponent<MeshRenderer>().material.color.a }).ToArray(); }

	[Fact]
	public void TicketArrowsMoveAndFadeOnFireAndReset()
	{
		GameScore score = Add<GameScore>("Score");
		TicketArrowController control = Off<TicketArrowController>("Arrows");
		MoveTicketArrows buildings = Arrows(control.transform), alleys = Arrows(control.transform);
		control.buildingArrows = buildings.gameObject;
		control.alleyArrows = alleys.gameObject;
		control.zoomedIn = new GameObject("Zoom");
		control.bonusArrow = new GameObject("Bonus");
		control.gameObject.SetActive(true);
		Engine.Frame();
		control.cannonFired();
		Engine.Run(4f);
		Assert.True(control.zoomedIn.activeSelf);
		// After firing, the building arrows stay at 15 but are faded out, while the alley arrows
		// drop to 0 and stay visible.
		Assert.Equal(new[] { 15f, 0f, 0f, 1f }, Look(buildings, alleys));
		score.FindScore();
		Engine.Frame();
		// Finding a score hides the zoom and bonus indicators by the next frame.
		Assert.False(control.zoomedIn.activeSelf || control.bonusArrow.activeSelf);
		control.gameReset();
		Engine.Run(4f);
		Assert.True(control.bonusArrow.activeSelf);
		// After gameReset the roles swap: buildings sit at 0 and are visible, alleys are back at
		// 15, and the bonus arrow shows.
		Assert.Equal(new[] { 0f, 1f, 15f, 1f }, Look(buildings, alleys));
		buildings.moveObjectDown(true);
		buildings.moveObjectUp();
		Engine.Run(4f);
		// moveObjectUp called right after moveObjectDown wins, leaving the arrow at 15 and
		// visible.
		Assert.Equal(new[] { 15f, 1f }, Look(buildings));
	}
}
