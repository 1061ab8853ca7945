/*
 * Places three ScoringTrigger boxes at x = 0, 10 and 20, each naming an ArcadeConfig value. A box
 * collider is then moved and resized over them one frame at a time, and each landing is read back
 * as score, default flag and jackpot flag.
 */
using UnityEngine;
using Xunit;

public class ScoringTests : Scene
{
	[Fact]
	public void TriggersPushAndPopTheirValueAndTheBestScoreWins()
	{
		GameScore game = Add<GameScore>("Score");
		game.gameObject.AddComponent<ArcadeConfig>().configValues = new[] { Value("AlleyValue", 10), Value("BonusBuildingValue", 100), Value("Roof", 50), Value("Ledge", 5) };
		Trigger("Roof", 0f);
		Trigger("BonusBuildingValue", 10f);
		Trigger("Ledge", 20f);
		BoxCollider carl = Add<BoxCollider>("Carl");
		carl.transform.position = new Vector3(100f, 0f, 0f);

		// At x = 100 nothing overlaps, so the score is AlleyValue 10 with the default flag set.
		Assert.Equal((10, true, false), Land(carl, 100f, 1f));
		// Ledge alone gives 5, below AlleyValue, so 10 and the default flag still win.
		Assert.Equal((10, true, false), Land(carl, 20f, 1f));
		Assert.Equal((50, false, false), Land(carl, 0f, 1f));
		// Width 10 centred at 5 spans 0 to 10 and touches Roof and BonusBuildingValue; 100 is
		// higher and sets the jackpot flag.
		Assert.Equal((100, false, true), Land(carl, 5f, 10f));
		Assert.Equal((50, false, false), Land(carl, 2f, 4f));
		// Returning to the empty spot gives 10 again, so earlier triggers no longer count.
		Assert.Equal((10, true, false), Land(carl, 100f, 1f));
	}

	static ArcadeConfig.ConfigValue Value(string name, int value) { return new ArcadeConfig.ConfigValue { name = name, value = value }; }

	static void Trigger(string configName, float x)
	{
		ScoringTrigger trigger = Add<ScoringTrigger>(configName);
		trigger.configName = configName;
		trigger.gameObject.AddComponent<BoxCollider>().isTrigger = true;
		trigger.transform.position = new Vector3(x, 0f, 0f);
	}

	static (int, bool, bool) Land(BoxCollider carl, float x, float width)
	{
		carl.transform.position = new Vector3(x, 0f, 0f);
		carl.size = new Vector3(width, 1f, 1f);
		Engine.Frame();
		GameScore.Instance.FindScore();
		return (GameScore.Instance.gameScore, GameScore.Instance.GotDefaultScore, GameScore.Instance.GotJackpotScore);
	}
}
