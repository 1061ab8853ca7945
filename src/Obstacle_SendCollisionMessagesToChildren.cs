/*
 * Relays the first accepted hit to every Obstacle_Base in this object and its children.
 */
using UnityEngine;

public class Obstacle_SendCollisionMessagesToChildren : Obstacle_Base {
	public override void OnTriggered(GameObject other) {
		base.OnTriggered(other);

		// The list includes this component too. Its flag is already set, so the relayed hit is
		// ignored there.
		Obstacle_Base[] observers = gameObject.GetComponentsInChildren<Obstacle_Base>();
		for(int i = 0; i < observers.Length; i++) {
			observers[i].CheckForTriggered(other);
		}
	}
}
