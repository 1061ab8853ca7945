/*
 * Each test starts from a scene with item definitions imported from Items.csv and the carl bundle
 * loaded from a local stub folder. One test clicks an ItemButton through level, funds, purchase,
 * equip and preview outcomes. The other opens EquipScreen for two categories and reads which info
 * group each button shows.
 */
using System;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StoreTests : GameScene
{
	readonly InventoryStorage items;

	public StoreTests()
	{
		items = Storage<InventoryStorage>("Items.csv");
		items.defaultEquippedItems = new[] { "head_cap", "body_tshirt", "gloves_work", "boots_sneakers" };
		AssetBundleLoader loader = UnityEngine.Object.Instantiate(AddPrefab<AssetBundleLoader>("Loader"));
		// AbsoluteUri turns the repository path into a file URI used as the loader's base address.
		loader.baseURL = new Uri(Root + "/stubs/content").AbsoluteUri;
		loader.version = "1";
		loader.bundleNames = new[] { "carl" };
		// Whenever the loader reports that a download is required, the listener starts it at once
		// instead of asking the user.
		loader.requiresDownloadHandler.AddListener((size, missing) => loader.LoadFromServer());
		bool loaded = false;
		loader.finishedHandler.AddListener(() => loaded = true);
		loader.StartLoad();
		// Loading finishes asynchronously, so frames are pumped for at most 500 iterations with 2
		// ms sleeps before the assert.
		for (int i = 0; i < 500 && !loaded; i++)
		{
			Engine.Frame();
			Thread.Sleep(2);
		}
		Assert.True(loaded);
	}

	/// <summary>
	/// The four info groups are children named bucks, coins, level and owned, each with a Text; the
	/// equip screen test finds them again by these names.
	/// </summary>
	static ItemButton ItemButtonPrefab()
	{
		ItemButton prefab = AddPrefab<ItemButton>("ItemButton");
		prefab.gameObject.AddComponent<Button>();
		prefab.icon = prefab.gameObject.AddComponent<Image>();
		prefab.equippedBG = Engine.Prefab("Equipped", prefab.transform);
		GameObject[] groups = new[] { "bucks", "coins", "level", "owned" }.Select(n => Engine.Prefab(n, prefab.transform).AddComponent<Text>().gameObject).ToArray();
		prefab.bucksGroup = groups[0];
		prefab.coinsGroup = groups[1];
		prefab.levelGroup = groups[2];
		prefab.ownedGroup = groups[3];
		return prefab;
	}

	[Fact]
	public void ClickedItemIsCheckedForLevelThenFundsThenBoughtEquippedAndPreviewed()
	{
		MobileCarlFactory factory = Add<MobileCarlFactory>("Factory");
		factory.poseCarlPrefab = Engine.Prefab("Carl");
		Engine.Prefab("Head", Engine.Prefab("Root", factory.poseCarlPrefab.transform).transform);
		CharacterDisplay display = Inactive<CharacterDisplay>("Display");
		display.displayPoint = display.transform;
		display.gameObject.SetActive(true);
		MessageDialogs dialogs = Inactive<MessageDialogs>("Dialogs");
		dialogs.dialog = new GameObject("Dialog");
		dialogs.titleText = Add<Text>("Title");
		dialogs.messageText = Add<Text>("Message");
		dialogs.yesButton = Add<Text>("Yes").gameObject.AddComponent<Button>();
		dialogs.noButton = Add<Text>("No").gameObject.AddComponent<Button>();
		dialogs.gameObject.SetActive(true);
		ItemButton button = UnityEngine.Object.Instantiate(ItemButtonPrefab());
		// Each click assigns the item, runs OnClicked and advances one frame so dialogs and the
		// preview update before the asserts.
		Action<string> click = id =>
		{
			button.item = items.GetItem(id);
			button.OnClicked();
			Frames(1);
		};
		inv.AddCoins(1000, "test");
		inv.AddBucks(25, "test");

		// gloves_boxing is refused on level, and boots_rocket on price; neither is bought and the
		// balances stay at 1000 and 25.
		click("gloves_boxing");
		Assert.Equal("Level Too Low", dialogs.titleText.text);
		click("boots_rocket");
		Assert.Equal("Not Enough Money", dialogs.titleText.text);
		Assert.Equal(new[] { 1000, 25 }, new[] { inv.Coins, inv.Bucks });
		Assert.False(inv.HasInventoryItem("gloves_boxing") || inv.HasInventoryItem("boots_rocket"));

		// Hiding the dialog first lets the next assert show that a successful purchase opens none.
		dialogs.dialog.SetActive(false);
		// head_propeller costs exactly the 25 bucks, so Bucks drops to 0 and the hat appears under
		// the preview Carl's Head node.
		click("head_propeller");
		Assert.False(dialogs.dialog.activeSelf);
		Assert.Equal(0, inv.Bucks);
		Assert.True(inv.IsItemEquipped("head_propeller"));
		Assert.NotNull(GameObject.Find("Carl(Clone)/Root/Head/PropellerHat(Clone)"));
		Assert.Equal("Equipped", button.ownedGroup.activeSelf ? button.ownedGroup.GetComponent<Text>().text : null);

		// An owned item is equipped without charge and replaces the propeller in the head slot,
		// including its preview object.
		inv.AddInventoryItem("head_helmet");
		click("head_helmet");
		Assert.True(inv.IsItemEquipped("head_helmet"));
		Assert.False(inv.IsItemEquipped("head_propeller"));
		Assert.Equal(1000, inv.Coins);
		Assert.Null(GameObject.Find("Carl(Clone)/Root/Head/PropellerHat(Clone)"));

		// head_cap is already owned, so raising its required level does not block equipping it.
		items.GetItem("head_cap").requiredLevel = 2;
		click("head_cap");
		Assert.False(dialogs.dialog.activeSelf);
		Assert.True(inv.IsItemEquipped("head_cap"));

		inv.AddInventoryItem("hero_cape");
		inv.EquipItem("hero_cape");
		// Equipping twice and unequipping once leaves the item unequipped, so repeated equips do
		// not stack.
		inv.EquipItem("hero_cape");
		inv.UnequipItem("hero_cape");
		Assert.False(inv.IsItemEquipped("hero_cape"));
	}

	[Fact]
	public void EquipScreenListsTheAvailableItemsOfItsCategoryWithPriceLevelOrOwned()
	{
		ItemButton prefab = ItemButtonPrefab();
		GameObject[] groups = { prefab.bucksGroup, prefab.coinsGroup, prefab.levelGroup, prefab.ownedGroup };
		EquipScreen screen = Inactive<EquipScreen>("Equip");
		screen.itemButtonPrefab = prefab.gameObject;
		screen.contentTf = screen.transform;
		Func<InventoryCategory, string> list = category =>
		{
			screen.SetCategory(category);
			screen.gameObject.SetActive(true);
			return string.Join(", ", screen.GetComponentsInChildren<ItemButton>().Select(b =>
			{
				// Single requires exactly one of the four groups to be active on each button.
				GameObject shown = groups.Select(g => b.transform.Find(g.name).gameObject).Single(g => g.activeSelf);
				return b.item.id + " " + shown.name + " " + shown.GetComponent<Text>().text;
			}));
		};
		// Unavailable items are left out of the list, so head_helmet does not appear under Head.
		items.GetItem("head_helmet").available = false;

		Assert.Equal("head_cap owned Owned, head_propeller bucks 25", list(InventoryCategory.Head));
		// Owned items show Owned, buyable ones their price in bucks or coins, and gloves_gold its
		// required level.
		Assert.Equal("gloves_work owned Owned, gloves_boxing coins 1200, gloves_gold level Level 4", list(InventoryCategory.Gloves));
	}
}
