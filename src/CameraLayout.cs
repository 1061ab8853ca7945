/*
 * Aims Cinemachine cameras at each newly spawned ragdoll while enabled. It looks up the child
 * named watchNodeName, or falls back to the ragdoll root. It can also make the primary camera look
 * at it. The secondary cameras are then reset to follow and look at it. ResetCameras enables the
 * primary and disables every secondary, so a secondary goes live only when something else enables
 * it.
 */
using UnityEngine;

public class CameraLayout : MonoBehaviour
{
    public Cinemachine.CinemachineVirtualCamera primaryCamera;
    public Cinemachine.CinemachineVirtualCamera[] secondaryCameras;
    public bool setPrimaryToLookAt;
    public string watchNodeName = "Root";

    void OnEnable()
    {
        Dispatcher.RecordMessageHandler(Dispatcher.Messages.RAGDOLL_SPAWNED, RagdollSpawned);
    }

    void OnDisable()
    {
        // Unregistering stops messages from reaching a disabled component.
        Dispatcher.EraseMessageHandler(Dispatcher.Messages.RAGDOLL_SPAWNED, RagdollSpawned);
    }

    void RagdollSpawned(Dispatcher.Messages messageID, object data)
    {
        // A payload that is not a GameObject is ignored.
        GameObject go = data as GameObject;
        if(go == null)
        {
            return;
        }

        Transform watchedTransform = Utils.FindChildByName(watchNodeName, go.transform);
        if(watchedTransform == null)
        {
            watchedTransform = go.transform;
        }

        if(setPrimaryToLookAt)
        {
            primaryCamera.LookAt = watchedTransform;
        }

        ResetCameras(watchedTransform);
    }

    // Start is called before the first frame update
    void Start()
    {
        ResetCameras(null);
    }

    public void ResetCameras(Transform watched = null)
    {
        primaryCamera.enabled = true;

        for(int i = 0; i < secondaryCameras.Length; ++i)
        {
            secondaryCameras[i].enabled = false;
            secondaryCameras[i].Follow = watched;
            secondaryCameras[i].LookAt = watched;
        }
    }
}
