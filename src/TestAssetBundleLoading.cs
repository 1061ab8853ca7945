/*
 * Subscribes to AssetBundleLoader's error and finished events, then starts loading. Each frame it
 * shows the current file name, the percentage progress and the latest status line.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class TestAssetBundleLoading : MonoBehaviour
{

	public Text txt;
	private string _extra = string.Empty;

	private void Start()
	{
		AssetBundleLoader.Instance.errorHandler.AddListener(OnError);
		AssetBundleLoader.Instance.finishedHandler.AddListener(OnDone);
		AssetBundleLoader.Instance.StartLoad();
	}
	private void Update()
	{
		AssetBundleLoader.LoadingInfo info = AssetBundleLoader.Instance.GetLoadAmt();
		txt.text = "Name: " + info.fileName + "\nProgress: " + (info.progress * 100.0f).ToString("F1") + "%\n" + _extra;
	}

	public void OnError(string err, bool isNecessary)
	{
		// A later error replaces an earlier one, and OnDone replaces any error text.
		_extra = "Error: " + err;
	}

	public void OnDone()
	{
		_extra = "DONE!";
	}
}
