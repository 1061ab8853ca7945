/*
 * Replays the base layer's current Animator state from a random normalized time between 0 and 1.
 */
using UnityEngine;

public class StartAtRandomFrame : MonoBehaviour
{
	private void Start ()
	{
		Animator anim = GetComponent<Animator>();

		AnimatorStateInfo state = anim.GetCurrentAnimatorStateInfo(0);
		anim.Play(state.fullPathHash, -1, Random.Range(0.0f, 1.0f));

	}

	// Update is called once per frame
	void Update ()
	{
		
	}
}
