/*
 * Relays an accepted hit to every Obstacle_Base on the parent. Each of them applies its own
 * filters through CheckForTriggered.
 */
using UnityEngine;

public class Obstacle_SendCollisionMessageToParent : Obstacle_Base {
	void Awake() {
		// Awake runs before Start, so hits that arrive before Start are not dropped by the default
		// ignore flag.
		_shouldIgnoreCollision = false;
	}

	public override void OnTriggered(GameObject other) {
		base.OnTriggered(other);

		if (transform.parent == null) { return; }

		Obstacle_Base[] observers = transform.parent.GetComponents<Obstacle_Base>();
		for(int i = 0; i < observers.Length; i++) {
			observers[i].CheckForTriggered(other);
		}
	}
}
