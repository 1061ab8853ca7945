/*
 * Tests daily challenges: each dispatch of a challenge's message counts toward it, its coin reward
 * is paid once when the count is reached, and DailyChallengesScreen shows today's three challenges
 * with their progress. The second test checks that counts survive Engine.Reset within a day and
 * are cleared once they belong to an earlier day, both when a saved game loads and when a running
 * game gets its next message.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ChallengeTests : GameScene
{
	static ChallengeStorage.ChallengeData Easy { get { return ChallengeStorage.Instance.GetEasyChallenge(); } }

	static void Send(ChallengeStorage.ChallengeData challenge, int times)
	{
		for (int i = 0; i < times; i++) Dispatcher.Dispatch(challenge.messageID, new GameObject("Carl"));
	}

	static Text[] Texts() { return new[] { Add<Text>("A"), Add<Text>("B"), Add<Text>("C") }; }

	[Fact]
	public void ChallengeMessagesPayTheRewardOnceAndTheScreenShowsTodaysProgress()
	{
		ChallengeStorage.ChallengeData easy = Easy;
		Send(easy, easy.count - 1);
		Assert.Equal(0, inv.Coins);
		Send(easy, 1);
		Assert.Equal(easy.rewardAmt, inv.Coins);
		Send(easy, 1);
		Assert.Equal(easy.rewardAmt, inv.Coins);

		GameObject panel = new GameObject("Challenges");
		panel.SetActive(false);
		DailyChallengesScreen screen = panel.AddComponent<DailyChallengesScreen>();
		screen.countDown = Add<Text>("Countdown");
		screen.challengeNames = Texts();
		screen.challengeDescriptions = Texts();
		screen.challengeProgress = Texts();
		panel.SetActive(true);
		ChallengeStorage.ChallengeData[] today = { easy, ChallengeStorage.Instance.GetMediumChallenge(), ChallengeStorage.Instance.GetHardChallenge() };
		Assert.Equal(today.Select(c => c.name), screen.challengeNames.Select(t => t.text));
		Assert.Equal(today.Select(c => c.description), screen.challengeDescriptions.Select(t => t.text));
		// Easy got count+1 messages but shows at most its count, e.g. "5/5" for a count of 5;
		// challenges with another message show 0.
		Assert.Equal(today.Select(c => (c.messageID == easy.messageID ? Math.Min(easy.count + 1, c.count) : 0) + "/" + c.count), screen.challengeProgress.Select(t => t.text));
	}

	[Fact]
	public void CountsAreKeptForTodayAndThoseOfAnEarlierDayClearedOnLoadAndOnTheNextMessage()
	{
		ChallengeStorage.ChallengeData easy = Easy;
		Send(easy, 1);
		Engine.Reset();
		Send(easy, 1);
		PlayerInventory today = StartGame();
		// The count from before the reset is kept and the message sent with no game started is
		// not, so exactly 1.
		Assert.Equal(1, today.GetAmountFinished(easy));

		// A game left running past midnight: its counts are yesterday's when the next message comes.
		PlayerInventory running = Aged(today, TimeSpan.FromDays(1));
		// The day-old count is cleared and this message counted, giving 1 again.
		running.MessageHandler(easy.messageID, null);
		Assert.Equal(1, running.GetAmountFinished(easy));

		// Saved a day old, the data loads with the count cleared.
		PlayerInventory.SaveData(Aged(today, TimeSpan.FromDays(1)));
		Engine.Reset();
		Assert.Equal(0, StartGame().GetAmountFinished(easy));
	}
}
