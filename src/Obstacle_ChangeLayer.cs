/*
 * Moves this object, or its whole hierarchy, to newLayer on every accepted hit. It skips
 * base.OnTriggered, so it never marks itself as triggered.
 */
using UnityEngine;

public class Obstacle_ChangeLayer : Obstacle_Base {
	[AsLayer]
	public int newLayer;
	public LayerMask maskFilters;
	public bool changeAllChildren;

	protected override void Start () {
		base.Start (); 
		// Hits are filtered by maskFilters. An empty mask lets every layer through.
		layerFilters = maskFilters;
	}

	public override void OnTriggered (GameObject other) { 
		if (changeAllChildren) {
			ChangeAllChildren(this.transform);
		}
		else {
			gameObject.layer = newLayer; 
		}
	}

	/// <summary>
	/// Depth-first recursion that sets the layer on every descendant.
	/// </summary>
	void ChangeAllChildren(Transform tf) {
		tf.gameObject.layer = newLayer;

		for(int i = 0; i < tf.childCount; i++) {
			Transform child = tf.GetChild(i);
			ChangeAllChildren(child);
		}
	}
}
