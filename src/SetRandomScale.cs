/*
 * Each time the object is enabled, it gets a random local scale chosen per axis between scaleMin
 * and scaleMax, optionally with one axis tied to the other at 16:9.
 */
using UnityEngine;

public class SetRandomScale : MonoBehaviour
{
	public Vector3 scaleMin;
	public Vector3 scaleMax;
	private Vector3 rndScale;
	public bool useScaleWidth;
	public bool useScaleHeight;
	
	public SetRandomScale() {
	}

	/** MonoBehaviour functions **/

	void OnEnable () {
		rndScale.x = Random.Range(scaleMin.x, scaleMax.x);	
		rndScale.y = Random.Range(scaleMin.y, scaleMax.y);
		rndScale.z = Random.Range(scaleMin.z, scaleMax.z);

		// Height wins if both flags are set, e.g. x=2 gives y=1.125.
		if (useScaleHeight) {
			rndScale.y = rndScale.x * 0.5625f;
		} else if (useScaleWidth) {
			rndScale.x = rndScale.y * 1.77777f;
		}
		
		gameObject.transform.localScale = rndScale;
	}
}
