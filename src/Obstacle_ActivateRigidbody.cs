/*
 * Keeps this object's Rigidbody kinematic and without gravity until the first accepted hit, then
 * hands it to physics so it falls.
 */
using UnityEngine;

public class Obstacle_ActivateRigidbody : Obstacle_Base {
	Rigidbody rb;

	bool ignoreCollision;

	protected override void Start() {
		base.Start();

		rb = gameObject.GetComponent<Rigidbody>();
		setRigidbodyState(false);
	}

	public override void OnTriggered(GameObject other) {
		base.OnTriggered(other);

		setRigidbodyState(true);
		ignoreCollision = true;
	}

	/// <summary>
	/// True makes the body dynamic with gravity; false freezes it. Without a Rigidbody, nothing
	/// happens.
	/// </summary>
	void setRigidbodyState(bool updateState) {
		if (rb != null) {
			rb.useGravity = updateState;
			rb.isKinematic = !updateState;
		}
	}
}
