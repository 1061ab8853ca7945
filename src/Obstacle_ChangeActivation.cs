using UnityEngine;

public class Obstacle_ChangeActivation : Obstacle_Base {
	public GameObject[] activate;
	public GameObject[] deactivate;

	/// <summary>
	/// Each enable restores the initial state: activate list off, deactivate list on.
	/// </summary>
	void OnEnable() {
		SetAll(deactivate, activate);
	}

	public override void OnTriggered(GameObject other) {
		Rigidbody rb = other.GetComponent<Rigidbody>();
		if (rb != null) {
			// Kinematic or slow hitters (0.1 units per second or less) change nothing and leave
			// later hits armed.
			if (rb.isKinematic || rb.velocity.sqrMagnitude <= 0.1f * 0.1f) { return; }
		}

		base.OnTriggered(other);

		SetAll(activate, deactivate);
	}

	void SetAll(GameObject[] setActive, GameObject[] setInactive) {
		foreach(GameObject go in setActive) {
			go.SetActive(true);
		}

		foreach(GameObject go in setInactive) {
			go.SetActive(false);
		}
	}
}
