/*
 * Holds the stamina level table read from a CSV file and turns the four part levels into a stamina
 * cap. ImportData fills staminaLevels from dataFileName, and the static Instance, set while an
 * enabled copy exists, lets PlayerInventory reach it.
 */
using System.Collections.Generic;
using UnityEngine;

public class StaminaLevelStorage : ImportableStorage
{
	#region Data classes

	[System.Serializable]
	public class StaminaLevelData
	{
		public int level;
		public int upgradeCost;
		public float extraStamina;
	}

	#endregion

	#region Singleton code
	private static StaminaLevelStorage _instance = null;
	public static StaminaLevelStorage Instance
	{
		get
		{
			return _instance;
		}
	}

	#region MonoBehavior functions
	private void OnEnable()
	{
		// A second enabled copy destroys its own component and leaves the first as Instance.
		if (_instance != null && _instance != this)
		{
			Debug.LogWarning("Attempting to create a second DailyRewardsStorage, destroying new one.");
			Destroy(this);
			return;
		}

		_instance = this;
	}

	private void OnDisable()
	{
		if (_instance == this)
		{
			_instance = null;
		}
	}
	#endregion

	#endregion

	#region Member Variables

	[ShowOnly]
	public List<StaminaLevelData> staminaLevels;

	public string dataFileName;

	#endregion

	public StaminaLevelData GetLevel(int level)
	{
		return staminaLevels.Find(
			(StaminaLevelData sld) =>
			{
				return sld.level == level;
			});
	}

	/// <summary>
	/// For each given level, sums the extraStamina of every row at or below it; for example, rows
	/// at level 1 with 10 and level 2 with 5, given levels 2, 1, 1, 1, yield 15+10+10+10 = 45.
	/// </summary>
	public float GetMaxStamina(int[] levels)
	{
		float max = 0;
		for (int levelIndex = 0; levelIndex < levels.Length; ++levelIndex)
		{
			staminaLevels.ForEach((StaminaLevelData d) => 
			{
				if (d.level <= levels[levelIndex])
				{
					max += d.extraStamina;
				}
			});
		}

		return max;
	}

	public float GetMaxPossibleStamina()
	{
		float max = 0;

		for (int index = 0; index < staminaLevels.Count; ++index)
		{
			max += staminaLevels[index].extraStamina * 4.0f;
		}

		return max;
	}

	#region ImportableStorage functions
	public override void ImportData()
	{
		//read the whole text file at once (it's small enough) and parse
		string allFile = System.IO.File.ReadAllText(dataFileName);
		staminaLevels = new List<StaminaLevelData>(Utils.LoadCSVItems<StaminaLevelData>(allFile));
	}
	#endregion
}
