using UnityEngine;

public class SetPhysicsCenterOfMass : MonoBehaviour
{
	public Vector3 newCenterVec;
	public Transform newCenterTf;

	public SetPhysicsCenterOfMass() {
	}

	/** MonoBehaviour functions **/

	void Start () {
		Rigidbody rb = GetComponent<Rigidbody>();
		if(rb == null)
			return;

		Vector3 vec = newCenterVec;
		// A set target overrides newCenterVec with its position in this object's local space.
		if(newCenterTf != null)
			vec = transform.InverseTransformPoint(newCenterTf.position);

		rb.centerOfMass = vec;
	}
}
