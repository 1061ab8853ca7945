/*
 * Moves a Rigidbody along a WaypointCircuit at a constant speed each physics step, using
 * MovePosition and MoveRotation, and raises finishedEvent when it reaches the end.
 */
using UnityEngine;
using UnityStandardAssets.Utility;
using UnityEngine.Events;

[RequireComponent(typeof(Rigidbody))]
public class PhysicsWaypointFollower : MonoBehaviour {
	public class GameObjectUnityEvent : UnityEvent<GameObject> {}

	public WaypointCircuit path;
	public float speed = 10.0f;
	public GameObjectUnityEvent finishedEvent = new GameObjectUnityEvent();

	Rigidbody _rb;
	float _distance;

	// Use this for initialization
	void Start () {
		_rb = GetComponent<Rigidbody>();
		SetPath(path);
	}

	public void SetPath(WaypointCircuit newPath) {
		path = newPath;
		_distance = 0;
	}
	
	// Update is called once per frame
	void FixedUpdate () {
		if (path == null) { return; }
		
		// At speed 10 and a 0.02 s fixed step, it advances 0.2 units per step.
		float recordedDistance = speed * Time.fixedDeltaTime;
		_distance += recordedDistance;

		// Distance is clamped to the path length, so while the path stays set the event fires
		// again on every later step.
		if (_distance >= path.Length) {
			finishedEvent.Invoke(gameObject);
			_distance = path.Length;
		}

		WaypointCircuit.RoutePoint rp = path.GetRoutePoint (_distance);
		_rb.MovePosition( rp.position );
		_rb.MoveRotation( Quaternion.LookRotation(rp.direction) );
	}
}
