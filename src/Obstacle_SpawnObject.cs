/*
 * Spawns prefab once, on the first accepted hit, at spawnTf's position and rotation, or at this
 * object's if spawnTf is unset.
 */
using UnityEngine;

public class Obstacle_SpawnObject : Obstacle_Base {
	public Transform spawnTf;
	public GameObject prefab;

	public override void OnTriggered(GameObject other) { 
		base.OnTriggered(other);

		if (prefab == null) { return; }
		Transform source = spawnTf != null ? spawnTf : transform;
		Instantiate(prefab, source.position, source.rotation);
	}
}
