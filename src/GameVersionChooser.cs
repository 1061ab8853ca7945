/*
 * Builds the scene's starting objects from prefab lists. Start instantiates every shared prefab
 * and then every mobile-version prefab, each at the prefab's own transform with no parent.
 * SetupArcade pairs the same shared list with the arcade-version list instead.
 */
using UnityEngine;

public class GameVersionChooser : MonoBehaviour
{
    class IntPair
    {
        public int one;
        public int two;

        public IntPair(int first, int second)
        {
            one = first;
            two = second;
        }
    }

    public GameObject[] sharedPrefabs;

    public GameObject[] mobileVersionPrefabs;

    public GameObject[] arcadeVersionPrefabs;

    public bool editorArcadeVersion = true;

    // Use this for initialization
    void Start()
    {
        SetupMobile();
    }

    void SetupMobile()
    {
        foreach (GameObject g in sharedPrefabs)
        {
            Instantiate(g);
        }

        foreach (GameObject g in mobileVersionPrefabs)
        {
            Instantiate(g);
        }
    }

    void SetupArcade()
    {
        foreach (GameObject g in sharedPrefabs)
        {
            Instantiate(g);
        }

        foreach (GameObject g in arcadeVersionPrefabs)
        {
            Instantiate(g);
        }
    }

}
