/*
 * On the first accepted hit by something moving at relativeVelocityLimit or faster, makes every
 * Rigidbody in this object and its children non-kinematic.
 */
using UnityEngine;

public class Obstacle_SetAllNonKinematic : Obstacle_Base {
	public LayerMask maskFilters;
	public float relativeVelocityLimit = 0.1f;

	protected override void Start () {
		base.Start (); 
		// An empty maskFilters accepts every layer.
		layerFilters = maskFilters;
	}

	public override void OnTriggered (GameObject other) { 
		Rigidbody otherRB = other.GetComponent<Rigidbody>();
		if (otherRB != null) {
			float sqLimit = relativeVelocityLimit * relativeVelocityLimit;
			if (otherRB.velocity.sqrMagnitude < sqLimit) { return; }
		}

		base.OnTriggered (other);  

		Rigidbody[] allBodies = GetComponentsInChildren<Rigidbody>();
		foreach(Rigidbody body in allBodies) {
			body.isKinematic = false;
		}
	}
}
