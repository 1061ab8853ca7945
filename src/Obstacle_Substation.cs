/*
 * On the first accepted hit, hides the hitter's whole hierarchy and spawns spawnPrefab in its
 * place with a sound. After waitTime seconds it removes the spawned object, re-enables the hitter
 * and launches it. _hittingObj and _tempObj carry both objects from the hit to the coroutine.
 */
using UnityEngine;
using System.Collections;

public class Obstacle_Substation : Obstacle_Base {
	public GameObject spawnPrefab;
	public float waitTime = 3.0f;
	public float power = 5000;
	public Audio.AudioGroupClip clip = null;
	public ForceMode mode;

	GameObject _tempObj;
	GameObject _hittingObj;

	public override void OnTriggered(GameObject other) {
		base.OnTriggered(other);

		PlaySound();

		Transform otherTf = other.transform;
		// Climbs to the root so the whole hierarchy is hidden and later restored.
		while( otherTf.parent != null) {
			otherTf = otherTf.parent;
		}
		other = otherTf.gameObject;
		// The first Rigidbody in the hierarchy sets the spawn point. The hierarchy needs one, or
		// this line fails.
		Transform parentTf = other.GetComponentInChildren<Rigidbody>().transform;

		_hittingObj = other;
		other.SetActive(false);
		_tempObj = Instantiate(spawnPrefab, parentTf.position, Quaternion.Euler(0.0f, 180.0f, 0.0f));

		StartCoroutine(WaitAndDespawn());
	}

	IEnumerator WaitAndDespawn() {
		yield return new WaitForSeconds(waitTime);
		StopSound();
		Destroy(_tempObj);
		_hittingObj.SetActive(true);

		Rigidbody rb = _hittingObj.GetComponentInChildren<Rigidbody>();

		// Example: a hitter 3 units along +x gives (1, 0, 0). Adding up gives (1, 1, 0)/√2, a 45°
		// lift, which is then scaled by power.
		Vector3 force = (_hittingObj.transform.position - transform.position);
		force.z = 0; // Apply no force on the Z either way.
		// A hitter at the same x and y normalizes to zero, so it is launched straight up.
		force = (force.normalized + Vector3.up).normalized;
		force *= power;
		rb.AddForce(force, mode);
	}

	void PlaySound() {
		if (clip == null) { return; }
		Audio.Instance.PlayGroupClip (clip);
	}

	void StopSound() {
		if (clip == null) { return; }
		Audio.Instance.StopGroupClip (clip);
	}
}
