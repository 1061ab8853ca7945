/*
 * Keeps a Text showing the player's Coins with thousands separators. It refreshes once in Start
 * and again on every CURRENCY_VALUES_UPDATED message while the object is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent (typeof(Text))]
public class CoinText : MonoBehaviour {

	private Text _text;

	// Use this for initialization
	void Start () {
		_text = GetComponent<Text>();
	    // Initial fill, since no currency message may arrive soon.
	    SetTextValue(Dispatcher.Messages.CURRENCY_VALUES_UPDATED, null);
    }

	void OnEnable()
	{
		Dispatcher.RecordMessageHandler(Dispatcher.Messages.CURRENCY_VALUES_UPDATED, SetTextValue);
	}

	void OnDisable()
	{
		// Pairs with the registration in OnEnable, so re-enabling does not add a second handler.
		Dispatcher.EraseMessageHandler (Dispatcher.Messages.CURRENCY_VALUES_UPDATED, SetTextValue);
	}

	void SetTextValue(Dispatcher.Messages msg, object data)
	{
		_text.text = MobileGame.Instance.playerInventory.Coins.ToString ("N0");
	}
}
