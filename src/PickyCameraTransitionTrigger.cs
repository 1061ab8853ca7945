/*
 * When a collider enters this trigger, it asks PickyCameraInfluencer which side of the nearest
 * influencer the collider is on and enables one of three virtual cameras: left, right, or center
 * when no influencer is within its border. The other two are disabled, so only the chosen one
 * stays on.
 */
using UnityEngine;
using Cinemachine;

public class PickyCameraTransitionTrigger : MonoBehaviour
{
    public CinemachineVirtualCamera leftCam;
    public CinemachineVirtualCamera rightCam;
    public CinemachineVirtualCamera centerCam;

    private void OnTriggerEnter(Collider other) {
        switch (PickyCameraInfluencer.FindInfluence(other.transform.position)) {
            case PickyCameraInfluencer.Influence.Left:
                leftCam.enabled = true;
                rightCam.enabled = false;
                centerCam.enabled = false;
                break;

            case PickyCameraInfluencer.Influence.Right:
                leftCam.enabled = false;
                rightCam.enabled = true;
                centerCam.enabled = false;
                break;

            case PickyCameraInfluencer.Influence.None:
                leftCam.enabled = false;
                rightCam.enabled = false;
                centerCam.enabled = true;
                break;
        }
    }
}
