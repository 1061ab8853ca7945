/*
 * Keeps a Text showing the player's Bucks with thousands separators. It refreshes once in Start
 * and again on each CURRENCY_VALUES_UPDATED message while enabled.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent (typeof(Text))]
public class CashText : MonoBehaviour {

	private Text _text;

	// Use this for initialization
	void Start () {
		_text = GetComponent<Text>();
		// Shows the current value at once instead of waiting for the next currency message.
		SetTextValue(Dispatcher.Messages.CURRENCY_VALUES_UPDATED, null);
	}

	void OnEnable()
	{
		Dispatcher.RecordMessageHandler(Dispatcher.Messages.CURRENCY_VALUES_UPDATED, SetTextValue);
	}

	void OnDisable()
	{
		// Unregistering on disable keeps hidden or destroyed labels out of the dispatcher's
		// handler list.
		Dispatcher.EraseMessageHandler (Dispatcher.Messages.CURRENCY_VALUES_UPDATED, SetTextValue);
	}

	void SetTextValue(Dispatcher.Messages msg, object data)
	{
		_text.text = MobileGame.Instance.playerInventory.Bucks.ToString ("N0");
	}
}
