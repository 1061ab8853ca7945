/*
 * On start, stitches each listed skinned mesh onto this object's transform through Utils.
 */
using UnityEngine;

public class AdditionalSkinnedMeshes : MonoBehaviour {
	
	public SkinnedMeshRenderer[] meshes;
	
	private void Start()
	{
		foreach( SkinnedMeshRenderer mesh in meshes )
		{
			Utils.StitchSkinnedMeshes(transform, mesh);
		}
	}
}
