/*
 * Base for objects that rebuild their spawned children in response to dispatcher messages. While
 * enabled, each instance listens for respawn, cleanup and listen-reset messages. Spawned objects
 * are tracked in _createdObjects so a later cleanup can remove them. A spawn can cascade: every
 * ConfigurableObject inside a new object is told to build its own configuration unless skipCreate
 * is set.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class ConfigurableObject : MonoBehaviour {

    List<GameObject> _createdObjects = new List<GameObject>();

    bool _alreadyCalled = false;

    public void Configure(Dispatcher.Messages msg, object data)
    {
        // A repeat call is only logged; the configuration is still rebuilt.
        if(_alreadyCalled)
        {
            Debug.Log("Already called: " + gameObject);
        }
        _alreadyCalled = true;
        CreateNewConfiguration();
    }

    public abstract void CreateNewConfiguration();

    protected virtual void ResetListen()
    { }

    public void ResetListenToMessages(Dispatcher.Messages msg, object data)
    {
        ResetListen();
    }

    /// <summary>
    /// Handlers are added on enable and removed on disable with the same delegates, so a disabled
    /// object ignores the messages.
    /// </summary>
    private void OnEnable()
    {
        Dispatcher.RecordMessageHandler(Dispatcher.Messages.RESPAWN_CONFIGURABLES, Configure);
        Dispatcher.RecordMessageHandler(Dispatcher.Messages.CLEAN_UP_CONFIGURABLES, CleanUpObject);
        Dispatcher.RecordMessageHandler(Dispatcher.Messages.RESET_CONFIGURABLE_LISTEN, ResetListenToMessages);
    }

    private void OnDisable()
    {
        Dispatcher.EraseMessageHandler(Dispatcher.Messages.RESPAWN_CONFIGURABLES, Configure);
        Dispatcher.EraseMessageHandler(Dispatcher.Messages.CLEAN_UP_CONFIGURABLES, CleanUpObject);
        Dispatcher.EraseMessageHandler(Dispatcher.Messages.RESET_CONFIGURABLE_LISTEN, ResetListenToMessages);
    }

    /// <summary>
    /// Destroys the tracked objects directly, unlike CleanConfiguration, which hands them to
    /// GradualDestroyer.
    /// </summary>
    protected void CleanUpObjects()
    {
        foreach (GameObject o in _createdObjects)
        {
            GameObject.Destroy(o);
        }
        _createdObjects.Clear();
    }

    protected void SpawnPrefabAt(GameObject prefab, Transform parent, bool skipCreate = false)
    {
        SpawnPrefabAt(prefab, parent, Vector3.zero, Quaternion.identity, Vector3.one, skipCreate);
    }

    protected void SpawnPrefabAt(GameObject prefab, Transform parent, Vector3 offset, Quaternion localRot, Vector3 localScale, bool skipCreate = false)
    {
        // A null prefab or parent makes the call do nothing, with no error.
        if (prefab == null)
        {
            return;
        }
        else if(parent == null)
        {
            return;
        }

        // This object is passed along so the creator has the owner that the new object belongs to.
        GradualCreator.AddEntry(prefab, parent, offset, localRot, localScale, skipCreate, this);
    }

    /// <summary>
    /// Records the object for later cleanup. Unless skipCreate is true, it runs
    /// CreateNewConfiguration on every ConfigurableObject in the new hierarchy, including its root.
    /// </summary>
    public void HandleSpawnedObject(GameObject spawned, bool skipCreate)
    {
        _createdObjects.Add(spawned);
        if (!skipCreate)
        {
            ConfigurableObject[] configurables = spawned.GetComponentsInChildren<ConfigurableObject>();
            foreach (ConfigurableObject c in configurables)
            {
                c.CreateNewConfiguration();
            }
        }
    }

    public GameObject ImmediateSpawnPrefabAt(GameObject prefab, Transform parent, bool skipCreate = false)
    {
        return ImmediateSpawnPrefabAt(prefab, parent, Vector3.zero, Quaternion.identity, Vector3.one, skipCreate);
    }

    public GameObject ImmediateSpawnPrefabAt(GameObject prefab, Transform parent, Vector3 offset, Quaternion localRot, Vector3 localScale, bool skipCreate = false)
    {
        if (prefab == null)
        {
            return null;
        }
        else if (parent == null)
        {
            return null;
        }

        // Instantiating with a parent and then assigning local values places the object relative
        // to that parent, whatever the prefab's own transform was.
        GameObject newGO = GameObject.Instantiate(prefab, parent);//parent is transform to attach new prefab into

        newGO.transform.localPosition = offset;
        newGO.transform.localRotation = localRot;
        newGO.transform.localScale = localScale;

        HandleSpawnedObject(newGO, skipCreate);
        return newGO;
    }

    public void CleanUpObject(Dispatcher.Messages msg, object data)
    {
        CleanConfiguration();
    }

    /// <summary>
    /// The tracked list is emptied right away, even though GradualDestroyer removes the objects
    /// itself.
    /// </summary>
    public virtual void CleanConfiguration()
    {
        for(int e = 0; e < _createdObjects.Count; e++)
        {
            GradualDestroyer.AddObject(_createdObjects[e]);
        }
        _createdObjects.Clear();
    }    
}
