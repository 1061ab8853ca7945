/*
 * On the first accepted hit, spawns one copy of prefab near this object at a fixed height. The
 * position can be spread at random on x and z, and the copy can be spun at random about z.
 */
using UnityEngine;

public class Obstacle_SpawnDecal : Obstacle_Base {
	public GameObject prefab;
	public Vector3 randomPositionOffset;
	public bool useRandomOffset = true;
	public bool randomRotation_Z = true;

	public override void OnTriggered(GameObject other) {
		base.OnTriggered(other);

		if (prefab == null) { return; }

		// Uses the prefab's own rotation, turned at random about its z axis when randomRotation_Z is set.
		Quaternion inheritanceRotation = prefab.transform.rotation;
		if (randomRotation_Z) {
			inheritanceRotation *= Quaternion.Euler(0f, 0f, Random.Range(0f, 360f));
		}
		Vector3 position = this.transform.position;

		if (useRandomOffset) {
			// Each axis is spread uniformly within plus or minus its offset. For an offset of (1,
			// 0, 2), x moves by -1 to 1 and z by -2 to 2. The y offset is never used.
			position.x += Random.Range(-randomPositionOffset.x, randomPositionOffset.x);
			position.z += Random.Range(-randomPositionOffset.z, randomPositionOffset.z);
		}
		// The height is fixed, whatever this object's own height is.
		position.y = -0.488f;

		Instantiate(prefab, position, inheritanceRotation);
	}
}
