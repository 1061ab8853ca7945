/*
 * On each enable, finds every Configurable on this object and its children and asks each to create
 * a new configuration.
 */
using UnityEngine;

public class SpawnConfigObjects : MonoBehaviour
{
    Configurable[] allConfigurables;

    private void OnEnable()
    {
        allConfigurables = GetComponentsInChildren<Configurable>();
        for(int i = 0; i < allConfigurables.Length; ++i)
        {
            allConfigurables[i].CreateNewConfiguration();
        }
    }

    private void OnDisable()
    {

    }
}
