/*
 * Disables the object's MeshRenderer each time this component is enabled, hiding its mesh.
 */
using UnityEngine;


public class HideOnPlay : MonoBehaviour
{
	public bool hideWhenFromEditor = false;
	
	public HideOnPlay() {
	}

	/** MonoBehaviour functions **/
	
	void OnEnable (){
		gameObject.GetComponent<MeshRenderer>().enabled = false;
	}
}
