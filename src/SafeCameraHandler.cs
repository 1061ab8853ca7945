/*
 * Keeps a single scene-wide instance that, once Start has looked up five Cinemachine virtual
 * cameras by object name, switches view by enabling the chosen camera and disabling the rest. The
 * public set methods return false and change nothing until ready is true, so calls made before
 * Start runs must be retried.
 */
using Cinemachine;
using UnityEngine;

public class SafeCameraHandler : MonoBehaviour
{
    public enum CameraSystems : short {
        mainCenteredCamera = 0,
        followPlayerCamera_1,
        followPlayerCamera_2,
        gameOverCamera,
        launchCarlCamera,
        /// <summary>
        /// AllCameraSystems is the count of real entries, five, and sizes both the reference array
        /// and the switching loop.
        /// </summary>
        AllCameraSystems
    }

    public static SafeCameraHandler Instance
    {
        get
        {
            return instance;
        }
    }
    private static SafeCameraHandler instance = null;
    public bool ready;

    CinemachineVirtualCamera[] allCameraRefs = new CinemachineVirtualCamera[(int)CameraSystems.AllCameraSystems];

    /// <summary>
    /// If another instance already exists, destroy this one.
    /// </summary>
    void Awake()
    {
        if(instance != null && instance != this)
        {
            Debug.LogWarning("Attempting to create a second instance of the SafeCameraHandler, destroying.");

            // Only this component is destroyed, not its GameObject, so the first instance stays
            // the one returned by Instance.
            Destroy(this);
            return;
        }

        instance = this;
    }

    void Start()
    {
        // A missing object makes GetComponent throw and leaves ready false; a found object without
        // the component stores null, which disableAllOthers skips.
        allCameraRefs[(int)CameraSystems.mainCenteredCamera] = GameObject.Find("CM vcam1").GetComponent<CinemachineVirtualCamera>();
        allCameraRefs[(int)CameraSystems.followPlayerCamera_1] = GameObject.Find("CM vcam2").GetComponent<CinemachineVirtualCamera>();
        allCameraRefs[(int)CameraSystems.followPlayerCamera_2] = GameObject.Find("CM vcam3").GetComponent<CinemachineVirtualCamera>();
        allCameraRefs[(int)CameraSystems.gameOverCamera] = GameObject.Find("CM vcam4").GetComponent<CinemachineVirtualCamera>();
        allCameraRefs[(int)CameraSystems.launchCarlCamera] = GameObject.Find("CM vcam5").GetComponent<CinemachineVirtualCamera>();

        ready = true;
    }

    public bool setGameOverCamera()
    {
        if(!ready) { return false; }

        disableAllOthers((int)CameraSystems.gameOverCamera);

        return true;
    }

    public bool setLaunchWillyCamera()
    {
        if(!ready) { return false; }
        
        disableAllOthers((int)CameraSystems.launchCarlCamera);

        return true;
    }

    public bool setMainCamera()
    {
        if(!ready) { return false; }

        disableAllOthers((int)CameraSystems.mainCenteredCamera);

        return true;
    }

    void disableAllOthers(int camIndex)
    {
        for(int i = 0; i < (int)CameraSystems.AllCameraSystems; ++i)
        {
            if(allCameraRefs[i] == null) { continue; }

            if(i == camIndex)
            {
                allCameraRefs[i].enabled = true;
            }
            else
            {
                allCameraRefs[i].enabled = false;
            }
        }
    }
}
