/*
 * When enabled, gives this object's Rigidbody one push with random direction and strength; does
 * nothing without a Rigidbody.
 */
using UnityEngine;

public class ApplyRandomForceToSelf : MonoBehaviour
{
	public float minForce = 10.0f; 
	public float maxForce = 10.0f;
	
	public float minPitchDeg;
	public float maxPitchDeg = 180.0f;
	
	public ForceMode mode = ForceMode.Acceleration;

	private void OnEnable()
	{
		Rigidbody rb = GetComponent<Rigidbody>();
		if (rb == null)
		{
			return;
		}

		float pitch = Mathf.Deg2Rad * Random.Range(minPitchDeg, maxPitchDeg);
		float yaw = Random.Range(0.0f, Mathf.PI * 2.0f);

		// Unnormalized: pitch 0 gives full upward y, 90 degrees none, 180 downward.
		Vector3 dir = new Vector3(Mathf.Cos(yaw), Mathf.Cos(pitch), Mathf.Sin(yaw));

		rb.AddForce(dir * Random.Range(minForce, maxForce), mode);
	}
}
