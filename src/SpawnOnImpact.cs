/*
 * On each collision with an object in a filtered layer, spawns a prefab copy here as this object's
 * child.
 */
using UnityEngine;

public class SpawnOnImpact : MonoBehaviour {
    public GameObject goPrefab;
    GameObject go;

    public LayerMask filterLayers;

    void OnCollisionEnter(Collision collision){
        // Layer 3 passes only if the mask's bit of value 8 is set.
        if ((filterLayers.value & (1 << collision.collider.gameObject.layer)) == 0) return;

        if (goPrefab == null) return;
        go = Instantiate(goPrefab, transform.position, Quaternion.identity);
        go.transform.parent = transform;
    }
}
