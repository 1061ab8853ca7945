/*
 * Plays one whole shot in a built scene. The content bundles load from the stubs folder through a
 * file URI, then the game is set up, the cannon fires, and the ragdoll is moved into the roof
 * trigger so the celebration and then the summary follow. The test checks the stamina spent, the
 * launch velocity, the coins paid from the trigger's config value, and when ROUND_FINISHED arrives
 * relative to the screens.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class FireTests : Scene
{
	/// <summary>
	/// A child prefab placed y units above its parent's origin.
	/// </summary>
	static GameObject Part(string name, GameObject parent, float y = 0)
	{
		GameObject g = Engine.Prefab(name, parent.transform);
		g.transform.localPosition = new Vector3(0, y, 0);
		return g;
	}

	[Fact]
	public void ShotSpendsAPointAndARestInATriggerPlaysTheCelebrationThenTheSummaryWithItsScoreInCoins()
	{
		Storage<ChallengeStorage>("Challenges.csv");
		Cannon cannon = RegisterWorld();
		cannon.spawnTf = Part("Muzzle", cannon.gameObject).transform;
		cannon.spawnTf.gameObject.AddComponent<ProceduralPivotAnim>();
		// With VelocityChange and a firePower of 20, the body's velocity is expected to be exactly
		// (0, 0, 20) straight after firing.
		cannon.firePower = 20;
		cannon.mode = ForceMode.VelocityChange;
		GameObject p = Engine.Prefab("Scene");
		// The roof trigger names RoofValue, so its 300 is the only config value expected to reach
		// the coins.
		p.AddComponent<ArcadeConfig>().configValues = new[] { new ArcadeConfig.ConfigValue { name = "AlleyValue", value = 10 },
			new ArcadeConfig.ConfigValue { name = "BonusBuildingValue", value = 1000 }, new ArcadeConfig.ConfigValue { name = "RoofValue", value = 300 } };
		p.AddComponent<GameScore>();
		p.AddComponent<Audio>();
		p.AddComponent<InventoryStorage>().defaultEquippedItems = new string[0];
		StaminaLevelStorage levels = p.AddComponent<StaminaLevelStorage>();
		levels.dataFileName = Data("StaminaLevels.csv");
		levels.ImportData();
		AssetBundleLoader loader = p.AddComponent<AssetBundleLoader>();
		loader.baseURL = new Uri(Path.Combine(Root, "stubs", "content")).AbsoluteUri;
		loader.version = "1";
		loader.bundleNames = new[] { "world", "carl" };
		MobileGame game = p.AddComponent<MobileGame>();
		game.cannonSpawnPos = game.cameraSystemSpawnPos = game.bgObjsSpawnPos = game.jackpotSpawnPos = game.birdManagerSpawnPos = game.cameraTargetGroup = p.transform;
		game.primaryLight = p.AddComponent<Light>();
		game.watchedNode = "Hips";
		game.celebrationFXPrefab = Engine.Prefab("Confetti");
		MobileCarlFactory factory = p.AddComponent<MobileCarlFactory>();
		factory.ragdollCarlPrefab = Engine.Prefab("Carl");
		factory.ragdollCarlPrefab.tag = "Player";
		GameObject hips = Part("Hips", factory.ragdollCarlPrefab);
		hips.AddComponent<Rigidbody>();
		hips.AddComponent<BoxCollider>();
		factory.celebrationCarlPrefab = Engine.Prefab("Celebration");
		GameObject roof = Part("Roof", p, 30);
		roof.AddComponent<BoxCollider>().isTrigger = true;
		roof.AddComponent<ScoringTrigger>().configName = "RoofValue";
		GameObject summary = Part("Summary", p);
		summary.SetActive(false);
		FireScreen fire = Part("Fire", p).AddComponent<FireScreen>();
		fire.summaryScreen = summary;
		fire.powerDisplay = fire.gameObject.AddComponent<PowerDisplay>();
		fire.powerDisplay.valueText = fire.gameObject.AddComponent<Text>();

		GameObject scene = Object.Instantiate(p);
		game = scene.GetComponent<MobileGame>();
		fire = scene.GetComponentInChildren<FireScreen>();
		loader = scene.GetComponent<AssetBundleLoader>();
		bool loaded = false, finished = false;
		// Each size prompt is answered by starting the download right away, in place of the load
		// screen's buttons.
		loader.requiresDownloadHandler.AddListener((size, needed) => loader.LoadFromServer());
		loader.finishedHandler.AddListener(() => loaded = true);
		loader.StartLoad();
		// Frames run with 1 ms sleeps until the finished event sets loaded or 10 s pass.
		for (Stopwatch clock = Stopwatch.StartNew(); !loaded && clock.Elapsed.TotalSeconds < 10; Thread.Sleep(1)) Engine.Frame();
		game.SetupGame(); // as the load screen does once the content is there
		Frames(30);
		PlayerInventory inventory = game.playerInventory;
		float energy = inventory.CurrentStamina;

		fire.SetFiredState();
		// Energy was read after the 30 setup frames, so exactly one point must go on the shot
		// itself.
		Assert.Equal(energy - 1, inventory.CurrentStamina);
		Assert.Equal("11/12", fire.powerDisplay.valueText.text);
		GameObject carl = GameObject.FindGameObjectWithTag("Player");
		Rigidbody body = carl.GetComponentInChildren<Rigidbody>();
		Assert.Equal(new Vector3(0, 0, 20), body.velocity);
		// Recorded after firing, so only this shot's finish counts. It is erased again before the
		// final asserts.
		Dispatcher.MessageHandler onFinished = (message, data) => finished = true;
		Dispatcher.RecordMessageHandler(Dispatcher.Messages.ROUND_FINISHED, onFinished);
		Frames(30);
		// Moving the ragdoll into the roof trigger and zeroing its speed makes it come to rest
		// inside the trigger.
		carl.transform.position = scene.transform.Find("Roof").position;
		body.velocity = Vector3.zero;

		// After 60 frames the celebration has replaced the Player-tagged ragdoll and the 300 coins
		// are already paid. The round is not yet finished and the fire screen is still active.
		Frames(60);
		Assert.NotNull(GameObject.Find("Celebration(Clone)"));
		Assert.NotNull(GameObject.Find("Confetti(Clone)"));
		Assert.Null(GameObject.FindGameObjectWithTag("Player"));
		Assert.Equal(300, inventory.Coins);
		Assert.False(finished);
		Assert.True(fire.gameObject.activeSelf);

		// After 160 more frames the summary shows in place of the fire screen. The coins stay at
		// 300, so nothing further is paid, and gameScore is back to 0.
		Frames(160);
		Dispatcher.EraseMessageHandler(Dispatcher.Messages.ROUND_FINISHED, onFinished);
		Assert.True(finished);
		Assert.False(fire.gameObject.activeSelf);
		Assert.True(scene.transform.Find("Summary").gameObject.activeSelf);
		Assert.Equal(300, inventory.Coins);
		Assert.Equal(0, GameScore.Instance.gameScore);
	}
}
