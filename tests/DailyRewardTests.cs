/*
 * Opens the daily reward screen for today's CSV reward and checks that it pays once. It also
 * checks for an hh:mm:ss countdown, and that a second reward appears only after the save is aged
 * by a day.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DailyRewardTests : GameScene
{
	[Fact]
	public void TheDaysRewardIsPaidOnceADay()
	{
		DailyRewardsStorage.DailyRewardData reward = Storage<DailyRewardsStorage>("DailyRewards.csv").GetReward(DateTime.UtcNow);
		DailyRewardScreen screen = Inactive<DailyRewardScreen>("Reward");
		screen.countDown = Add<Text>("CountDown");
		screen.mark = new GameObject("Mark");
		Func<string> paid = () => inv.Coins + " " + inv.Bucks + " " + inv.HasInventoryItem(reward.rewardItemID);

		screen.gameObject.SetActive(true);
		Engine.Run(0.5f);
		Assert.False(screen.mark.activeSelf);
		Assert.Matches(@"^\d\d:\d\d:\d\d$", screen.countDown.text);
		string once = paid();
		// The expected string depends on the reward type. For example, a 50-coin reward gives "50
		// 0 False", and an item reward gives "0 0 True".
		Assert.Equal(reward.rewardType == RewardType.Coins ? reward.rewardAmt + " 0 False" : reward.rewardType == RewardType.Bucks ? "0 " + reward.rewardAmt + " False" : "0 0 True", once);
		Assert.Null(inv.CheckForReward());
		Assert.Equal(once, paid());
		Assert.NotNull(Aged(inv, TimeSpan.FromDays(1)).CheckForReward());
	}
}
