/*
 * Keeps challenge definitions imported from a CSV file, split into lists by difficulty, and picks
 * one challenge per difficulty for the current UTC day. Each pick seeds Unity's global random
 * generator from today's date mixed with a per-difficulty constant, so every call on the same day
 * returns the same entry. The generator's previous state is then restored, so other random users
 * are unaffected. The lists are filled only by ImportData, so it must have run before any pick.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class ChallengeStorage: ImportableStorage
{
	public enum Difficulty
	{
		Easy = 0,
		Medium,
		Hard
	}

	[System.Serializable]
	public class ChallengeData
	{
		public Difficulty difficulty;
		public Dispatcher.Messages messageID;
		public string name = string.Empty;
		public string description = string.Empty;
		public int count = 1;

		public RewardType rewardType;
		public int rewardAmt;
		public string rewardItemID = string.Empty;
	}

	public static ChallengeStorage Instance { get { return _instance; } }
	private static ChallengeStorage _instance = null;

	[ShowOnly]
	public List<ChallengeStorage.ChallengeData> easyChallenges;
	[ShowOnly]
	public List<ChallengeStorage.ChallengeData> mediumChallenges;
	[ShowOnly]
	public List<ChallengeStorage.ChallengeData> hardChallenges;

	public string dataFileName;

	private void OnEnable()
	{
		if (_instance != null && _instance != this)
		{
			Debug.LogWarning("Attempting to create a second ChallengeStorage, destroying new one.");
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

	/// <summary>
	/// The challenge day rolls over at UTC midnight, whatever the local time zone is.
	/// </summary>
	private System.DateTime CurrentChallengeDate()
	{
		return System.DateTime.UtcNow.Date;
	}

	private System.DateTime NextChallengeDate()
	{
		return System.DateTime.UtcNow.Date.AddDays(1);
	}

	public bool IsDateInTimeSpan(System.DateTime dt)
	{
		// True from today's UTC midnight through the next midnight inclusive, so a time exactly 24
		// hours after midnight still counts.
		return dt >= CurrentChallengeDate() && (dt - CurrentChallengeDate()).TotalDays <= 1;
	}

	public System.TimeSpan GetTimeUntilNewChallenges()
	{
		return NextChallengeDate() - System.DateTime.UtcNow;
	}

	private ChallengeStorage.ChallengeData GetChallenge(List<ChallengeStorage.ChallengeData> challenges, uint seedModifier)
	{
		// Saved so that the deterministic reseed below does not disturb the random sequence used
		// by other code.
		var origState = Random.state;

		var challengeDate = CurrentChallengeDate();
		long dateLong = challengeDate.ToBinary();

		// & binds tighter than ^, so the low and high 32 bits of the date's binary form are ANDed,
		// then XORed with the modifier; each difficulty's own modifier gives it a different pick
		// on the same day.
		uint seed = (uint)dateLong & (uint)(dateLong >> 32) ^ seedModifier;
		Random.InitState((int)seed);
		// The integer overload excludes its upper bound, so the index runs from 0 to Count-1.
		var challenge = challenges[Random.Range(0, challenges.Count)];

		Random.state = origState;

		return challenge;
	}

	public ChallengeStorage.ChallengeData GetEasyChallenge()
	{
		return GetChallenge(easyChallenges, 0x92491f2c);
	}

	public ChallengeStorage.ChallengeData GetMediumChallenge()
	{
		return GetChallenge(mediumChallenges, 0xee5fe1b0);
	}

	public ChallengeStorage.ChallengeData GetHardChallenge()
	{
		return GetChallenge(hardChallenges, 0xc33173e0);
	}

	public Dispatcher.Messages[] GetValidMessageIDs()
	{
		HashSet<Dispatcher.Messages> ids = new HashSet<Dispatcher.Messages>();
		foreach (var e in easyChallenges)
			ids.Add(e.messageID);
		foreach (var m in mediumChallenges)
			ids.Add(m.messageID);
		foreach (var h in hardChallenges)
			ids.Add(h.messageID);

		// The HashSet keeps each message ID once, even when several challenges share it; the order
		// of the array is not defined.
		return (new List<Dispatcher.Messages>(ids)).ToArray();
	}

	public override void ImportData()
	{
		string dataFile = File.ReadAllText(dataFileName);
		List<ChallengeStorage.ChallengeData> items = new List<ChallengeStorage.ChallengeData>(Utils.LoadCSVItems<ChallengeStorage.ChallengeData>(dataFile));

		// A row whose difficulty is none of the three enum values lands in no list and is never
		// picked.
		easyChallenges = items.FindAll((ChallengeStorage.ChallengeData c) => c.difficulty == ChallengeStorage.Difficulty.Easy);
		mediumChallenges = items.FindAll((ChallengeStorage.ChallengeData c) => c.difficulty == ChallengeStorage.Difficulty.Medium);
		hardChallenges = items.FindAll((ChallengeStorage.ChallengeData c) => c.difficulty == ChallengeStorage.Difficulty.Hard);
	}
}
