/*
 * Enables the assigned secondary virtual camera when any collider enters this trigger, and does
 * nothing if none is assigned.
 */
using UnityEngine;

public class CameraTransitionTrigger : MonoBehaviour
{
    public Cinemachine.CinemachineVirtualCamera secondCam;
    
    void OnTriggerEnter(Collider other)
    {
        if(secondCam == null)
        {
            return;
        }

        secondCam.enabled = true;
    }
}
