/*
 * Configures one bank entry as either a Stunt Bucks trade for coins or a real-money store product.
 * BuyThing routes the click to the matching purchase path, based on whichever setter ran last.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class BankButton : MonoBehaviour 
{
	public Text realCostText;
	public Text stuntBucksCostText;
	public Text valueText;
	public GameObject stuntBucksCostGroup;
	public GameObject buckImage;
	public GameObject coinImage;

	private int _bucksCost = 0;
	private int _bucksValue = 0;
	private string _storePurchaseID = null;
	/// <summary>
	/// Set by the two setters; a button that has had neither called behaves as a bucks trade.
	/// </summary>
	private bool _costsBucks = true;

	public void SetStuntBucks(int bucks, int value)
	{
		_costsBucks = true;
		_bucksCost = bucks;
		_bucksValue = value;
		realCostText.gameObject.SetActive (false);
		stuntBucksCostText.text = bucks.ToString ();
		valueText.text = SIPrefix.GetDisplayString (value, 4);
		stuntBucksCostGroup.SetActive (true);
		coinImage.SetActive (true);
		buckImage.SetActive (false);
	}

	public void SetRealMoneyCost(string cost, string storeID, int value)
	{
		_costsBucks = false;
		stuntBucksCostGroup.SetActive (false);
		realCostText.gameObject.SetActive (true);
		realCostText.text = cost;
		// Real-money mode leaves _bucksCost and _bucksValue untouched and uses only the store ID.
		_storePurchaseID = storeID;
		coinImage.SetActive (false);
		buckImage.SetActive (true);
		valueText.text = SIPrefix.GetDisplayString (value, 4);
	}

	public void BuyThing()
	{
		if (_costsBucks) {
			BuyWithBucks ();
		} else {
			BuyWithRealMoney ();
		}
	}

	private void BuyWithBucks()
	{
		// Spends zero coins and _bucksCost bucks; coins are granted only when that spend succeeds.
		if (MobileGame.Instance.playerInventory.AttemptToSpend (0, _bucksCost, false)) {
			MobileGame.Instance.playerInventory.AddCoins (_bucksValue, "Traded For Bucks", true);
		} else {
			MessageDialogs.ShowMessageDialog ("Insufficient Funds", "You don't have enough Stunt Bucks to buy this pack.", "OK", null);
		}
	}

	private void BuyWithRealMoney()
	{
		// The purchase result is handled inside IAPStore; nothing on this button changes here.
		IAPStore.Instance.PurchaseObject (_storePurchaseID);
	}
}
