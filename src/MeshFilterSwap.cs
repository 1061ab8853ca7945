using UnityEngine;

// Use this to replace one mesh filter attached to a gameobject with another
public class MeshFilterSwap : MonoBehaviour 
{
	// Assign every game mode select skin mesh that can be swapped to in the index
    public Mesh[] allMeshes;
 
    // index: the index that correlates to the array index of allMeshes
    public void SwapMeshFilter(int index)
    {
		// An out-of-range index only logs and leaves the current mesh unchanged.
		if (index < 0 || index >= allMeshes.Length) 
		{
			Debug.Log ("Invalid index: " + index);
			return;
		}

		MeshFilter meshFilter = GetComponent<MeshFilter>();
		var newMesh = allMeshes[index];

		// The asset itself is assigned, not a copy.
		meshFilter.sharedMesh = newMesh;
    }
}
