/*
 * Spawns a copy of the alley trigger prefab at this object's position and rotation on start, and
 * destroys that copy when this object is destroyed.
 */
using UnityEngine;

public class AddAlleyTracker : MonoBehaviour
{
    public GameObject alleyTriggerPrefab;
    private GameObject alleyTriggerGO;

    // Use this for initialization
    void Start()
    {
        alleyTriggerGO = Instantiate(alleyTriggerPrefab, gameObject.transform.position, gameObject.transform.rotation);
    }

    private void OnDestroy()
    {
        Destroy(alleyTriggerGO);
    }
}
