using UnityEngine;
using Xunit;

public class SavedProgressTests : Scene
{
	[Fact]
	public void InventoryComesBackFromPlayerPrefsOnDisk()
	{
		PlayerInventory inventory = PlayerInventory.LoadData();
		inventory.AddCoins(250, "test");
		inventory.AddBucks(7, "test");
		inventory.AddInventoryItem("gloves_boxing");
		Assert.True(inventory.AttemptToSpendStamina(2f));
		inventory.Save();

		Engine.Reset();
		PlayerInventory loaded = PlayerInventory.LoadData();
		Assert.Equal(250, loaded.Coins);
		Assert.Equal(7, loaded.Bucks);
		Assert.True(loaded.HasInventoryItem("gloves_boxing"));
		Assert.Equal(inventory.CurrentStamina, loaded.CurrentStamina);
	}
}
