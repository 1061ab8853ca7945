/*
 * On the first accepted hit, shoves every Rigidbody in this object and its children away from the
 * hitter along the ground plane.
 */
using UnityEngine;

public class Obstacle_ApplyHorizForceToSelf : Obstacle_Base {
	public ForceMode mode;
	public float forceAmt = 10.0f;

	public override void OnTriggered(GameObject other) { 
		base.OnTriggered(other);

		Vector3 dir = transform.position - other.transform.position;
		// Dropping y keeps the push horizontal. A hitter straight above leaves a zero vector, so
		// no push.
		dir.y = 0;
		Vector3 directionalForce = dir.normalized * forceAmt;

		Rigidbody[] selfBodies = GetComponentsInChildren<Rigidbody>();
		foreach(Rigidbody selfRB in selfBodies) {
			selfRB.AddForce(directionalForce, mode);
		}
	}
}
