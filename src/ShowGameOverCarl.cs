/*
 * When enabled, it shows one randomly chosen ending: a bad one if the game kept the default score,
 * otherwise a good one. The ending is parented here and destroyed on disable.
 */
using UnityEngine;

public class ShowGameOverCarl : MonoBehaviour
{
    public GameObject[] allBadEndingPrefabs;
    public GameObject[] allGoodEndingPrefabs;

    private GameObject currentEnding;

    void OnEnable()
    {
        if (GameScore.Instance == null)
        {
            return;
        }
        int whichPrefab = 0;
        if (GameScore.Instance.GotDefaultScore)
        {
            // The integer Random.Range excludes its upper bound, so every index in the array can
            // be chosen.
            whichPrefab = Random.Range(0, allBadEndingPrefabs.Length);
            currentEnding = Instantiate(allBadEndingPrefabs[whichPrefab]);
        } else
        {
            whichPrefab = Random.Range(0, allGoodEndingPrefabs.Length);
            currentEnding = Instantiate(allGoodEndingPrefabs[whichPrefab]);
        }
        if (currentEnding != null)
        {
            // The prefab's own world position and scale are reused as offsets relative to this
            // object, so the ending moves with it.
            var oldPos = currentEnding.transform.position;
            var scale = currentEnding.transform.localScale;
            currentEnding.transform.parent = this.transform;
            currentEnding.transform.localPosition = oldPos;
            currentEnding.transform.localScale = scale;
            
        }
    }

    private void OnDisable()
    {
        if (currentEnding != null)
        {
            Destroy(currentEnding);
        }
    }
}
