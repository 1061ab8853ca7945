using System;
using System.Collections.Generic;
using UnityEngine;

public class ItemStorage<T> : ScriptableObject where T : IStoreableItem, new()
{
	private Dictionary<string, int> _itemIdxDictionary;
	private List<T> _items;

	public void LoadItemData(string data)
	{
		_items = new List<T>(Utils.LoadCSVItems<T>(data));
		_itemIdxDictionary = new Dictionary<string, int>();
	    for (var i = 0; i < _items.Count; i++)
	    {
	        // Dictionary.Add throws on a repeated id, so every id in the data must be unique.
	        _itemIdxDictionary.Add(_items[i].GetId(), i);
	    }
	}

    /// <summary>
    /// Gets every item.  THIS SHOULD ONLY BE USED A LITTLE BIT (like, loading character shop mannequins or something).
    /// </summary>
    /// <returns></returns>
    public T[] GetAllItems()
	{
		//a lot of places used to assume that you'd get nothing back, so, just return null instead of an exception
		return _items == null ? null : _items.ToArray();
	}

	public T[] FilterItems(Predicate<T> filter)
	{
		if (_items == null)
			return null;
		var itemList = _items.FindAll(filter);
		return itemList.ToArray();
	}

	/// <summary>
	/// LoadItemData must run first. A missing id yields default(T), which is null for class item
	/// types.
	/// </summary>
	public T GetItem(string id)
	{
		//if the item is not found in the dictionary, return the default value.
		return !_itemIdxDictionary.ContainsKey(id) ? default(T) : _items[_itemIdxDictionary[id]];
	}
}
