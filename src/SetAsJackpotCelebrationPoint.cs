/*
 * Adds this transform to the JackpotEnding centerPoint list once that instance and list exist,
 * polling until then, and removes it again on destroy.
 */
using System.Collections;
using UnityEngine;

public class SetAsJackpotCelebrationPoint : MonoBehaviour
{
    void Start ()
    {
        StartCoroutine(Set());
    }

    void OnDestroy()
    {
        if(JackpotEnding.Instance == null) { return; }

        JackpotEnding.Instance.centerPoint.Remove(transform);
    }

    IEnumerator Set ()
    {
        while(JackpotEnding.Instance == null || JackpotEnding.Instance.centerPoint == null)
        {
            yield return new WaitForSeconds(0.0f);
        }

        JackpotEnding.Instance.centerPoint.Add(transform);
    }
}
