/*
 * Toggles two object groups oppositely: hasCache objects follow the flag, while noCacheObjs show
 * when it is false.
 */
using UnityEngine;

public class AssetBundleAskScreen : MonoBehaviour
{
	public GameObject[] hasCache;
	public GameObject[] noCacheObjs;

	public void SetAsHasCache(bool hasCache)
	{
		for (int i = 0; i < this.hasCache.Length; i++)
		{
			this.hasCache[i].SetActive(hasCache);
		}

		for (int i = 0; i < noCacheObjs.Length; i++)
		{
			noCacheObjs[i].SetActive(!hasCache);
		}
	}
}
