/*
 * Loads consumable item definitions from a CSV text asset into an item store when enabled, and
 * exposes lookups through a static single instance. A duplicate destroys itself before loading
 * anything. The store is dropped on disable, so lookups work only while the component is enabled.
 */
using UnityEngine;

public class ConsumableStorage: MonoBehaviour
{
	public static ConsumableStorage Instance { get { return _instance; } }
	private static ConsumableStorage _instance = null;

	public TextAsset consumableCSVFile;

	private ConsumableItemStorage _itemStorage;

	public class Consumable: IStoreableItem
	{
		public int buckCost;
		public int coinCost;

		public string id = string.Empty;
		public string name = string.Empty;
		public string description = string.Empty;
		public string iconName = string.Empty;
		public string effectMessage = string.Empty;
		public bool preplay = true;

		public string GetId()
		{
			return id;
		}
	}

	private class ConsumableItemStorage : ItemStorage<ConsumableStorage.Consumable>{}

	private void OnEnable()
	{
		if (_instance != null && _instance != this)
		{
			Debug.LogWarning("Attempting to create a second ConsumableStorage, destroying new one.");
			Destroy(this);
			return;
		}

		_instance = this;

		// A fresh store is created on every enable, so the CSV is parsed again each time the
		// component is re-enabled.
		_itemStorage = ScriptableObject.CreateInstance<ConsumableItemStorage>();
		_itemStorage.LoadItemData(consumableCSVFile.text);
	}

	private void OnDisable()
	{
		if (_instance == this)
			_instance = null;

		_itemStorage = null;
	}

	public Consumable[] GetAllItems()
	{
		return _itemStorage.GetAllItems();
	}

	public Consumable GetItem(string id)
	{
		return _itemStorage.GetItem(id);
	}
}
