/*
 * Checks that coin and cash texts follow every currency change without extra frames: 300 and 5 are
 * added, then spending 100 and 2 leaves "200 3".
 */
using UnityEngine.UI;
using Xunit;

public class CurrencyDisplayTests : GameScene
{
	[Fact]
	public void CoinAndCashTextsRedrawOnEveryCurrencyChange()
	{
		Text coins = Add<CoinText>("Coins").GetComponent<Text>(), cash = Add<CashText>("Cash").GetComponent<Text>();
		Frames(1);
		Assert.Equal("0 0", coins.text + " " + cash.text);
		inv.AddCoins(300, "test");
		inv.AddBucks(5, "test");
		Assert.Equal("300 5", coins.text + " " + cash.text);
		inv.AttemptToSpend(100, 2);
		Assert.Equal("200 3", coins.text + " " + cash.text);
	}
}
