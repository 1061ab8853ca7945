/*
 * On start, with a one-in-two chance, negates the z scale and adds 180 degrees of yaw. For an
 * object rotated only about Y, the result is a mirror image.
 */
using UnityEngine;

public class ChanceFlip : MonoBehaviour {

	// Use this for initialization
	void Start () {
        if(Random.Range(0,2)==0)
        {
            Vector3 s = transform.localScale;
            Quaternion q = transform.rotation;
            s.z *= -1;
            transform.localScale = s;
            transform.rotation = Quaternion.Euler(q.eulerAngles + new Vector3(0, 180, 0));
        }
	}
	
}
