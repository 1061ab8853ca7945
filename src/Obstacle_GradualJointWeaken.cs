/*
 * On the first accepted hit, frees this object's Rigidbody and wears down every joint beneath it
 * until all of them break. Start records each joint together with its connected body. The
 * coroutine resets each joint's break limits to jointStrengthSet, then every 0.2 seconds subtracts
 * a random amount from each limit. It destroys joints that reach zero and nudges the body. Both
 * manual destruction and the OnJointBreak message lead to a check that spawns breakFXPrefab once
 * for each joint that is gone.
 */
using UnityEngine;
using System.Collections;

public class Obstacle_GradualJointWeaken : Obstacle_Base {
	public LayerMask filterLayer;

	public float weakenMaxPerSec = 1f;
	public float weakenMinPerSec = 0.25f;
	public float nudgeForce = 10;
	public float jointStrengthSet = 2000;	
	public GameObject breakFXPrefab;

	Rigidbody _rb;
	/// <summary>
	/// One entry per joint found at Start. Each entry keeps its connected body even after the joint
	/// itself is destroyed.
	/// </summary>
	ConnectedJoint[] _connectedJoints;

	protected override void Start() {
		base.Start();

		layerFilters = filterLayer;

		Joint[] joints = GetComponentsInChildren<Joint>();
		_connectedJoints = new ConnectedJoint[joints.Length];
		for(int i = 0; i<_connectedJoints.Length; i++) {
			_connectedJoints[i].joint = joints[i];
			_connectedJoints[i].connectedBody = joints[i].connectedBody;
			_connectedJoints[i].wasAlive = true;
		}

		_rb = GetComponent<Rigidbody>();
	}

	/// <summary>
	/// Stops the weakening loop. It does not restart when the component is enabled again.
	/// </summary>
	void OnDisable() {
		StopAllCoroutines();
	}

	public override void OnTriggered(GameObject other) { 
		base.OnTriggered(other);
		StartCoroutine(WeakenJoints());
	}

	IEnumerator WeakenJoints() {
		float delay = 0.2f;
		// With the defaults, each step removes 0.05 to 0.2. Starting from 2000, that takes at
		// least 10000 steps, about 2000 seconds, unless physics breaks the joint sooner.
		float weakenMax = weakenMaxPerSec * delay;
		float weakenMin = weakenMinPerSec * delay;

		for(int i = 0; i<_connectedJoints.Length; i++) {
			// Puts every joint back at one finite limit. The countdown starts there, and physics
			// loads above it can also break the joint.
			_connectedJoints[i].joint.breakForce = jointStrengthSet;
			_connectedJoints[i].joint.breakTorque = jointStrengthSet;
		}

		// Clears every position and rotation lock so the freed body can move.
		_rb.constraints = RigidbodyConstraints.None;
		int numLivingJoints = 0;
		// Runs at least once. A joint destroyed during a pass still counts as living for that
		// pass, so one more wait follows before the loop ends.
		do {
			if (_rb != null) {
				numLivingJoints = 0;
				for(int i = 0; i<_connectedJoints.Length; i++) {
					// A joint destroyed here, or broken by physics, reads as null and is skipped.
					if (_connectedJoints[i].joint == null) { continue; }
					numLivingJoints++;
					_connectedJoints[i].joint.breakForce -= Random.Range(weakenMin, weakenMax);
					_connectedJoints[i].joint.breakTorque -= Random.Range(weakenMin, weakenMax);

					if (_connectedJoints[i].joint.breakForce <= 0 || _connectedJoints[i].joint.breakTorque <= 0) {
						Destroy(_connectedJoints[i].joint);
						_connectedJoints[i].joint = null;
						// Destroy is not a physics break and sends no OnJointBreak, so the effect
						// check is started by hand.
						OnJointBreak(0);
						if (_rb != null) {
							// Pushes at the connected body's position, along that body's forward
							// axis.
							_rb.AddForceAtPosition(_connectedJoints[i].connectedBody.transform.forward * nudgeForce, _connectedJoints[i].connectedBody.transform.position); 
						}
					}
				}
			}
			yield return new WaitForSeconds(delay);
		} while (numLivingJoints > 0);
	}

	IEnumerator CheckBrokenJoints() {
		// Waits until the next frame, so a joint physics has just broken reads as null.
		yield return new WaitForSeconds(0f);

		for(int i = 0; i<_connectedJoints.Length; i++) {
			// wasAlive makes the effect spawn only once per joint.
			if (_connectedJoints[i].joint == null && _connectedJoints[i].wasAlive) {
				_connectedJoints[i].wasAlive = false;
				Instantiate(breakFXPrefab, _connectedJoints[i].connectedBody.transform.position, _connectedJoints[i].connectedBody.transform.rotation);
			}
		}
	}

	void OnJointBreak (float breakForce) {
		StartCoroutine(CheckBrokenJoints());
	}

	struct ConnectedJoint {
		public Rigidbody connectedBody;
		public Joint joint;
		public bool wasAlive;
	}
}
