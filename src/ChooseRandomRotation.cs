/*
 * On start, sets the world rotation to one of the listed Euler angle sets, picked at random.
 */
using UnityEngine;

public class ChooseRandomRotation : MonoBehaviour {

    public Vector3[] rotations;

	// Use this for initialization
	void Start ()
    {
        transform.rotation = Quaternion.Euler(rotations[Random.Range(0, rotations.Length)]);
    }
	
}
