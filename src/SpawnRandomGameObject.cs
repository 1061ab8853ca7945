/*
 * When enabled, places one randomly chosen prefab copy at each listed transform, as its child with
 * the same position and rotation. When disabled, destroys those copies. The spawned array uses the
 * same indexes as the positions array, and that is how disabling finds each copy.
 */
using UnityEngine;

public class SpawnRandomGameObject : MonoBehaviour {
    public GameObject [] allObjects;
    public Transform [] allPositions;
    private GameObject [] allGameObjects;

    void OnEnable() {
        allGameObjects = new GameObject[allPositions.Length];

        if(allObjects.Length == 0)
        {
            Debug.Log("No objects in list");
        }
        
        if(allPositions.Length == 0)
        {
            Debug.Log("No positions in list");
        }

        for(int i = 0; i < allPositions.Length; i ++)
        {
            // The integer overload of Range leaves out the upper bound, so with three prefabs the
            // index is 0, 1 or 2.
            int randObjectChoice = Random.Range(0, allObjects.Length);
            allGameObjects[i] = Instantiate(allObjects[randObjectChoice]);
            allGameObjects[i].transform.SetParent(allPositions[i]);
            allGameObjects[i].transform.position = allPositions[i].position;
            allGameObjects[i].transform.rotation = allPositions[i].rotation;
        }
    }

    void OnDisable() {
        for(int i = 0; i < allPositions.Length; i ++)
        {
            Destroy(allGameObjects[i]);
        }
    }
}
