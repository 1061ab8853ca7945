/*
 * Destroys its GameObject once no ParticleSystem on it or its children is alive, or at once if
 * there are none.
 */
using UnityEngine;

public class DestroyOnNoMoreParticles : MonoBehaviour
{
	
	// Update is called once per frame
	void Update ()
	{
		
		bool anyAlive=false;
		ParticleSystem[] ps = GetComponentsInChildren<ParticleSystem>();
		foreach(ParticleSystem child in ps)
		{
			if(child.IsAlive())
			{
				anyAlive=true;
			}
		}
		
		if(!anyAlive)
		{
			Destroy(this.gameObject);
		}		
		
	}
}
