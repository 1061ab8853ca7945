/*
 * Global access point to the one active object that builds these characters; the concrete subclass
 * decides how each CarlType is built.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class CarlFactory : MonoBehaviour
{
    public enum CarlType { RagDoll, Celebration, Posing };

    protected static CarlFactory _instance = null;
    public static CarlFactory Instance
    {
        get
        {
            return _instance;
        }
    }

    private void OnEnable()
    {
        // A second enabled factory removes only its own component and leaves the first one
        // registered.
        if (_instance != null && _instance != this)
        {
            Debug.LogWarning("Attempting to create a second CarlFactory instance, destroying new one.");
            Destroy(this);
            return;
        }

        _instance = this;
    }

    private void OnDisable()
    {
        // Disabling a duplicate must not clear the registered instance.
        if (_instance != this)
        {
            return;
        }

        _instance = null;
    }

    public abstract GameObject CreateACarl(CarlType type, Vector3 position, Quaternion rotation, List<string> itemIDs = null);



}
