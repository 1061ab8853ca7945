/*
 * Holds a player's persistent progress: stamina and the four body-part levels that set its cap,
 * coins and bucks, consumable counts, owned and equipped items, the daily-reward claim time,
 * challenge message counts and a weekly seed. Many mutators change a field and then call Save,
 * which serializes the whole object through BinaryFormatter using the labelled GetObjectData
 * entries, Base64-encodes it and stores it in PlayerPrefs. LoadData reverses this through the
 * protected serialization constructor. Stamina caps come from StaminaLevelStorage, equipment
 * chains and defaults from InventoryStorage, and challenge counting runs only while MessageHandler
 * is registered with Dispatcher.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Runtime.Serialization.Formatters.Binary;

[System.Serializable]
public class PlayerInventory : ISerializable
{
	/// <summary>
	/// Keeps equipment in two lists: slottedItems is indexed by InventoryCategory value, with one
	/// item id per slot and string.Empty for a free slot, while nonSlottedItems holds ids of
	/// Unused-category items, which EquipNonSlottedItem keeps free of duplicates.
	/// </summary>
	public class EquippedItems
	{
		public List<string> slottedItems;
		public List<string> nonSlottedItems;

		public EquippedItems()
		{
			slottedItems = new List<string>();
			nonSlottedItems = new List<string>();
		}

		/// <summary>
		/// Returns a new instance whose lists hold the same ids, so callers can edit the copy
		/// without touching the equipped state.
		/// </summary>
		public EquippedItems DeepClone()
		{
			EquippedItems thing = new EquippedItems();

			thing.slottedItems.AddRange(slottedItems);
			thing.nonSlottedItems.AddRange(nonSlottedItems);

			return thing;
		}

		private void EquipSlottedItem(InventoryStorage.InventoryItem item)
		{
			// Pads the list with empty slots until the category index exists; for example,
			// category value 2 on an empty list adds three entries, at indices 0 to 2.
			while (item.category >= (InventoryCategory)slottedItems.Count)
			{
				slottedItems.Add(string.Empty);
			}

			// Whatever id occupies the slot is unequipped first, together with its linked chain,
			// before the new id is written.
			UnequipItem(slottedItems[(int)item.category]);

			slottedItems[(int)item.category] = item.id;
		}

		private void EquipNonSlottedItem(InventoryStorage.InventoryItem item)
		{
			if (!nonSlottedItems.Contains(item.id))
			{
				nonSlottedItems.Add(item.id);
			}
		}

		/// <summary>
		/// Equips the item and then, recursively, the item named by its nextID, so one call equips
		/// a whole linked chain; the recursion ends when the lookup returns null.
		/// </summary>
		private void EquipItem(InventoryStorage.InventoryItem item)
		{
			if (item == null)
			{
				return;
			}

			if (item.category != InventoryCategory.Unused)
			{
				EquipSlottedItem(item);
			}
			else
			{
				EquipNonSlottedItem(item);
			}

			EquipItem(InventoryStorage.Instance.GetItem(item.nextID));
		}

		public void EquipItem(string itemID)
		{
			EquipItem(InventoryStorage.Instance.GetItem(itemID));
		}

		/// <summary>
		/// Clears the slot for the item's category, padding first so the index is valid even if
		/// nothing was ever equipped there.
		/// </summary>
		private void UnequipSlottedItem(InventoryStorage.InventoryItem item)
		{
			while (item.category >= (InventoryCategory)slottedItems.Count)
			{
				slottedItems.Add(string.Empty);
			}

			slottedItems[(int)item.category] = string.Empty;
		}

		private void UnequipUnSlottedItem(InventoryStorage.InventoryItem item)
		{
			nonSlottedItems.Remove(item.id);
		}

		/// <summary>
		/// Mirrors EquipItem: the item is cleared, then nextID is followed so the whole chain is
		/// removed.
		/// </summary>
		private void UnequipItem(InventoryStorage.InventoryItem item)
		{
			if (item == null)
			{
				return;
			}

			if (item.category != InventoryCategory.Unused)
			{
				UnequipSlottedItem(item);
			}
			else
			{
				UnequipUnSlottedItem(item);
			}

			UnequipItem(InventoryStorage.Instance.GetItem(item.nextID));
		}

		public void UnequipItem(string itemID)
		{
			UnequipItem(InventoryStorage.Instance.GetItem(itemID));
		}

		/// <summary>
		/// Fills every empty or missing slot from the default equip set before returning, which
		/// changes the stored lists, so defaults become real equipped entries that a later Save
		/// writes out. The array lists slot ids in category order, empty strings included, followed
		/// by the non-slotted ids.
		/// </summary>
		public string[] GetAllEquippedItems()
		{
			List<string> totalSet = new List<string>();

			InventoryStorage.InventoryItem[] defaultEquip = InventoryStorage.Instance.GetDefaultEquipSet();

			for (int i = 0; i < defaultEquip.Length; ++i)
			{
				// The count check comes first so the index into slottedItems cannot go out of
				// range.
				if ((int)defaultEquip[i].category >= slottedItems.Count || string.IsNullOrEmpty(slottedItems[(int)defaultEquip[i].category]))
				{
					EquipItem(defaultEquip[i]);
				}
			}

			totalSet.AddRange(slottedItems);
			totalSet.AddRange(nonSlottedItems);

			return totalSet.ToArray();
		}
	}

	#region Stamina
	private float _currentStamina = 0;
	private float _maxStamina = 0;

	/// <summary>
	/// UTC time of the last RecoverStamina run; MinValue makes the first run count as a new day, so
	/// stamina is refilled.
	/// </summary>
	private DateTime _lastStaminaCheckTime = DateTime.MinValue;

	/// <summary>
	/// Levels start at 1 and are passed in this order to StaminaLevelStorage.GetMaxStamina.
	/// </summary>
	private int _headLevel = 1;
	private int _bodyLevel = 1;
	private int _armsLevel = 1;
	private int _feetLevel = 1;
	#endregion

	#region Money
	private int _coins = 0;
	private int _bucks = 0;
	#endregion

	private Dictionary<string, int> _consumableItems = new Dictionary<string, int>();

	private EquippedItems _equippedItems = new EquippedItems();
	private HashSet<string> _boughtItems = new HashSet<string>();

	private DateTime _lastRewardClaimedTime = DateTime.MinValue;

	#region ChallengeData
	private DateTime _lastCountedMessage = DateTime.MinValue;
	/// <summary>
	/// Count of each challenge message received in the current challenge period; CheckMessageReset
	/// clears it.
	/// </summary>
	private Dictionary<Dispatcher.Messages, int> _messageCount = new Dictionary<Dispatcher.Messages, int>();
	#endregion

	#region Seed logic
	private DateTime _lastSeedTime = DateTime.MinValue;
	private int _seed = -124883384;
	/// <summary>
	/// Seven days; GetSeed rolls a new seed once this much time has passed since _lastSeedTime.
	/// </summary>
	private readonly TimeSpan REGEN_SEED_SPAN = new TimeSpan(7, 0, 0, 0);
	#endregion

	/// <summary>
	/// Starts empty with full stamina: RecalculateMaxStamina sets the cap from level 1 in each
	/// part, or 100 when no StaminaLevelStorage is enabled yet, and current stamina is set to that
	/// cap.
	/// </summary>
	public PlayerInventory()
	{
		_equippedItems = new EquippedItems();
		_boughtItems = new HashSet<string>();
		_consumableItems = new Dictionary<string, int>();

		_coins = 0;
		_bucks = 0;

		_lastStaminaCheckTime = DateTime.MinValue;
		RecalculateMaxStamina();
		_currentStamina = _maxStamina;
	}

	/// <summary>
	/// BinaryFormatter calls this during LoadData. Field initializers run before this body, so
	/// _equippedItems already exists when its lists are replaced; for any version other than 0,
	/// every field keeps its initializer value.
	/// </summary>
	protected PlayerInventory(SerializationInfo info, StreamingContext ctx)
	{
		int version = info.GetInt32(GEN_INFO_LBL);

		if (version == 0)
		{
			_equippedItems.slottedItems = info.GetValue(SLOTTED_ITEMS_LBL, typeof(List<string>)) as List<string>;
			_equippedItems.nonSlottedItems = info.GetValue(UNSLOTTED_ITEMS_LBL, typeof(List<string>)) as List<string>;

			List<string> savedList = info.GetValue(INV_LBL, typeof(List<string>)) as List<string>;
			_boughtItems = new HashSet<string>(savedList);

			_coins = info.GetInt32(COINS_LBL);
			_bucks = info.GetInt32(BUCKS_LBL);

			_consumableItems = info.GetValue(CONSUMABLE_ITEMS_LBL, typeof(Dictionary<string, int>)) as Dictionary<string, int>;

			_currentStamina = info.GetSingle(CURR_STAMINA_LBL);
			_lastStaminaCheckTime = DateTime.FromBinary(info.GetInt64(LAST_STA_CHECK_LBL));

			_messageCount = info.GetValue(CHALLENGE_COUNT_LBL, typeof(Dictionary<Dispatcher.Messages, int>)) as Dictionary<Dispatcher.Messages, int>;
			_lastCountedMessage = DateTime.FromBinary(info.GetInt64(CHALLENGE_DATE_LBL));

			_headLevel = info.GetInt32(HEAD_LEVEL_LBL);
			_bodyLevel = info.GetInt32(BODY_LEVEL_LBL);
			_armsLevel = info.GetInt32(ARMS_LEVEL_LBL);
			_feetLevel = info.GetInt32(FEET_LEVEL_LBL);

			_lastRewardClaimedTime = DateTime.FromBinary(info.GetInt64(LAST_REWARD_TIME_LBL));

			_lastSeedTime = DateTime.FromBinary(info.GetInt64(LAST_SEED_TIME_LBL));
			_seed = info.GetInt32(SEED_LBL);
		}
	}

	private const string PASSPHRASE = "PASSPHRASE_PLACEHOLDER";
	/// <summary>
	/// Each label is the key for one value in SerializationInfo; GetObjectData and the
	/// serialization constructor must use the same strings, or reading an existing save throws for
	/// the missing entry.
	/// </summary>
	private const string GEN_INFO_LBL = "g9VMyGLr0YouJPeJ";
	private const string SLOTTED_ITEMS_LBL = "zg3Ur6doxkvBK1CT";
	private const string UNSLOTTED_ITEMS_LBL = "cxlhfyM19HtmMqnF";
	private const string INV_LBL = "gt0bDTsbHcz1b9g4";

	private const string COINS_LBL = "2NRmLEhi4XJoQ1wn";
	private const string BUCKS_LBL = "SSeYwVTQ7oUQwxPR";

	private const string CONSUMABLE_ITEMS_LBL = "Du1AnhcXDotDb2H3";

	private const string CURR_STAMINA_LBL = "MijnKwFOAZdmWUFP";
	private const string LAST_STA_CHECK_LBL = "xUHcV55bchf08HJG";

	private const string CHALLENGE_COUNT_LBL = "zDrYZBAXpJNw3XAs";
	private const string CHALLENGE_DATE_LBL = "1yCiZKvoO4xq9sPP";

	private const string HEAD_LEVEL_LBL = "zPOzYxRpYL0FeHCe";
	private const string BODY_LEVEL_LBL = "9UZOfUjcQ0YwBjEd";
	private const string ARMS_LEVEL_LBL = "s03uUFRBlMndwDFb";
	private const string FEET_LEVEL_LBL = "H4MAqNbBq2gGCCmk";

	private const string LAST_REWARD_TIME_LBL = "QjSpccO8QHsJHCNA";

	private const string SEED_LBL = "ALTtXQwaXDNyNJUA";
	private const string LAST_SEED_TIME_LBL = "BNGRUuXk695DLZ8K";

	/// <summary>
	/// Also the PlayerPrefs key under which SaveData stores the Base64 data and LoadData looks for
	/// it.
	/// </summary>
	private const string FILE_NAME = "5kOjcKNaNbKBl54YDIYK2ljhvBy8tviw99S4x3IURPdQBejSEoWH0NHkrbVZnDfu";
	public static string FilePath
	{
		get
		{
			return Application.persistentDataPath + "/" + FILE_NAME;
		}
	}

	#region Stamina
	/// <summary>
	/// Each level setter recalculates the stamina cap and saves immediately, so every
	/// SetStaminaLevelByCategory call is persisted.
	/// </summary>
	public int HeadLevel
	{
		set
		{
			_headLevel = value;

			RecalculateMaxStamina();
			Save();
		}

		get
		{
			return _headLevel;
		}
	}

	public int BodyLevel
	{
		set
		{
			_bodyLevel = value;

			RecalculateMaxStamina();
			Save();
		}

		get
		{
			return _bodyLevel;
		}
	}

	public int ArmsLevel
	{
		set
		{
			_armsLevel = value;

			RecalculateMaxStamina();
			Save();
		}

		get
		{
			return _armsLevel;
		}
	}

	public int FeetLevel
	{
		set
		{
			_feetLevel = value;

			RecalculateMaxStamina();
			Save();
		}

		get
		{
			return _feetLevel;
		}
	}

	public float MaxStamina
	{
		get
		{
			return _maxStamina;
		}
	}

	public float CurrentStamina
	{
		get
		{
			return _currentStamina;
		}
	}

	/// <summary>
	/// Gets the cap from StaminaLevelStorage, with levels in head, body, arms, feet order;
	/// _currentStamina is left unchanged here.
	/// </summary>
	public void RecalculateMaxStamina()
	{
		float currNormalized = _currentStamina / _maxStamina;
		currNormalized = Mathf.Clamp01(currNormalized);

		if (StaminaLevelStorage.Instance != null)
		{
			int[] levels = new int[]
			{
				_headLevel, _bodyLevel, _armsLevel, _feetLevel
			};

			_maxStamina = StaminaLevelStorage.Instance.GetMaxStamina(levels);
		}
		else
		{
			// Used when StaminaLevelStorage has no enabled instance, for example when an inventory
			// is built before the storage component is enabled.
			Debug.Log("Attempting to calculate max stamina without stamina level data. Setting to default value.");
			_maxStamina = 100f;
		}
	}

	public void RecoverSomeStamina(float amt)
	{
		// Adds amt but never past the cap; for example, 95 plus 10 with a cap of 100 gives 100.
		_currentStamina = Mathf.Min(_maxStamina, _currentStamina + amt);
	}

	public void RecoverAllStamina()
	{
		_currentStamina = _maxStamina;
	}

	/// <summary>
	/// Applies time-based regeneration since the last check: a new UTC calendar day refills to the
	/// cap; otherwise one point is added per hour elapsed, so 90 minutes adds 1.5, clamped to the
	/// cap.
	/// </summary>
	public void RecoverStamina()
	{
		DateTime now = DateTime.UtcNow;
		TimeSpan difference = now - _lastStaminaCheckTime;

		// A clock earlier than the last check returns without updating the stored time, so
		// regeneration resumes from the old timestamp once the clock passes it.
		if (difference.TotalMinutes < 0)
		{
			Debug.LogWarning("Hello Mr. Titor. You have successfully moved backward in time.");
			return;
		}

		// _maxStamina is not among the serialized values, so after loading it is 0 and is rebuilt
		// here before being used as the refill target.
		if (_maxStamina <= 0)
		{
			RecalculateMaxStamina();
		}

		//Reset the stamina if we're on a new day
		if (now.Day != _lastStaminaCheckTime.Day
			|| now.Month != _lastStaminaCheckTime.Month
			|| now.Year != _lastStaminaCheckTime.Year)
		{
			_currentStamina = _maxStamina;
		}
		else
		{
			_currentStamina += (float)difference.TotalMinutes / 60.0f;
			if (_currentStamina > _maxStamina)
			{
				_currentStamina = _maxStamina;
			}
		}

		_lastStaminaCheckTime = now; //Always reset so that we don't apply stamina retroactively
	}

	/// <summary>
	/// Seconds until stamina reaches the next whole point at one point per hour, minus the time
	/// elapsed since the last check. For example, 3.25 stamina needs 0.75 h = 2700 s, and if 600 s
	/// have already elapsed, 2100 s remain; a whole value such as 3 needs a full 3600 s.
	/// </summary>
	public float GetTimeUntilNextStaminaPoint()
	{
		float timeTillNext = 0;

		float nextPoint = Mathf.Floor(_currentStamina + 1.0f);
		float diff = nextPoint - _currentStamina;

		timeTillNext = diff * 60f * 60f;

		DateTime now = DateTime.UtcNow;
		TimeSpan difference = now - _lastStaminaCheckTime;
		timeTillNext -= (float)difference.TotalSeconds;

		//just in case...
		if (timeTillNext < 0)
		{
			timeTillNext = 0;
		}

		return timeTillNext;
	}

	/// <summary>
	/// Negative costs are refused; on success the cost is deducted and saved, and on a shortage
	/// nothing changes.
	/// </summary>
	public bool AttemptToSpendStamina(float stamCost)
	{
		if (stamCost < 0)
		{
			Debug.LogWarning("Attempting to spend negative stamina.");
			return false;
		}

		if (_currentStamina < stamCost)
		{
			return false;
		}

		_currentStamina -= stamCost;
		
		Save();
		return true;
	}

	/// <summary>
	/// Maps the four equipment categories to their levels; any other category gives -1.
	/// </summary>
	public int GetStaminaLevelByCategory(InventoryCategory cat)
	{
		switch (cat)
		{
			case InventoryCategory.Body:
				return BodyLevel;
			case InventoryCategory.Boots:
				return FeetLevel;
			case InventoryCategory.Gloves:
				return ArmsLevel;
			case InventoryCategory.Head:
				return HeadLevel;
		}

		return -1;
	}

	public void SetStaminaLevelByCategory(InventoryCategory cat, int newLevel)
	{
		switch (cat)
		{
			case InventoryCategory.Body:
				BodyLevel = newLevel;
				break;
			case InventoryCategory.Boots:
				FeetLevel = newLevel;
				break;
			case InventoryCategory.Gloves:
				ArmsLevel = newLevel;
				break;
			case InventoryCategory.Head:
				HeadLevel = newLevel;
				break;
			default:
				Debug.LogWarning("Invalid category for setting stamina level.");
				break;
		}
	}
	#endregion

	#region Currency_functions
	public int Coins
	{
		get
		{
			return _coins;
		}
	}

	/// <summary>
	/// amt may be negative. The balance changes and the update message is always dispatched, but
	/// the analytics event is sent only for gains; with save false, the change stays in memory
	/// until a later Save.
	/// </summary>
	public void AddCoins(int amt, string source, bool save = true)
	{
		_coins += amt;
		if (save)
		{
			Save();
		}

		Dispatcher.Dispatch(Dispatcher.Messages.CURRENCY_VALUES_UPDATED, null);

		if (amt > 0)
		{
			AnalyticsEvent.Custom("Gained Coins", new Dictionary<string, object>
			{
				{ "source", source },
				{ "amount", amt }
			});
		}
	}

	public int Bucks
	{
		get
		{
			return _bucks;
		}
	}

	public void AddBucks(int amt, string source, bool save = true)
	{
		_bucks += amt;
		if (save)
		{
			Save();
		}

		Dispatcher.Dispatch(Dispatcher.Messages.CURRENCY_VALUES_UPDATED, null);

		if (amt > 0)
		{
			AnalyticsEvent.Custom("Gained Bucks", new Dictionary<string, object>
			{
				{ "source", source },
				{ "amount", amt }
			});
		}
	}

	/// <summary>
	/// Negative amounts are treated as 0 with a warning. Both balances must cover the cost or
	/// neither changes; for example, spending 10 coins and 0 bucks from 15 coins leaves 5 coins.
	/// </summary>
	public bool AttemptToSpend(int coins, int bucks, bool save = true)
	{
		if (coins < 0)
		{
			Debug.LogWarning("Attempting to spend negative coins.");
			coins = 0;
		}
		if (bucks < 0)
		{
			Debug.LogWarning("Attempting to spend negative bucks.");
			bucks = 0;
		}

		if (_bucks < bucks || _coins < coins)
		{
			return false;
		}
		
		_coins -= coins;
		_bucks -= bucks;

		if (save)
		{
			Save();
		}

		//message, data
		Dispatcher.Dispatch(Dispatcher.Messages.CURRENCY_VALUES_UPDATED, null);

		return true;
	}
	#endregion

	#region ConsumableFunctions
	/// <summary>
	/// An id stays in the dictionary at count 0 after its last use, so availability checks the
	/// count and not just the key.
	/// </summary>
	public bool IsConsumableItemAvailable(string id)
	{
		return _consumableItems.ContainsKey(id) && _consumableItems[id] > 0;
	}

	/// <summary>
	/// Removes one use and optionally saves; a missing id or a zero count returns false with no
	/// change.
	/// </summary>
	public bool AttemptToConsumeItem(string id, bool saveData = true)
	{
		if (!_consumableItems.ContainsKey(id))
		{
			return false;
		}

		int count = _consumableItems[id];

		if (count <= 0)
		{
			return false;
		}

		--count;

		_consumableItems[id] = count;

		if (saveData)
		{
			Save();
		}

		return true;
	}
	#endregion

	/// <summary>
	/// Counts below 1 are rejected; otherwise the count is added to any existing total for the id.
	/// </summary>
	public void AddConsumableItem(string id, int count = 1, bool saveData = true)
	{
		if (count <= 0)
		{
			Debug.LogWarning("Attempting to add less than one consumable item.");
			return;
		}

		if (_consumableItems.ContainsKey(id))
		{
			_consumableItems[id] += count;

		}
		else
		{
			_consumableItems.Add(id, count);
		}

		if (saveData)
		{
			Save();
		}
	}

	public EquippedItems GetCopyOfEquippedItems()
	{
		return _equippedItems.DeepClone();
	}

	/// <summary>
	/// Only owned items can be equipped; after the equip chain is applied, the cap is recalculated
	/// and the state is saved.
	/// </summary>
	public void EquipItem(string id)
	{
		if (!_boughtItems.Contains(id))
		{
			Debug.LogWarning("Attempting to equip an item that is not owned: " + id);
			return;
		}

		_equippedItems.EquipItem(id);

		RecalculateMaxStamina();

		Save();
	}

	public void UnequipItem(string id)
	{
		// Unlike EquipItem, this has no ownership check, and the linked chain is removed as well.
		_equippedItems.UnequipItem(id);

		RecalculateMaxStamina();

		Save();
	}

	public string[] GetAllEquippedItems()
	{
		return _equippedItems.GetAllEquippedItems();
	}

	/// <summary>
	/// Checks both lists as stored, without filling the default slots the way GetAllEquippedItems
	/// does.
	/// </summary>
	public bool IsItemEquipped(string id)
	{
		foreach (string thing in _equippedItems.slottedItems)
		{
			if (id.CompareTo(thing) == 0)
			{
				return true;
			}
		}
		foreach (string thing in _equippedItems.nonSlottedItems)
		{
			if (id.CompareTo(thing) == 0)
			{
				return true;
			}
		}

		return false;
	}

	public bool HasInventoryItem(string id)
	{
		return _boughtItems.Contains(id);
	}

	public void AddInventoryItem(string id, bool save = true)
	{
		// Adding an id already in the set leaves the set unchanged.
		_boughtItems.Add(id);

		RecalculateMaxStamina();

		if (save)
		{
			Save();
		}
	}

	/// <summary>
	/// Grants a reward only when now passes the reward-range check and the last claim time does
	/// not, so a recorded claim that passes the same check blocks another grant. The reward is
	/// applied, the claim time is stored and saved, and the reward data is returned, or null when
	/// nothing is due.
	/// </summary>
	public DailyRewardsStorage.DailyRewardData CheckForReward()
	{
		DateTime now = DateTime.UtcNow;

		if (DailyRewardsStorage.Instance.IsWithinRewardRange(now) && !DailyRewardsStorage.Instance.IsWithinRewardRange(_lastRewardClaimedTime))
		{
			Debug.Log("Claim reward!");

			DailyRewardsStorage.DailyRewardData reward = DailyRewardsStorage.Instance.GetReward(now);

			switch (reward.rewardType)
			{
				case RewardType.Bucks:
					AddBucks(reward.rewardAmt, "Claim reward");
					break;
				case RewardType.Coins:
					AddCoins(reward.rewardAmt, "Claim reward");
					break;
				case RewardType.Item:
					AddInventoryItem(reward.rewardItemID);
					break;
				default:
					Debug.LogWarning("Attempting to give an undefined reward for a challenge.");
					break;
			}

			_lastRewardClaimedTime = now;
			Save();

			return reward;
		}

		return null;
	}

	public void RegisterChallengeMessageHandling()
	{
		// Subscribes MessageHandler to every message id that challenges use;
		// DeRegisterChallengeMessageHandling removes the same list.
		Dispatcher.Messages[] messages = ChallengeStorage.Instance.GetValidMessageIDs();

		foreach (Dispatcher.Messages m in messages)
		{
			Dispatcher.Instance.RegisterMessageHandler(m, MessageHandler);
		}
	}

	public void DeRegisterChallengeMessageHandling()
	{
		Dispatcher.Messages[] messages = ChallengeStorage.Instance.GetValidMessageIDs();

		foreach (Dispatcher.Messages m in messages)
		{
			Dispatcher.Instance.DeRegisterMessageHandler(m, MessageHandler);
		}
	}

	public void CheckMessageReset()
	{
		// Clears all counts when the last counted message falls outside the current challenge time
		// span, which starts a fresh period.
		bool shouldReset = !ChallengeStorage.Instance.IsDateInTimeSpan(_lastCountedMessage);

		if (shouldReset)
		{
			_messageCount = new Dictionary<Dispatcher.Messages, int>();
		}
	}

	/// <summary>
	/// Counts the message, then grants each easy, medium or hard challenge whose message matches
	/// and whose target equals the new count exactly. For example, a target of 5 pays on the fifth
	/// message only, so a sixth does not pay again in the same period.
	/// </summary>
	public void MessageHandler(Dispatcher.Messages messageID, object data)
	{
		CheckMessageReset();

		if (_messageCount.ContainsKey(messageID))
		{
			_messageCount[messageID] += 1;
		}
		else
		{
			_messageCount.Add(messageID, 1);
		}

		_lastCountedMessage = DateTime.UtcNow;

		ChallengeStorage.ChallengeData[] challenges = new ChallengeStorage.ChallengeData[] {
			ChallengeStorage.Instance.GetEasyChallenge(),
			ChallengeStorage.Instance.GetMediumChallenge(),
			ChallengeStorage.Instance.GetHardChallenge()
		};

		foreach (ChallengeStorage.ChallengeData c in challenges)
		{
			if (c.messageID == messageID && _messageCount[messageID] == c.count)
				GiveReward(c);
		}

		Save();
	}

	public bool IsChallengeFinished(ChallengeStorage.ChallengeData challenge)
	{
		if (_messageCount.ContainsKey(challenge.messageID))
		{
			return _messageCount[challenge.messageID] >= challenge.count;
		}

		return false;
	}

	public int GetAmountFinished(ChallengeStorage.ChallengeData challenge)
	{
		if (_messageCount.ContainsKey(challenge.messageID))
		{
			// Progress is capped at the target; for example, 7 counted against a target of 5
			// reports 5.
			return Mathf.Min(challenge.count, _messageCount[challenge.messageID]);
		}

		return 0;
	}

	/// <summary>
	/// Each branch goes through AddBucks, AddCoins or AddInventoryItem, and each of these saves on
	/// its own.
	/// </summary>
	public void GiveReward(ChallengeStorage.ChallengeData challenge)
	{
		switch (challenge.rewardType)
		{
			case RewardType.Bucks:
				AddBucks(challenge.rewardAmt, "Challenge Reward");
				break;
			case RewardType.Coins:
				AddCoins(challenge.rewardAmt, "Challenge Reward");
				break;
			case RewardType.Item:
				AddInventoryItem(challenge.rewardItemID);
				break;
			default:
				Debug.LogWarning("Attempting to give an undefined reward for a challenge.");
				break;
		}
	}

	/// <summary>
	/// Once seven days have passed since the last roll, the new seed is drawn from a System.Random
	/// seeded with the old one, so each new seed depends only on the previous one. A fresh
	/// inventory rolls on its first call because _lastSeedTime starts at MinValue.
	/// </summary>
	public int GetSeed()
	{
		DateTime now = DateTime.UtcNow;
		TimeSpan difference = now - _lastSeedTime;
		if (difference >= REGEN_SEED_SPAN)
		{
			System.Random random = new System.Random(_seed);
			_seed = random.Next();
			_lastSeedTime = now;
			Save();
		}

		return _seed;
	}

	public void Save()
	{
		SaveData(this);
	}

	#region Serialization

	/// <summary>
	/// Writes format version 0 and every persisted field under its label; DateTimes are stored as
	/// ToBinary longs and the bought set as a List, matching what the constructor reads back.
	/// </summary>
	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		info.AddValue(GEN_INFO_LBL, 0);

		info.AddValue(SLOTTED_ITEMS_LBL, _equippedItems.slottedItems, typeof(List<string>));
		info.AddValue(UNSLOTTED_ITEMS_LBL, _equippedItems.nonSlottedItems, typeof(List<string>));
		info.AddValue(INV_LBL, new List<string>(_boughtItems), typeof(List<string>));

		info.AddValue(COINS_LBL, _coins);
		info.AddValue(BUCKS_LBL, _bucks);

		info.AddValue(CONSUMABLE_ITEMS_LBL, _consumableItems, typeof(Dictionary<string, int>));

		info.AddValue(CURR_STAMINA_LBL, _currentStamina);
		info.AddValue(LAST_STA_CHECK_LBL, _lastStaminaCheckTime.ToBinary());

		info.AddValue(CHALLENGE_COUNT_LBL, _messageCount, typeof(Dictionary<Dispatcher.Messages, int>));
		info.AddValue(CHALLENGE_DATE_LBL, _lastCountedMessage.ToBinary());

		info.AddValue(HEAD_LEVEL_LBL, _headLevel);
		info.AddValue(BODY_LEVEL_LBL, _bodyLevel);
		info.AddValue(ARMS_LEVEL_LBL, _armsLevel);
		info.AddValue(FEET_LEVEL_LBL, _feetLevel);

		info.AddValue(LAST_REWARD_TIME_LBL, _lastRewardClaimedTime.ToBinary());

		info.AddValue(LAST_SEED_TIME_LBL, _lastSeedTime.ToBinary());
		info.AddValue(SEED_LBL, _seed);
	}

	/// <summary>
	/// Serializes to memory, copies the stream into a byte array, Base64-encodes it and stores the
	/// string in PlayerPrefs; LoadData sets the same binder.
	/// </summary>
	public static void SaveData(PlayerInventory inventory)
	{
		BinaryFormatter bf = new BinaryFormatter();
		bf.Binder = new VersionDeserializationBinder();

		MemoryStream ms = new MemoryStream();

		bf.Serialize(ms, inventory);

		byte[] bytes = new byte[ms.Length];

		ms.Seek(0, SeekOrigin.Begin);

		ms.Read(bytes, 0, (int)ms.Length);

		string data = Convert.ToBase64String(bytes);

		PlayerPrefs.SetString(FILE_NAME, data);
	}

	/// <summary>
	/// Returns a new inventory when no save exists; data that does not deserialize to a
	/// PlayerInventory makes the as cast return null.
	/// </summary>
	public static PlayerInventory LoadData()
	{
		if (!PlayerPrefs.HasKey(FILE_NAME))
		{
			return new PlayerInventory();
		}

		string data = PlayerPrefs.GetString(FILE_NAME);

		byte[] bytes = Convert.FromBase64String(data);

		BinaryFormatter bf = new BinaryFormatter();
		bf.Binder = new VersionDeserializationBinder();

		MemoryStream ms = new MemoryStream(bytes);

		PlayerInventory output = bf.Deserialize(ms) as PlayerInventory;

		return output;
	}
	#endregion
}
