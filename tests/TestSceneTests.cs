/*
 * Drives three test-scene components. In TestFiring, a space key fires the cannon and the landed
 * ragdoll is scored and celebrated. TestAssetBundleLoading shows per-bundle progress text until
 * DONE!. TestPulse drives a NumberCounter from values typed in input fields and hides its button
 * while counting.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TestSceneTests : Scene
{
	[Fact]
	public void SpaceFiresTheCannonAndTheLandingIsScored()
	{
		Add<Audio>("Audio");
		Add<ArcadeConfig>("Config").configValues = new[] { new ArcadeConfig.ConfigValue { name = "Roof", value = 40 } };
		GameScore score = Add<GameScore>("Score");
		score.lowestScore = 10;
		score.jackpotScore = 500;
		ScoringTrigger roof = Add<ScoringTrigger>("Roof");
		roof.configName = "Roof";
		roof.transform.position = new Vector3(30f, 5f, 0f);
		roof.gameObject.AddComponent<BoxCollider>().isTrigger = true;
		GameObject ragdoll = Engine.Prefab("Carl");
		Rigidbody hips = Engine.Prefab("Hips", ragdoll.transform).AddComponent<Rigidbody>();
		hips.gameObject.AddComponent<BoxCollider>();
		ArcadeCarlFactory factory = Add<ArcadeCarlFactory>("Factory");
		factory.ragDollCarlPrefab = ragdoll;
		factory.celebrationCarlPrefab = Engine.Prefab("Celebrating");
		Cannon cannon = Add<Cannon>("Cannon");
		cannon.spawnTf = new GameObject("Muzzle").transform;
		cannon.spawnTf.SetParent(cannon.transform);
		cannon.spawnTf.position = new Vector3(0f, 0f, -20f);
		cannon.firePower = 30f;
		// With VelocityChange, firePower 30 becomes the ragdoll's velocity directly, along the
		// muzzle's forward axis, which is world +z here.
		cannon.mode = ForceMode.VelocityChange;
		cannon.fireVoiceClips = cannon.fireBoomClips = new AudioClip[0];
		ProceduralPivotAnim pivot = Add<ProceduralPivotAnim>("Barrel");
		pivot.zRot = new AnimationCurve();
		pivot.transform.SetParent(cannon.transform);
		CameraLayout cameras = Add<CameraLayout>("Cameras");
		cameras.primaryCamera = cameras.gameObject.AddComponent<Cinemachine.CinemachineVirtualCamera>();
		cameras.secondaryCameras = new Cinemachine.CinemachineVirtualCamera[0];
		TestFiring test = Add<TestFiring>("Test");
		test.cannon = cannon;
		test.cameraLayout = cameras;
		test.watchedNode = "Hips";
		test.celebrationFXPrefab = Engine.Prefab("Confetti");

		Engine.Frame();
		Input.Type(" ");
		Engine.Frame();
		Rigidbody flying = GameObject.Find("Carl(Clone)").GetComponentInChildren<Rigidbody>();
		Assert.Equal(new Vector3(0f, 0f, 30f), flying.velocity);
		// A second space while a Carl is in flight spawns no second ragdoll.
		Input.Type(" ");
		Engine.Frame();
		Assert.Single(Object.FindObjectsOfType<Rigidbody>());

		flying.velocity = Vector3.zero;
		// The ragdoll is stopped on the Roof trigger so the landing is scored there.
		flying.position = roof.transform.position;
		Engine.Run(2.5f);
		// 40 is Roof's config value; the ragdoll is then replaced by the celebrating Carl.
		Assert.Equal(40, score.gameScore);
		Assert.Null(GameObject.Find("Carl(Clone)"));
		// Confetti takes the landing x and z, 0.15 below the trigger's y of 5.
		Assert.Equal(new Vector3(30f, 4.85f, 0f), GameObject.Find("Confetti(Clone)").transform.position);
		Assert.NotNull(GameObject.Find("Celebrating(Clone)"));
		Assert.False(score.gameOver);
		Engine.Run(5.5f);
		// The game only ends later: gameOver is false after 2.5 s and true after 8 s in total.
		Assert.True(score.gameOver);
	}

	[Fact]
	public void AssetBundleTestShowsTheProgressThenDone()
	{
		AssetBundleLoader loader = Add<AssetBundleLoader>("Loader");
		loader.baseURL = new System.Uri(Path.Combine(Root, "stubs", "content")).AbsoluteUri;
		loader.version = "1";
		loader.bundleNames = new[] { "carl", "world" };
		loader.errorHandler = new AssetBundleLoader.ErrorHandler();
		loader.finishedHandler = new UnityEngine.Events.UnityEvent();
		// Fresh handler events are assigned, and a required download is started at once.
		loader.requiresDownloadHandler.AddListener((bytes, necessary) => loader.LoadFromServer());
		TestAssetBundleLoading test = Add<TestAssetBundleLoading>("Test");
		test.txt = test.gameObject.AddComponent<Text>();

		Engine.Frame();
		// After one frame the text names the manifest of either bundle with a one-decimal
		// percentage.
		Assert.Matches(@"^Name: (carl|world) Manifest\nProgress: \d+\.\d%\n$", test.txt.text);
		// Loading proceeds over frames, so the test polls for at most 2000 frames with 2 ms
		// sleeps.
		for (int i = 0; i < 2000 && !test.txt.text.EndsWith("DONE!"); i++) { System.Threading.Thread.Sleep(2); Engine.Frame(); }
		// The final text names the last bundle, world, followed by DONE!.
		Assert.Equal("Name: world\nProgress: 0.0%\nDONE!", test.txt.text);
		Assert.NotNull(loader.GetAssetBundle("world"));
	}

	[Fact]
	public void PulseCountsFromStartToEndThenShowsItsButtonAgain()
	{
		TestPulse pulse = Add<TestPulse>("Pulse");
		pulse.startInput = Add<InputField>("Start");
		pulse.endInput = Add<InputField>("End");
		pulse.timeInput = Add<InputField>("Time");
		pulse.startInput.text = "0";
		pulse.endInput.text = "10";
		pulse.timeInput.text = "1";
		pulse.button = new GameObject("Run");
		pulse.counter = Add<NumberCounter>("Counter");
		Text shown = pulse.counter.GetComponent<Text>();

		pulse.RunPulse();
		Assert.False(pulse.button.activeSelf);
		Assert.Equal("0", shown.text);
		Frames(5);
		Assert.Equal("1", shown.text);
		Engine.Run(1f);
		Assert.Equal("10", shown.text);
		// RunPulse reads 0, 10 and 1 from the fields, hides the button and counts up; the counter
		// reaches 10 within the 1 s time and the button returns.
		Assert.True(pulse.button.activeSelf);
	}
}
