/*
 * Shop and equip button for one inventory item. SetItem picks which price or owned group shows,
 * and SetStatus sets the equipped background and the "Equipped" or "Owned" label. OnClicked equips
 * an owned or default-unlocked item. Otherwise AttemptToBuy checks the level for the item's
 * category, then funds, and then adds, equips and redraws the item.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemButton : MonoBehaviour 
{
	public GameObject normalBG;
	public GameObject equippedBG;
	public GameObject coinsGroup;
	public GameObject bucksGroup;
	public GameObject levelGroup;
	public GameObject ownedGroup;
	public Image icon;

	public InventoryStorage.InventoryItem item;

	/// <summary>
	/// Owned and default-unlocked items get equipped; other ones go through the buy flow.
	/// </summary>
	public void OnClicked()
	{
		PlayerInventory inv = MobileGame.Instance.playerInventory;
		if (inv.HasInventoryItem (item.id) || InventoryStorage.Instance.IsDefaultUnlocked(item)) {
			if (!inv.IsItemEquipped (item.id)) {
				// EquipItem takes only held items, so a default-unlocked one is held from now on.
				inv.AddInventoryItem(item.id, false);
				inv.EquipItem(item.id);
                MobileGame.Instance.storeDisplay.DisplayConfiguration(null);
			}
		} else {
			AttemptToBuy();
		}
	}
	
	public void AttemptToBuy()
	{
		PlayerInventory inv = MobileGame.Instance.playerInventory;
		int level = 0;
		// Each category reads its own level (Boots uses FeetLevel, Gloves uses ArmsLevel); any
		// other category logs a warning and stops before the preview.
		switch (item.category) {
		case InventoryCategory.Body:
			level = inv.BodyLevel;
			break;
		case InventoryCategory.Boots:
			level = inv.FeetLevel;
			break;
		case InventoryCategory.Gloves:
			level = inv.ArmsLevel;
			break;
		case InventoryCategory.Head:
			level = inv.HeadLevel;
			break;
		default:
			Debug.LogWarning("Attempting to buy an item with an invalid category.");
			return;
		}

        // Display this item on the character body model.
        // Do so by creating a list, putting this item's ID in as the first element,
        // and passing it to storeDisplay.DisplayConfiguration
        System.Collections.Generic.List<string> itemIDList = new System.Collections.Generic.List<string>();
        itemIDList.Add(this.item.id);
        // The preview runs before the level and funds checks, so the item shows on the model even
        // when the purchase is refused.
        MobileGame.Instance.storeDisplay.DisplayConfiguration(itemIDList);


		// For example, requiredLevel 5 against a level of 4 is refused.
		if (item.requiredLevel > level) {
			Debug.Log("Level too low");
			MessageDialogs.ShowMessageDialog("Level Too Low", "Your level is too low to purchase this item.", "OK", null);
			return;
		}

		// Coin and buck costs are spent together; nothing is added unless the spend succeeds.
		if (!inv.AttemptToSpend (item.coinCost, item.buckCost, false)) {
			Debug.Log("Funds too low");
			MessageDialogs.ShowMessageDialog("Not Enough Money", "You can't afford to purchase this item.", "OK", null);
			return;
		}
		Debug.Log("Buying item");
		inv.AddInventoryItem (item.id, true);
		inv.EquipItem (item.id);
		// Redrawing switches this button to the owned view.
		SetItem (item);
	}

	public void SetItem(InventoryStorage.InventoryItem newItem)
	{
		item = newItem;
		PlayerInventory inv = MobileGame.Instance.playerInventory;
		// Precedence is owned or default-unlocked first, then a buck price above 0, then a coin
		// price above 0; e.g. buckCost 0 with coinCost 500 shows the coins group.
		if (inv.HasInventoryItem (newItem.id) || InventoryStorage.Instance.IsDefaultUnlocked(newItem)) {
			bucksGroup.SetActive(false);
			coinsGroup.SetActive(false);
			levelGroup.SetActive(false);
			ownedGroup.SetActive(true);
		} else if (newItem.buckCost > 0) {
			bucksGroup.SetActive(true);
			coinsGroup.SetActive(false);
			levelGroup.SetActive(false);
			ownedGroup.SetActive(false);
			Text t = bucksGroup.GetComponentInChildren<Text>();
			t.text = SIPrefix.GetDisplayString(newItem.buckCost, 3);
		} else if (newItem.coinCost > 0) {
			bucksGroup.SetActive(false);
			coinsGroup.SetActive(true);
			levelGroup.SetActive(false);
			ownedGroup.SetActive(false);
			Text t = coinsGroup.GetComponentInChildren<Text>();
			t.text = SIPrefix.GetDisplayString(newItem.coinCost, 5);
		} else {
			bucksGroup.SetActive(false);
			coinsGroup.SetActive(false);
			levelGroup.SetActive(true);
			ownedGroup.SetActive(false);
			Text t = levelGroup.GetComponentInChildren<Text>();
			// Items with no price of either kind show their required level.
			t.text = "Level " + newItem.requiredLevel;
		}

		SetStatus ();

	}

	public void SetStatus()
	{
		PlayerInventory inv = MobileGame.Instance.playerInventory;
		if (inv.HasInventoryItem (item.id) || InventoryStorage.Instance.IsDefaultUnlocked(item)) {
			if (inv.IsItemEquipped(item.id)) {
				equippedBG.SetActive(true);
                ownedGroup.GetComponentInChildren<Text>().text = "Equipped";
			} else {
				equippedBG.SetActive(false);
                ownedGroup.GetComponentInChildren<Text>().text = "Owned";
            }
		} else {
			// For unowned items only the background is changed; SetItem already hid the owned
			// group.
			equippedBG.SetActive(false);
		}
	}

}
