#pragma warning disable SYSLIB0050
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ChallengeTests : Scene
{
	ChallengeStorage storage;

	// The game is made first so that it goes away first, while the storage still names the messages.
	PlayerInventory StartGame()
	{
		GameObject game = new GameObject("Game");
		game.SetActive(false);
		storage = Add<ChallengeStorage>("Challenges");
		storage.dataFileName = Data("Challenges.csv");
		storage.ImportData();
		game.AddComponent<MobileGame>();
		game.SetActive(true);
		return MobileGame.Instance.playerInventory;
	}

	static void Send(ChallengeStorage.ChallengeData challenge, int times)
	{
		for (int i = 0; i < times; i++) Dispatcher.Dispatch(challenge.messageID, new GameObject("Carl"));
	}

	static Text[] Texts() { return new[] { Add<Text>("A"), Add<Text>("B"), Add<Text>("C") }; }

	[Fact]
	public void ChallengeMessagesPayTheRewardOnceAndTheScreenShowsTodaysProgress()
	{
		PlayerInventory inventory = StartGame();
		ChallengeStorage.ChallengeData easy = storage.GetEasyChallenge();
		Send(easy, easy.count - 1);
		Assert.Equal(0, inventory.Coins);
		Send(easy, 1);
		Assert.Equal(easy.rewardAmt, inventory.Coins);
		Send(easy, 1);
		Assert.Equal(easy.rewardAmt, inventory.Coins);

		GameObject panel = new GameObject("Challenges");
		panel.SetActive(false);
		DailyChallengesScreen screen = panel.AddComponent<DailyChallengesScreen>();
		screen.countDown = Add<Text>("Countdown");
		screen.challengeNames = Texts();
		screen.challengeDescriptions = Texts();
		screen.challengeProgress = Texts();
		panel.SetActive(true);
		ChallengeStorage.ChallengeData[] today = { easy, storage.GetMediumChallenge(), storage.GetHardChallenge() };
		Assert.Equal(today.Select(c => c.name), screen.challengeNames.Select(t => t.text));
		Assert.Equal(today.Select(c => c.description), screen.challengeDescriptions.Select(t => t.text));
		Assert.Equal(today.Select(c => (c.messageID == easy.messageID ? Math.Min(easy.count + 1, c.count) : 0) + "/" + c.count), screen.challengeProgress.Select(t => t.text));
	}

	[Fact]
	public void CountsStopWithTheGameAreKeptForTodayAndClearedFromAnEarlierDayOnLoad()
	{
		PlayerInventory inventory = StartGame();
		ChallengeStorage.ChallengeData easy = storage.GetEasyChallenge();
		Send(easy, 1);
		Engine.Reset();
		Send(easy, 1);
		Assert.Equal(1, StartGame().GetAmountFinished(easy));

		// The inventory's serialized form with every date it holds moved a day back.
		SerializationInfo info = new SerializationInfo(typeof(PlayerInventory), new FormatterConverter());
		inventory.GetObjectData(info, new StreamingContext());
		SerializationInfo yesterday = new SerializationInfo(typeof(PlayerInventory), new FormatterConverter());
		foreach (SerializationEntry e in info)
			yesterday.AddValue(e.Name, e.Value is long date && date != 0 ? DateTime.FromBinary(date).AddDays(-1).ToBinary() : e.Value, e.ObjectType);
		PlayerInventory.SaveData((PlayerInventory)Activator.CreateInstance(typeof(PlayerInventory), BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { yesterday, new StreamingContext() }, null));
		Engine.Reset();
		Assert.Equal(0, StartGame().GetAmountFinished(easy));
	}
}
