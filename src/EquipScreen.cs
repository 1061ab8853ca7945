/*
 * Lists equip buttons for one inventory category. The four public setters pick the category, and
 * Fill makes a button for each available item, with its icon from the "carl" bundle. OnDisable
 * removes those buttons. Enabling fills the list, and changing the category while active clears
 * and refills it. Each button's click also refreshes every listed button's status, so the equipped
 * markers follow the latest choice.
 */
using UnityEngine;
using UnityEngine.UI;

public class EquipScreen : MonoBehaviour
{
	public GameObject itemButtonPrefab;
	public Transform contentTf;

	private InventoryCategory _category;

	public void SetHeadCategory()
	{
		SetCategory (InventoryCategory.Head);
	}

	public void SetBodyCategory()
	{
		SetCategory (InventoryCategory.Body);
	}

	public void SetGlovesCategory()
	{
		SetCategory (InventoryCategory.Gloves);
	}

	public void SetBootsCategory()
	{
		SetCategory (InventoryCategory.Boots);
	}

	/// <summary>
	/// Rebuilds the list only while shown, removing the old category's buttons first; otherwise
	/// OnEnable fills it with the stored category.
	/// </summary>
	public void SetCategory(InventoryCategory cat)
	{
		_category = cat;
		if (gameObject.activeSelf) {
			OnDisable();
			Fill();
		}
	}

	private void Fill()
	{
		InventoryStorage.InventoryItem[] items = InventoryStorage.Instance.GetItemsByCategory (_category);
		foreach (InventoryStorage.InventoryItem i in items) {
			// Items marked unavailable get no button.
			if (!i.available) {
				continue;
			}

			GameObject newButton = Instantiate (itemButtonPrefab);
			newButton.transform.SetParent (contentTf);
			// SetParent keeps world transform by default, so the scale is reset to undo any canvas
			// scaling.
			newButton.transform.localScale = Vector3.one;

			Sprite s = AssetBundleLoader.Instance.LoadSprite ("carl", i.iconName);
		
			// Ensure each sprite is in fact set
			ItemButton itemBtn = newButton.GetComponent<ItemButton>();
			itemBtn.icon.sprite = s;
            itemBtn.icon.color = Color.white;

          Button b = newButton.GetComponent<Button>();
          b.onClick.AddListener(ResetButtonStatuses);

			itemBtn.SetItem (i);
          
		}
	}

	void OnEnable()
	{
		Fill ();
	}

	void OnDisable()
	{
		while (contentTf.childCount > 0) {
			// Always takes index 0 and unparents before Destroy, because Destroy is deferred to
			// the end of the frame; without SetParent(null) childCount would not drop and the loop
			// would not end.
			Transform child = contentTf.GetChild(0);

			child.SetParent(null);
			Destroy(child.gameObject);
		}		
	}

    public void ResetButtonStatuses()
    {
        // Collects the ItemButton components of active children only, which are the buttons built
        // by Fill.
        ItemButton[] buttons = GetComponentsInChildren<ItemButton>();

        foreach (ItemButton button in buttons)
        {
            button.SetStatus();
        }
    }
}
