/*
 * Sets other GameObjects active or inactive when this component is enabled or disabled, each event
 * applying one activate list and then one deactivate list.
 */
using UnityEngine;

public class ChangeActivationOnActivation : MonoBehaviour
{
    public GameObject[] activateOnActivate;
    public GameObject[] deactivateOnActivate;
    public GameObject[] activateOnDeactivate;
    public GameObject[] deactivateOnDeactivate;

    void OnEnable()
    {
        SetActivationOnAll(activateOnActivate, true);
        // This runs after the activate list, so an object listed in both ends up inactive.
        SetActivationOnAll(deactivateOnActivate, false);
    }

    void OnDisable()
    {
        SetActivationOnAll(activateOnDeactivate, true);
        SetActivationOnAll(deactivateOnDeactivate, false);
    }

    void SetActivationOnAll(GameObject[] objs, bool activation)
    {
        for(int i = 0; i < objs.Length; i++)
        {
            if(objs[i] == null) continue;

            objs[i].SetActive(activation);
        }
    }

}
