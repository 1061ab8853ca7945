/*
 * On enable, sets the child Text to the name of the first equipped item in this category; if none
 * matches, the text is left as it was.
 */
using UnityEngine;
using UnityEngine.UI;

public class EquippedItemButton : MonoBehaviour 
{
	public InventoryCategory category;

	void OnEnable()
	{
		SetText();
	}

	public void SetText()
	{
		Text text = GetComponentInChildren<Text> ();
		string[] items = MobileGame.Instance.playerInventory.GetAllEquippedItems ();
		for (int i = 0; i < items.Length; i++) {
			InventoryStorage.InventoryItem item = InventoryStorage.Instance.GetItem(items[i]);
			if (item.category == category) {
				text.text = item.name;
				break;
			}
		}
	}
}
