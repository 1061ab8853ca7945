/*
 * Holds daily reward definitions imported from a CSV file and chooses one per UTC day. It reseeds
 * Unity's global random generator from the date, then restores the earlier state. Today's,
 * tomorrow's and the day after's rewards all come from GetReward with shifted dates, so each is
 * stable within a day and can be previewed ahead of time.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class DailyRewardsStorage: ImportableStorage
{
	public static DailyRewardsStorage Instance { get { return _instance; } }
	private static DailyRewardsStorage _instance = null;

	[System.Serializable]
	public class DailyRewardData
	{
		public RewardType rewardType;
		public int rewardAmt;

		public string name = string.Empty;
		public string description = string.Empty;
		public string rewardItemID = string.Empty;
	}

	[ShowOnly]
	public List<DailyRewardsStorage.DailyRewardData> rewards;

	public string dataFileName;

	private void OnEnable()
	{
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
			_instance = null;
	}

	private System.DateTime NextRewardDateTime()
	{
		return System.DateTime.UtcNow.Date.AddDays(1);
	}

	public DailyRewardsStorage.DailyRewardData GetCurrentReward()
	{
		return GetReward(System.DateTime.Now);
	}

	public DailyRewardsStorage.DailyRewardData GetNextReward()
	{
		return GetReward(System.DateTime.Now.AddDays(1));
	}

	public DailyRewardsStorage.DailyRewardData GetLastReward()
	{
		return GetReward(System.DateTime.Now.AddDays(2));
	}

	public DailyRewardsStorage.DailyRewardData GetReward(System.DateTime date)
	{
		var origState = Random.state;

		// The local time is converted to UTC and cut to midnight, so any two times on the same UTC
		// day give the same seed and the same reward.
		date = date.ToUniversalTime().Date;
		long dateLong = date.ToBinary();

		// The low and high 32 bits of the date are ANDed, then XORed with this file's own
		// constant, and the result seeds the pick.
		uint seed = (uint)dateLong & (uint)(dateLong >> 32) ^ 0x49e2ed14;
		Random.InitState((int)seed);
		var reward = rewards[Random.Range(0, rewards.Count)];

		Random.state = origState;

		return reward;
	}

	private System.TimeSpan TimeUntilNextReward(System.DateTime dateTime)
	{
		return NextRewardDateTime() - dateTime.ToUniversalTime();
	}

	public System.TimeSpan CurrTimeUntilNextReward()
	{
		return TimeUntilNextReward(System.DateTime.Now);
	}

	public bool IsWithinRewardRange(System.DateTime date)
	{
		// Days truncates toward zero. A time 10 hours before the next UTC midnight gives 0 (true),
		// while one 30 hours before gives 1 (false). Times up to almost a day after that midnight
		// also give 0.
		return TimeUntilNextReward(date).Days == 0;
	}

	public override void ImportData()
	{
		string dataFile = File.ReadAllText(dataFileName);

		rewards = new List<DailyRewardsStorage.DailyRewardData>(Utils.LoadCSVItems<DailyRewardsStorage.DailyRewardData>(dataFile));
	}
}
