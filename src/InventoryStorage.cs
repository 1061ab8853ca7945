/*
 * Holds inventory items loaded from a CSV file and answers lookups by id, category and unlock
 * level. One instance is kept in a static field while enabled. ImportData must fill itemStorage
 * before any lookup, and GetDefaultEquipSet resolves the configured default ids through GetItem.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class InventoryStorage : ImportableStorage
{
	#region Singleton behavior

	private static InventoryStorage _instance = null;
	public static InventoryStorage Instance { get { return _instance; } }

	private void OnEnable()
	{
		// A second enabled copy destroys itself, so Instance keeps pointing at the first.
		if(_instance != null && _instance != this)
		{
			Debug.LogWarning("Attempting to create a second InventoryStorage, destroying new one.");
			Destroy (this);
			return;
		}
		_instance = this;
	}

	private void OnDisable()
	{
		// Only the current instance clears the field, so a rejected duplicate being disabled
		// leaves it intact.
		if(_instance == this)
			_instance = null;
	}

	#endregion


	#region API

	public InventoryItem[] GetItemsByCategory(InventoryCategory category)
	{
		return itemStorage.FindAll(item => item.category == category).ToArray();
	}

	public InventoryItem GetItem(string id)
	{
		// Returns the first match, or null when no id matches.
		return itemStorage.Find (item => item.id.CompareTo(id) == 0);
	}

	public InventoryItem[] GetLevelUnlockedItems(InventoryCategory category, int level)
	{
		// Only free items count here: both costs must be zero or below, and requiredLevel must
		// equal the given level exactly.
		return itemStorage.FindAll (item => item.category == category && item.requiredLevel == level &&
			item.coinCost <= 0 && item.buckCost <= 0).ToArray();
	}

	#endregion

	public override void ImportData()
	{
		var rawData = File.ReadAllText(dataFileName);
		// Replaces the whole list, dropping any earlier items.
		itemStorage = new List<InventoryItem>(Utils.LoadCSVItems<InventoryItem>(rawData));
	}

	[ShowOnly] public List<InventoryItem> itemStorage;

	public string dataFileName;

	#region Equip

	public string[] defaultEquippedItems;

	public InventoryItem[] GetDefaultEquipSet()
	{
		InventoryItem[] equippedItems = new InventoryItem[defaultEquippedItems.Length];

		// An id not in storage leaves a null at that position, so the result always has
		// defaultEquippedItems.Length entries.
		for(int i=0; i<defaultEquippedItems.Length; i++)
			equippedItems[i] = GetItem(defaultEquippedItems[i]);

		return equippedItems;
	}

	public bool IsDefaultUnlocked(InventoryItem item)
	{
		for(int i=0; i<defaultEquippedItems.Length; i++)
		{
			if(string.Compare(item.id, defaultEquippedItems[i]) == 0)
				return true;
		}
		return false;
	}

	#endregion

	[Serializable]
	public class InventoryItem
	{
		public string id = string.Empty;
		public string name = string.Empty;
		public string description = string.Empty;
		public InventoryCategory category = InventoryCategory.Unused;

		public int coinCost;
		public int buckCost;

		public string iconName = string.Empty;
		public string materialName = string.Empty;
		public int requiredLevel;

		public string prefabName = string.Empty;
		public string prefabMountPoint = string.Empty;
		public string nextID = string.Empty;
		public bool available = true;

	}
}
