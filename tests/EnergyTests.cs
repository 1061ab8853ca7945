/*
 * Checks stamina spending and hourly or daily recovery on saves aged with Aged, and which
 * FireScreen state shows when stamina is below one point.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EnergyTests : GameScene
{
	[Fact]
	public void StaminaRefillsOnANewDayAndAPointAnHourOtherwise()
	{
		inv.RecoverStamina();
		Assert.True(inv.AttemptToSpendStamina(5f));
		Assert.False(inv.AttemptToSpendStamina(inv.CurrentStamina + 0.5f));
		// Age is half the hours since UTC midnight, capped at 2, so the aged save stays on the
		// same day. For example, at 01:00 the age is 0.5 h and stamina goes from 95 (100 less the
		// 5 spent) to 95.5.
		TimeSpan age = TimeSpan.FromHours(Math.Min(2, DateTime.UtcNow.TimeOfDay.TotalHours / 2));

		PlayerInventory later = Aged(inv, age);
		later.RecoverStamina();
		Assert.Equal(95 + age.TotalHours, later.CurrentStamina, 2);
		later = Aged(later, TimeSpan.FromDays(1));
		later.RecoverStamina();
		Assert.Equal(100, later.CurrentStamina);
	}

	[Fact]
	public void FireScreenOpensInItsRecoverStateBelowOnePoint()
	{
		FireScreen fire = Inactive<FireScreen>("Fire");
		GameObject start = new GameObject("Start"), recover = new GameObject("Recover");
		fire.tutorialState = fire.startState = new FireScreen.State { turnOn = new[] { start }, turnOff = new[] { recover } };
		fire.recoverState = new FireScreen.State { turnOn = new[] { recover }, turnOff = new[] { start } };
		fire.powerDisplay = Add<PowerDisplay>("Power");
		Text power = fire.powerDisplay.valueText = Add<Text>("Value");
		Action open = () =>
		{
			fire.gameObject.SetActive(false);
			fire.gameObject.SetActive(true);
		};

		open(); // the first visit shows the tutorial
		open();
		Assert.True(start.activeSelf && !recover.activeSelf);
		// Spending 99.5 from a full 100 leaves 0.5, which is below one point. The display is
		// expected to show 0/100.
		Assert.True(inv.AttemptToSpendStamina(99.5f));
		open();
		Assert.True(recover.activeSelf && !start.activeSelf);
		Assert.Equal("0/100", power.text);
	}
}
