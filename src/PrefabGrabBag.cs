/*
 * Hands out prefabs at random with no repeats until the list is empty, then returns defaultPrefab.
 * ResetGrabBag puts every handed-out prefab back.
 */
using UnityEngine;
using System.Collections.Generic;

public class PrefabGrabBag : MonoBehaviour {
	public GameObject defaultPrefab;
	public List<GameObject> prefabs = new List<GameObject>();

	List<GameObject> _grabbedPrefabs = new List<GameObject>();

	public GameObject GrabPrefab() {
		if (prefabs.Count <= 0) { return defaultPrefab; }

		int prefabIndex = Random.Range(0, prefabs.Count);
		GameObject result = prefabs[prefabIndex];
		// Moved to the grabbed list, so it cannot come up again until the bag is reset.
		prefabs.RemoveAt(prefabIndex);
		_grabbedPrefabs.Add(result);

		return result;
	}

	public void ResetGrabBag() {
		foreach(GameObject grabbed in _grabbedPrefabs) {
			prefabs.Add(grabbed);
		}
		_grabbedPrefabs.Clear();
	}
}
