/// <summary>
/// Outfit slots; the slotted ones index PlayerInventory's slottedItems from 0. Unused is never
/// slotted.
/// </summary>
public enum InventoryCategory
{
	Head,
	Body,
	Gloves,
	Boots,
	Unused
}
