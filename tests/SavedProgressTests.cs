/*
 * Saves a player inventory with coins, bucks, one item and spent stamina, resets the engine, and
 * checks that a fresh load matches the saved values. It then writes a binary-serialized object of
 * an unrelated type under the inventory's storage key and expects loading to throw.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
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

		// Resetting between Save and LoadData keeps the second instance from sharing in-memory
		// state with the first.
		Engine.Reset();
		PlayerInventory loaded = PlayerInventory.LoadData();
		Assert.Equal(250, loaded.Coins);
		Assert.Equal(7, loaded.Bucks);
		Assert.True(loaded.HasInventoryItem("gloves_boxing"));
		Assert.Equal(inventory.CurrentStamina, loaded.CurrentStamina);

		// A save that names any other type is refused before that type is built.
		MemoryStream other = new MemoryStream();
		new BinaryFormatter().Serialize(other, new Version(1, 2));
		// The private FILE_NAME constant is read by reflection so the foreign save lands under the
		// exact PlayerPrefs key LoadData reads.
		string key = (string)typeof(PlayerInventory).GetField("FILE_NAME", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		PlayerPrefs.SetString(key, Convert.ToBase64String(other.ToArray()));
		Assert.Throws<SerializationException>(() => PlayerInventory.LoadData());
	}
}
