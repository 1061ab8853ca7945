/*
 * Checks three inventory paths: finding consumables by id from a CSV, spending a stocked
 * consumable until none is left, and the maximum stamina at a body level.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class ConsumableTests : GameScene
{
	[Fact]
	public void ConsumablesAreFoundByIdAndCountDownAndLevelsRaiseMaxStamina()
	{
		ConsumableStorage consumables = Inactive<ConsumableStorage>("Consumables");
		consumables.consumableCSVFile = new TextAsset(File.ReadAllText(Data("Consumables.csv")));
		// Activated only after the CSV asset is assigned, because the component gets its fields
		// before OnEnable.
		consumables.gameObject.SetActive(true);
		Assert.Equal("Energy Drink", consumables.GetItem("energy_drink").name);
		Assert.Null(consumables.GetItem("energy"));

		inv.AddConsumableItem("coin_magnet", 2);
		Assert.True(inv.AttemptToConsumeItem("coin_magnet"));
		Assert.True(inv.AttemptToConsumeItem("coin_magnet"));
		Assert.False(inv.AttemptToConsumeItem("coin_magnet"));
		Assert.False(inv.IsConsumableItemAvailable("coin_magnet"));

		Storage<StaminaLevelStorage>("StaminaLevels.csv");
		inv.BodyLevel = 3;
		Assert.Equal(4 * 3 + 1 + 1, inv.MaxStamina);
	}
}
