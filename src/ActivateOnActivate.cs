/*
 * On every enable, switches on each non-null activate entry, then switches off each non-null
 * deactivate entry.
 */
using UnityEngine;

public class ActivateOnActivate : MonoBehaviour
{
	public GameObject[] activate;
	public GameObject[] deactivate;
	void OnEnable ()
	{
		foreach(GameObject item in activate)
		{
			if(item == null) { continue; }
			
			item.SetActive(true);
		}

		foreach(GameObject item in deactivate)
		{
			if(item == null) { continue; }

			item.SetActive(false);
		}
	}
}
