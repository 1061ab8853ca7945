using UnityEngine;
using System.Collections;

public class DestroyDelay : MonoBehaviour 
{

	public float secondsToDelay = 6;

	void Awake() 
	{
		// Counts from Awake; the whole GameObject is destroyed.
		StartCoroutine(delayThenDestroy());
	}

	private IEnumerator delayThenDestroy() 
	{
		yield return new WaitForSeconds(secondsToDelay);
		Destroy(gameObject);
	}

}
