using UnityEngine;
using System.Collections;

public class DestroyDelay : MonoBehaviour 
{

	public float secondsToDelay = 6;

	void Awake() 
	{
		// Counts from Awake; only this component is removed, not the GameObject.
		StartCoroutine(delayThenDestroy());
	}

	private IEnumerator delayThenDestroy() 
	{
		yield return new WaitForSeconds(secondsToDelay);
		Destroy(this);
	}

}
