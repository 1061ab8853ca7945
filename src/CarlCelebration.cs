/*
 * On start, sets the Animator's "Celebration" integer to 0, 1 or 2 at random.
 */
using UnityEngine;

public class CarlCelebration : MonoBehaviour {

	// Use this for initialization
	void Start ()
    {
        Animator anim = gameObject.GetComponent<Animator>();
        anim.SetInteger("Celebration", Random.Range(0, 3));
	}
	
}
