using UnityEngine;

public abstract class Obstacle_Base : MonoBehaviour {
	public LayerMask layerFilters;
	public float velocityLimit = 0.1f;
	protected bool _shouldIgnoreCollision = true;

	// Use this for initialization
	protected virtual void Start () {
		// Hits before Start are ignored because the flag begins true.
		_shouldIgnoreCollision = false;
	}

	protected bool IsChildOrParentOf(Transform tf) {
		// A null transform is treated as unrelated, so it never blocks the trigger here.
		if (tf == null) { return false; }
		return transform.IsChildOf(tf) || tf.IsChildOf(transform);
	}

	/// <summary>
	/// Returns true to skip a hit: slow non-kinematic bodies, own hierarchy, already triggered, or
	/// a layer outside the filter.
	/// </summary>
	protected bool ShouldIgnore(Transform tf) {
		int layer = 0;
		if (tf != null && tf.gameObject != null) {
			layer = tf.gameObject.layer;
		}

		Rigidbody otherRB = tf.gameObject.GetComponent<Rigidbody>();
		if (otherRB != null && !otherRB.isKinematic) {
			// A negative velocityLimit turns off the speed check; 0.1 means bodies at or below 0.1
			// units per second are ignored.
			if (velocityLimit >= 0) {
				if (otherRB.velocity.sqrMagnitude <= velocityLimit * velocityLimit) {
					return true; 
				}
			}
		}

		return IsChildOrParentOf(tf) || _shouldIgnoreCollision || ShouldIgnoreByLayer(layer);
	}

	protected bool ShouldIgnoreByLayer(int layer) {
		// An empty mask means no layer filtering, so every layer passes.
		if (layerFilters.value == 0) { return false; }
		return ((1 << layer) & layerFilters.value) == 0;
	}

	// Subclasses are encouraged to call base.OnCollisionEnter() if they need to override CollisionEnter directly
	protected virtual void OnCollisionEnter(Collision collision) {
		CheckForTriggered(collision.gameObject);
	}

	// Subclasses are encouraged to call base.OnTriggerEnter() if they need to override TriggerEnter directly
	protected virtual void OnTriggerEnter(Collider other) {
		CheckForTriggered(other.gameObject);
	}

	// External callers should use this method
	public void CheckForTriggered(GameObject other) {
		if(ShouldIgnore(other.transform)) { return; }
		OnTriggered(other);
	}

	// Subclasses are encouraged to override this method
	public virtual void OnTriggered(GameObject other) {
		DumpInformation(other);
		// After the first accepted hit, every later one is ignored unless a subclass skips this
		// base call.
		_shouldIgnoreCollision = true;
	}

	protected void DumpInformation(GameObject other) {
	}

	private string GetFullTreeName(GameObject gob) {
		string result = string.Empty;
		Transform tf = gob.transform;
		bool firstRun = true;

		while(tf != null) {
			result += (firstRun ? "=" : "::") + tf.gameObject.name;
			tf = tf.parent;
			firstRun = false;
		}

		return result;
	}
}
