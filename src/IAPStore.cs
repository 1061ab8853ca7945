/*
 * Connects Unity IAP to the game. On enable it builds a purchasing configuration from the default
 * product catalog, with each product's payouts and store IDs, and starts asynchronous
 * initialization; IsReady becomes true only in the success callback. PurchaseObject records the
 * product ID and shows a busy dialog. The purchase callbacks credit currency payouts to the player
 * inventory, show a result dialog, and hide the busy dialog once no tracked purchase is
 * outstanding.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

public class IAPStore : MonoBehaviour, IStoreListener
{
    private IStoreController _controller;
    private IExtensionProvider _extensions;

    public static IAPStore Instance { get { return _instance; } }
    private static IAPStore _instance = null;

    public GameObject purchasingDialog;

    /// <summary>
    /// Holds one entry per started purchase; the same ID can appear more than once, and List.Remove
    /// drops only one occurrence.
    /// </summary>
    private List<string> _processingIDs = new List<string>();

    public bool IsReady { get; private set; }

    public void OnEnable()
    {
        if (_instance != this && _instance != null)
        {
            Debug.LogWarning("Attemping to create a second IAPStore, destroying the new one.");
            Destroy(this);
            return;
        }

        _instance = this;

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        var catalog = ProductCatalog.LoadDefaultCatalog();

        foreach (var item in catalog.allValidProducts)
        {
            var payouts = new List<PayoutDefinition>();
            foreach (var payout in item.Payouts)
            {
                // Payouts are copied into the definition so that ProcessPurchase can later read
                // them from the purchased product.
                payouts.Add(new PayoutDefinition(payout.typeString, payout.subtype, payout.quantity, payout.data));
            }

            // A product with no store-specific IDs is registered under its catalog ID alone.
            if (item.allStoreIDs.Count > 0)
            {
                var ids = new IDs();
                foreach (var id in item.allStoreIDs)
                {
                    ids.Add(id.id, id.store);
                }

                builder.AddProduct(item.id, item.type, ids, payouts);

            }
            else
            {
                builder.AddProduct(item.id, item.type, null, payouts);
            }
        }

        // Reset before Initialize so that readers see false until OnInitialized runs.
        IsReady = false;

        UnityPurchasing.Initialize(this, builder);
    }

    private void OnDisable()
    {
        if (_instance != this)
            return;
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("IAP Initialized");
        _controller = controller;
        _extensions = extensions;
        // A restore runs on each successful initialization. Its result arrives later in the
        // callback, and IsReady is set without waiting for it.
        _extensions.GetExtension<IAppleExtensions>().RestoreTransactions(result =>
        {
            if (!result)
                MessageDialogs.ShowMessageDialog("Error", "Unable to restore purchases.", "OK", null);
        });

        IsReady = true;
    }

    public Product[] GetProducts(Predicate<Product> filter)
    {
        // A null filter is replaced by one that accepts every product. _controller is set only in
        // OnInitialized, so this needs initialization to have succeeded.
        return Array.FindAll(_controller.products.all, filter == null ? p => true : filter);
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Any failure reason not listed below keeps "Unknown".
        string reason = "Unknown";
        switch (error)
        {
            case InitializationFailureReason.AppNotKnown:
                reason = "App Not Known";
                break;
            case InitializationFailureReason.NoProductsAvailable:
                reason = "No Products Available";
                break;
            case InitializationFailureReason.PurchasingUnavailable:
                reason = "Purchasing Unavailable";
                break;
        }

        Debug.LogWarning("Initialization Failed! Reason: " + reason);
    }

    public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
    {
        string reason = "Unknown Failure Reason";
        switch (p)
        {
            case PurchaseFailureReason.PurchasingUnavailable:
                reason = "Purchasing Unavailable";
                break;
            case PurchaseFailureReason.ExistingPurchasePending:
                reason = "Existing Purchase Pending";
                break;
            case PurchaseFailureReason.ProductUnavailable:
                reason = "Product Unavailable";
                break;
            case PurchaseFailureReason.SignatureInvalid:
                reason = "Signature Invalid";
                break;
            case PurchaseFailureReason.UserCancelled:
                reason = "User Cancelled";
                break;
            case PurchaseFailureReason.PaymentDeclined:
                reason = "Payment Declined";
                break;
            case PurchaseFailureReason.DuplicateTransaction:
                reason = "Duplicate Transaction";
                break;
            case PurchaseFailureReason.Unknown:
                reason = "Unknown";
                break;
        }

        MessageDialogs.ShowMessageDialog("Purchasing Failed", "Reason: " + reason, "OK", null);

        // The busy state for this product is cleared on failure too, so the dialog can close.
        PurchaseFinished(i.definition.id);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        foreach (var payout in e.purchasedProduct.definition.payouts)
        {
            // Only currency payouts are credited; the quantity is cast to int, so 99.9 becomes 99.
            // Subtypes other than exactly "bucks" or "coins" credit nothing.
            if (payout.type == PayoutType.Currency)
            {
                int amt = (int)payout.quantity;

                if (payout.subtype.CompareTo("bucks") == 0)
                    MobileGame.Instance.playerInventory.AddBucks(amt, "IAP", true);
                else if (payout.subtype.CompareTo("coins") == 0)
                    MobileGame.Instance.playerInventory.AddCoins(amt, "IAP", true);
            }
        }

		MessageDialogs.ShowMessageDialog("Purchasing Succeeded", "Thank you for your purchase!", "OK", null);

        PurchaseFinished(e.purchasedProduct.definition.id);
        // Complete tells Unity IAP the purchase is fully handled, so it is not delivered again.
        return PurchaseProcessingResult.Complete;
    }

    private void PurchaseFinished(string id)
    {
        _processingIDs.Remove(id);

        // The dialog hides only when every tracked purchase has finished; with two IDs pending,
        // the first callback leaves it open.
        if (_processingIDs.Count <= 0)
            purchasingDialog.SetActive(false);
    }

    public void PurchaseObject(string id)
    {
        _processingIDs.Add(id);

        purchasingDialog.SetActive(true);

        _controller.InitiatePurchase(id);
    }
}
