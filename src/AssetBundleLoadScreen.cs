/*
 * Drives a loading screen around the AssetBundleLoader singleton. Start subscribes to the loader's
 * error, finished, requires-download and done-loading events, then starts a check and shows the
 * checking panel. Loader callbacks switch between the four panels, and the player's buttons lead
 * to StartDownloading, SkipDownloading or Quit. Finishing, whether signalled by the loader or
 * skipped, runs two coroutines in turn: game setup plus the first asset batch, then a level
 * rebuild whose callback loads the second batch. After that, the whole hierarchy holding this
 * screen is destroyed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class AssetBundleLoadScreen : MonoBehaviour 
{
	/// <summary>
	/// Names one prefab to load; both strings are lowercased before the lookup, so their case in
	/// the inspector does not matter.
	/// </summary>
	[System.Serializable]
	public struct BundleObject
	{
		public string objectName;
		public string bundleName;
	}

	private enum MessageScreen
	{
		CHECKING,
		ASKING,
		DOWNLOADING,
		ERROR
	}

	public GameObject checking;
	public GameObject asking;
	public GameObject downloading;
	public GameObject error;
	public GameObject neverDownloadedError;
	public Text errorText;
	public Text amountText;
	public GameObject errorSkipButton;
	public GameObject errorExitButton;
	public GameObject askSkipButton;
	public GameObject askExitButton;
	public BundleObject[] immediatelyInstantiate;
	public BundleObject[] afterCreationImmediatelyInstantiate;

	/// <summary>
	/// Every panel is compared against the same value, so exactly one of the four ends up active.
	/// </summary>
	private void ShowMessageScreen(MessageScreen screen)
	{
		checking.SetActive (screen == MessageScreen.CHECKING);
		asking.SetActive (screen == MessageScreen.ASKING);
		downloading.SetActive (screen == MessageScreen.DOWNLOADING);
		error.SetActive (screen == MessageScreen.ERROR);
	}

	private void Start()
	{
		AssetBundleLoader.Instance.errorHandler.AddListener (OnError);
		AssetBundleLoader.Instance.finishedHandler.AddListener (OnComplete);
		AssetBundleLoader.Instance.requiresDownloadHandler.AddListener (OnLoadMessage);
		// Each done-loading event calls StartLoading again, so the check reruns and its outcome
		// picks the next panel.
		AssetBundleLoader.Instance.doneLoadingHandler.AddListener (StartLoading);

		// The listeners are added before the first StartLoad, so any event that call raises
		// already reaches this screen.
		StartLoading();
	}

	public void StartLoading()
	{
		AssetBundleLoader.Instance.StartLoad ();
		ShowMessageScreen (MessageScreen.CHECKING);
	}

	private void OnError(string error, bool isNecessary)
	{
		errorText.text = error;
		// A necessary failure offers only Exit and adds a warning line; an optional one offers
		// Skip instead.
		if (isNecessary) {
			errorSkipButton.SetActive(false);
			errorExitButton.SetActive(true);
			errorText.text += "\nYou will not be able to play if don't try again!";
		} else {
			errorSkipButton.SetActive(true);
			errorExitButton.SetActive(false);
		}
		ShowMessageScreen (MessageScreen.ERROR);
	}

	/// <summary>
	/// The thresholds are powers of 1024 and "0.0#" keeps one or two decimals, e.g. 1,572,864 bytes
	/// gives "1.5 MB", 1024 gives "1.0 KB" and 500 gives "500 bytes".
	/// </summary>
	private string MemSizeToString(ulong bytes)
	{
		string ret = bytes + " bytes";
		if (bytes >= 1073741824) {
			ret = string.Format ("{0:0.0#}", bytes / 1073741824f) + " GB";
          
		} else if (bytes >= 1048576) {
			ret = string.Format ("{0:0.0#}", bytes / 1048576f) + " MB";
          
		} else if (bytes >= 1024) {
			ret = string.Format ("{0:0.0#}", bytes / 1024f) + " KB";
          
		} else {
			ret = bytes + " bytes";
		}
		return ret;
	}

	private void OnLoadMessage(ulong bytes, bool isNecessary)
	{
		amountText.text = MemSizeToString(bytes) + " to download";
		// This mirrors OnError: a required download hides Skip and shows Exit, and an optional one
		// does the reverse.
		if (isNecessary) {
			amountText.text += "\nYou will not be able to play unless you download this!";
			askExitButton.SetActive (true);
			askSkipButton.SetActive (false);
		} else {
			askExitButton.SetActive (false);
			askSkipButton.SetActive (true);
		}

		ShowMessageScreen (MessageScreen.ASKING);
	}

    // this is run from pressing the START DOWNLOAD button or
    // when attempting to reload after an error!
	public void StartDownloading()
	{
		ShowMessageScreen (MessageScreen.DOWNLOADING);

		// this isn't a "LoadAssetBundle.",
		// this is a "Grab NEW STUFF from the server".
		AssetBundleLoader.Instance.LoadFromServer ();
	}

	public void SkipDownloading()
	{
		// go on without the download.
		OnComplete ();
	}

	public void Quit()
	{
		Application.Quit ();
	}

	/// <summary>
	/// Reached both from the loader's finished event and from SkipDownloading.
	/// </summary>
	private void OnComplete()
	{
		StartCoroutine(InstantiateNecessaryThings());
	}

	private IEnumerator InstantiateNecessaryThings()
	{
        // SetupGame runs before any bundle asset is instantiated.
        MobileGame.Instance.SetupGame();
        // attempt to instantiate everything...
        foreach (var bo in immediatelyInstantiate)
        {
            Debug.Log("Attempting to load " + bo.objectName + " from asset bundle " + bo.bundleName);
            AssetBundleRequest req = AssetBundleLoader.Instance.AsyncLoadAsset(bo.bundleName.ToLower(), bo.objectName.ToLower());
            // Polls once per frame until the async load completes, so the assets load one at a
            // time in array order.
            while (!req.isDone)
            {
                yield return null;
            }

            GameObject.Instantiate(req.asset);
        }
        // The second batch waits until the rebuild invokes OnEverythingCreated.
        MobileGame.Instance.StartLevelRebuild(OnEverythingCreated);
	}

	private void OnEverythingCreated()
	{
		StartCoroutine (FinalBit ());
	}

	private IEnumerator FinalBit()
	{
		foreach (var bo in afterCreationImmediatelyInstantiate)
		{
			Debug.Log("Attempting to load " + bo.objectName + " from asset bundle " + bo.bundleName);
			AssetBundleRequest req = AssetBundleLoader.Instance.AsyncLoadAsset(bo.bundleName.ToLower(), bo.objectName.ToLower());
			while (!req.isDone)
			{
				yield return null;
			}
			
			GameObject.Instantiate(req.asset);
		}
		
		// Climbs to the topmost transform so the entire loading UI tree is destroyed, not just
		// this object.
		Transform root = transform;
		while (root.parent != null) {
			root = root.parent;
		}
		Destroy (root.gameObject);
	}
}
