/*
 * Fills the bank grid when the screen starts. It adds one button per consumable store product, but
 * only if the store is ready, and then one button per bucksForCoins entry. The purchase dialog is
 * then handed to IAPStore.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class BankScreen : MonoBehaviour 
{
    [System.Serializable]
    public struct BucksForCoinsEntry
    {
        public int buckCost;
        public int coinsRecieved;
    }

    public BucksForCoinsEntry[] bucksForCoins;
    public Transform gridDisplay;
    public GameObject buttonPrefab;
    public GameObject purchaseDialog;

	// Use this for initialization
	void Start () 
	{
		if (IAPStore.Instance.IsReady)
		{
            // Sums only the payouts whose subtype is exactly "bucks", e.g. payouts of 100 and 20
            // bucks show 120; each quantity is truncated to int.
            Product[] consumables = IAPStore.Instance.GetProducts(p => p.definition.type == ProductType.Consumable);
			foreach (var p in consumables)
			{
				int bucks = 0;

				foreach (var payout in p.definition.payouts)
				{
					if (payout.subtype.CompareTo("bucks") == 0)
					{
						bucks += (int)payout.quantity;
					}
				}

				GameObject g = Instantiate(buttonPrefab);
				BankButton b = g.GetComponent<BankButton>();

				b.SetRealMoneyCost(p.metadata.localizedPriceString, p.definition.id, bucks);
				// Passing false keeps the prefab's local layout values under the grid instead of
				// preserving its world position.
				g.transform.SetParent(gridDisplay, false);
			}
		}

		// Coin trades are added after the real-money products, so they appear later in the grid.
		foreach (var bucks in bucksForCoins) {
			GameObject g = Instantiate(buttonPrefab);
			BankButton b = g.GetComponent<BankButton>();
			
			b.SetStuntBucks(bucks.buckCost, bucks.coinsRecieved);
			g.transform.SetParent(gridDisplay, false);
		}

		IAPStore.Instance.purchasingDialog = purchaseDialog;
	}
}
