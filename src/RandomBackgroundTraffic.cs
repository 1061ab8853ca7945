/*
 * Runs a coroutine that keeps up to six background vehicles alive: each pass destroys vehicles
 * whose x position is outside -100 to 100, fills the first free slot with a random prefab at a
 * random start point, then waits. Update moves every live vehicle each frame, so the coroutine and
 * Update share the allVehicles and randomVehicleSpeed arrays slot by slot. OnApplicationQuit
 * clears keepGoing, which ends the loop at its next check.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//Spawns random cars in the background and drives them until they leave the scene
public class RandomBackgroundTraffic : MonoBehaviour
{
    /// <summary>
    /// Sizes both slot arrays in Awake; slot i of allVehicles pairs with entry i of
    /// randomVehicleSpeed.
    /// </summary>
    private const int MaxBackgroundVehicles = 6;

    [Header("Prefabs with Vehicle types")]
    public GameObject[] allVehiclePrefabs;

    [Header("One unique spawn points within the Scene")]
    public Transform[] trafficStartPoints;


    [Header("Traffic Spawn Rate Speed Settings")]
    public float maxSpawnRate = 8;
    public float minSpawnRate = 4;
    float rndTime = 5;

    private GameObject[] allVehicles;
    private Transform tf_Start;
    private float[] randomVehicleSpeed;

    private int availableIndex;

    private int randomVehicle;
    private bool keepGoing;

    [Space(5)]
    [Header("Object to Destroy on Events")]
    [Tooltip("Select the prefab to destroy on the events from the array")]
    public int policeCarIndex;

    void Awake ()
    {
        allVehicles = new GameObject[MaxBackgroundVehicles];
        randomVehicleSpeed = new float[MaxBackgroundVehicles];
    }

    // Use this for initialization
    void Start ()
    {
        keepGoing = true;
        availableIndex = 0;


        StartCoroutine(spawnTraffic());
    }

    void OnApplicationQuit()
    {
        keepGoing = false;
    }

    IEnumerator spawnTraffic()
    {
        while(keepGoing)
        {
            for(int i = 0; i < MaxBackgroundVehicles; i++)
            {
                if(allVehicles[i] == null) { continue; }

                if(allVehicles[i].transform.position.x > 100.0f || allVehicles[i].transform.position.x < -100.0f)
                {
                    Destroy(allVehicles[i]);
                    allVehicles[i] = null;
                }
            }

            // MaxBackgroundVehicles acts as the no-free-slot value; the search below keeps it only
            // when all six slots are occupied.
            availableIndex = MaxBackgroundVehicles;
            for(int i = 0; i < MaxBackgroundVehicles; ++i)
            {
                if(allVehicles[i] == null)
                {
                    availableIndex = i;
                    break;
                }
            }

            if(availableIndex < MaxBackgroundVehicles)
            {
                randomVehicle = Random.Range(0, allVehiclePrefabs.Length);
                
                tf_Start = trafficStartPoints[Random.Range(0, trafficStartPoints.Length)];
                
                allVehicles[availableIndex] = Instantiate(allVehiclePrefabs[randomVehicle], tf_Start.position, tf_Start.rotation);

                rndTime = Random.Range(minSpawnRate, maxSpawnRate);

                randomVehicleSpeed[availableIndex] = 5.0f;
				yield return new WaitForSeconds(rndTime);
            }
            else
            {
                yield return new WaitForSeconds(minSpawnRate);
            }
            // Untill the random time is over
            yield return new WaitForSeconds(rndTime);
        }
		yield return null;
    }

    void Update ()
    {
        for(int i = 0; i < MaxBackgroundVehicles; i++)
        {
            if(allVehicles[i] != null)
            {
                // Direction comes from this spawner's forward vector, which Translate applies in
                // each vehicle's local space.
                allVehicles[i].transform.Translate(transform.forward * randomVehicleSpeed[i] * Time.deltaTime);
            }
        }
    }
}
