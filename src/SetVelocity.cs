/*
 * Sets the Rigidbody's velocity to vel on Start, and again on the next physics step whenever
 * resetVelocity is switched on, which also clears the flag.
 */
using UnityEngine;

public class SetVelocity : MonoBehaviour
{
	public Vector3 vel;
	public bool resetVelocity;
	
	private Rigidbody _rb;
	
	public SetVelocity() {
	}

	/** MonoBehaviour functions **/

	void Start () {
		SetVel();
	}

	void FixedUpdate() {	
		if(resetVelocity) {
			resetVelocity = false;
			SetVel();	
		}
	}

	void SetVel() {	
		_rb = GetComponent<Rigidbody>();
		if(_rb == null)
			return;
		
		_rb.velocity = vel;	
	}
}
