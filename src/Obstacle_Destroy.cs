/*
 * Destroys this obstacle's GameObject on an accepted hit, either at once or after delay seconds.
 */
using UnityEngine;
using System.Collections;

public class Obstacle_Destroy : Obstacle_Base {
	public float delay = 0;

	public override void OnTriggered (GameObject other) { 
		// A delay of zero or less destroys it immediately.
		if (delay <= 0) {
			Destroy (this.gameObject);
		}
		else {
			StartCoroutine(DelayedDestroy());
		}
	}

	IEnumerator DelayedDestroy() {
		yield return new WaitForSeconds(delay);
		Destroy(this.gameObject);
	}
}
