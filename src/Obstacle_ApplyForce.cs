/*
 * Pushes each accepted hitter's Rigidbody with a fixed force given in local space.
 * base.OnTriggered is not called, so it pushes on every accepted hit, not just the first.
 */
using UnityEngine;

public class Obstacle_ApplyForce : Obstacle_Base {
	public ForceMode mode;
	public Vector3 localForce;
	Vector3 _globalForce;

	protected override void Start() {
		base.Start();
		// Converted once at Start, so turning the obstacle afterwards does not change the push
		// direction.
		_globalForce = transform.localToWorldMatrix * localForce;
	}

	public override void OnTriggered(GameObject other) {
		Rigidbody otherRB = other.GetComponent<Rigidbody>();
		if (otherRB != null) {
			otherRB.AddForce(_globalForce, mode);
		}
	}
}
