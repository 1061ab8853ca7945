using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class BankTests : Scene
{
	readonly MessageDialogs dialogs;

	public BankTests()
	{
		// The root stays inactive until the dialog's fields are assigned, so MessageDialogs only
		// wakes up once they are set.
		GameObject root = new GameObject("Dialogs");
		root.SetActive(false);
		dialogs = root.AddComponent<MessageDialogs>();
		dialogs.dialog = new GameObject("Panel");
		dialogs.dialog.SetActive(false);
		dialogs.titleText = Add<Text>("Title");
		dialogs.messageText = Add<Text>("Message");
		dialogs.yesButton = Add<Text>("Yes").gameObject.AddComponent<Button>();
		dialogs.noButton = Add<Text>("No").gameObject.AddComponent<Button>();
		root.SetActive(true);
		StartGame();
	}

	public override void Dispose()
	{
		Advertisement.testResult = ShowResult.Finished;
		base.Dispose();
	}

	static PlayerInventory Inventory { get { return MobileGame.Instance.playerInventory; } }

	/// <summary>
	/// Null while no dialog is up, otherwise the title of the one showing.
	/// </summary>
	string Shown() { return dialogs.dialog.activeSelf ? dialogs.titleText.text : null; }

	static BankButton[] Bank(out GameObject purchasing)
	{
		// Points the catalog stub at the test data file before IAPStore initializes from it.
		ProductCatalog.path = Data("IAPProductCatalog.json");
		Add<IAPStore>("IAP");
		BankButton tile = AddPrefab<BankButton>("Tile");
		tile.realCostText = Engine.Prefab("Price", tile.transform).AddComponent<Text>();
		tile.stuntBucksCostText = Engine.Prefab("Cost", tile.transform).AddComponent<Text>();
		tile.valueText = Engine.Prefab("Value", tile.transform).AddComponent<Text>();
		tile.stuntBucksCostGroup = Engine.Prefab("CostGroup", tile.transform);
		tile.buckImage = Engine.Prefab("Buck", tile.transform);
		tile.coinImage = Engine.Prefab("Coin", tile.transform);
		BankScreen bank = Add<BankScreen>("Bank");
		bank.buttonPrefab = tile.gameObject;
		bank.gridDisplay = new GameObject("Grid").transform;
		bank.purchaseDialog = purchasing = new GameObject("Purchasing");
		// Starts hidden so a test can see BankScreen show it while a purchase is under way.
		purchasing.SetActive(false);
		bank.bucksForCoins = new[] { new BankScreen.BucksForCoinsEntry { buckCost = 5, coinsRecieved = 1000 } };
		Engine.Frame();
		return bank.gridDisplay.GetComponentsInChildren<BankButton>();
	}

	[Fact]
	public void BankListsCatalogPacksAndTradesBucksForCoins()
	{
		BankButton[] tiles = Bank(out _);
		// Each tile reads as cost>value and B or C: "$0.99>100B" is a real-money pack of 100
		// bucks, "5>1000C" costs 5 bucks for 1000 coins.
		string[] shown = tiles.Select(b => (b.realCostText.gameObject.activeSelf ? b.realCostText.text : b.stuntBucksCostText.text)
			+ ">" + b.valueText.text + (b.buckImage.activeSelf ? "B" : "C")).ToArray();
		Assert.Equal(new[] { "$0.99>100B", "$4.99>550B", "$9.99>1200B", "5>1000C" }, shown);

		// With 4 bucks the 5-buck trade is refused and nothing changes; one more buck makes
		// exactly 5, which the trade spends for 1000 coins.
		Inventory.AddBucks(4, "test");
		tiles[3].BuyThing();
		Assert.Equal("Insufficient Funds", Shown());
		Assert.Equal((4, 0), (Inventory.Bucks, Inventory.Coins));
		Inventory.AddBucks(1, "test");
		tiles[3].BuyThing();
		Assert.Equal((0, 1000), (Inventory.Bucks, Inventory.Coins));
	}

	[Fact]
	public void RealMoneyPackAnswersUnpaidAndCreditsAnApprovedPurchaseOnce()
	{
		// Index 2 is the $9.99 pack of 1200 bucks, in the order the first test checks.
		BankButton pack = Bank(out GameObject purchasing)[2];
		pack.BuyThing();
		Assert.True(purchasing.activeSelf);
		// The store answers on the next frame, so only the purchasing panel shows until
		// Engine.Frame.
		Assert.Null(Shown());
		Engine.Frame();
		Assert.Equal("Purchasing Failed", Shown());
		Assert.Equal("Reason: Payment Declined", dialogs.messageText.text);
		Assert.False(purchasing.activeSelf);
		Assert.Equal(0, Inventory.Bucks);

		StandInStore.ApproveNextPurchase();
		pack.BuyThing();
		Engine.Frame();
		Assert.Equal("Purchasing Succeeded", Shown());
		Assert.Equal(1200, Inventory.Bucks);
		// The approval was used up, so a third purchase fails again, and the saved data confirms
		// the 1200 bucks were credited once.
		pack.BuyThing();
		Engine.Frame();
		Assert.Equal("Purchasing Failed", Shown());
		Assert.Equal(1200, PlayerInventory.LoadData().Bucks);
	}

	NoEnergyLeftWidget Widget(out float low)
	{
		// Spending 3 stamina leaves room to recover; low records the level the widget starts from.
		Inventory.AttemptToSpendStamina(3f);
		low = Inventory.CurrentStamina;
		NoEnergyLeftWidget w = Add<NoEnergyLeftWidget>("NoEnergy");
		w.rootScreen = new GameObject("Recover");
		w.onSomeHealthRecovered = new UnityEvent();
		w.storeScreen = Add<StoreScreen>("Store");
		w.storeScreen.equipPage = new GameObject("Equip");
		w.storeScreen.bankPage = new GameObject("BankPage");
		w.storeScreen.bankPage.SetActive(false);
		w.storeScreen.gameObject.SetActive(false);
		return w;
	}

	[Fact]
	public void PotionSpendsABuckForEnergyOrLeadsToTheBank()
	{
		NoEnergyLeftWidget w = Widget(out float low);
		int recovered = 0;
		w.onSomeHealthRecovered.AddListener(() => recovered++);
		Inventory.AddBucks(1, "test");
		w.BuyPotion();
		// One buck buys one stamina point, raises onSomeHealthRecovered once and is saved.
		Assert.Equal((0, low + 1f, 1), (Inventory.Bucks, Inventory.CurrentStamina, recovered));
		Assert.Equal(low + 1f, PlayerInventory.LoadData().CurrentStamina);

		w.BuyPotion();
		Assert.Equal("Insufficient Funds", Shown());
		Assert.Equal(low + 1f, Inventory.CurrentStamina);
		Assert.True(w.rootScreen.activeSelf);
		// With no bucks left, answering yes must open the store on its bank page and close the
		// recovery screen.
		dialogs.yesButton.onClick.Invoke();
		Assert.True(w.storeScreen.gameObject.activeSelf && w.storeScreen.bankPage.activeSelf);
		Assert.False(w.storeScreen.equipPage.activeSelf || w.rootScreen.activeSelf);
	}

	[Fact]
	public void FinishedAdGivesAPointSkippedNothingFailedAnError()
	{
		NoEnergyLeftWidget w = Widget(out float low);
		// Finished, the default, gives one point; Skipped gives nothing and no dialog; Failed
		// shows "Ad Error" and gives nothing.
		w.WatchAd();
		Assert.Equal(low + 1f, Inventory.CurrentStamina);
		Advertisement.testResult = ShowResult.Skipped;
		w.WatchAd();
		Assert.Null(Shown());
		Advertisement.testResult = ShowResult.Failed;
		w.WatchAd();
		Assert.Equal("Ad Error", Shown());
		Assert.Equal(low + 1f, Inventory.CurrentStamina);
	}
}
