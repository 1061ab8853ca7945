/*
 * Starts the named Animator state on the given layer at a random normalized time.
 */
using UnityEngine;

[RequireComponent (typeof(Animator))]
public class StartAnimAtRandomPos : MonoBehaviour
{
	public string animStateName;
	public int layer = 0;

	void Start ()
	{
		Animator anim = GetComponent<Animator> ();
		anim.Play (animStateName, layer, Random.Range (0.0f, 1.0f) );
	}
}
