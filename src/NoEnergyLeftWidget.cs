/*
 * Gives two ways to regain stamina: spending one Stunt Buck through BuyPotion, or watching a
 * rewarded ad. Each success restores one stamina, saves the inventory and raises
 * onSomeHealthRecovered. When funds are short, the dialog's OK opens the bank store and hides
 * rootScreen.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class NoEnergyLeftWidget : MonoBehaviour 
{
	public GameObject rootScreen;
	public StoreScreen storeScreen;

	public UnityEngine.Events.UnityEvent onSomeHealthRecovered;

	public void BuyPotion()
	{
		PlayerInventory inv = MobileGame.Instance.playerInventory;
		if (inv.AttemptToSpend (0, 1, true)) {
			inv.RecoverSomeStamina (1f);
			// Saving at once keeps the recovered stamina if the game closes.
			inv.Save ();
			if (onSomeHealthRecovered != null) {
				onSomeHealthRecovered.Invoke ();
			}
		} else {
			MessageDialogs.ShowMessageDialog("Insufficient Funds", "Don't have enough Stunt Bucks.", "OK", 
			                                 () =>
			                                 {
													storeScreen.ShowBankStore();
													rootScreen.SetActive(false);
												});
		}
    }

	public void WatchAd()
	{
		ShowOptions options = new ShowOptions();
		options.resultCallback = HandleAdShowResult;
		// The result arrives later through HandleAdShowResult, for the "rewardedVideo" placement.
		Advertisement.Show ("rewardedVideo", options);
	}

	private void HandleAdShowResult(ShowResult result)
	{
		switch (result) {
			// Only a finished ad grants stamina; a skipped ad logs a warning, and a failed one
			// shows an error dialog.
			case ShowResult.Finished:
				MobileGame.Instance.playerInventory.RecoverSomeStamina (1f);
				MobileGame.Instance.playerInventory.Save ();
				if (onSomeHealthRecovered != null) {
					onSomeHealthRecovered.Invoke ();
				}
			break;
		case ShowResult.Skipped:
			Debug.LogWarning("Ad skipped.");
			break;
		case ShowResult.Failed:
			MessageDialogs.ShowMessageDialog("Ad Error", "There was an error retrieving an ad.", "OK", null);
			Debug.LogError("Finding ad failed.");
			break;
		}
	}

}
