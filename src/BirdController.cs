/*
 * Singleton that spawns bird prefabs into ten fixed slots from a coroutine. StartSpawningBirds
 * needs Start to have allocated the array first. The coroutine places five birds spread toward the
 * far x limit, then loops. Each pass destroys birds at x 70 or beyond and fills the first empty
 * slot, then waits a random delay. When every slot is full it waits minBirdSpawnRate instead.
 * StopSpawningBirds stops the loop and destroys every tracked bird.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BirdController : MonoBehaviour
{
    static BirdController _instance = null;

    public static BirdController Instance
    {
        get { return _instance; }
    }

    const float MaxBirdPosX = 70.0f;
    const int MaxBirdsAllowed = 10;

    GameObject[] allBirds;

    public Transform spawnPos;
    public GameObject birdPrefab;

    float rndTime;

    public float maxBirdSpawnRate = 5.0f;
    public float minBirdSpawnRate = 1.0f;

    int availableIndex; // will be set to 10 if no available

    Coroutine _spawning = null;

    Random.State _rngState;

    void OnEnable()
    {
        if(_instance != null && _instance != this)
        {
            Debug.LogWarning("Attempting to create a second BirdManager. Destorying new one.");
            Destroy(this);
            return;
        }

        _instance = this;
    }

    void OnDisable()
    {
        if(_instance != this)
        {
            return;
        }

        StopSpawningBirds();
        _instance = null;
    }

    // Start is called before the first frame update
    void Start()
    {
        allBirds = new GameObject[MaxBirdsAllowed];
        availableIndex = 0;
    }

    public void StartSpawningBirds()
    {
        _spawning = StartCoroutine(spawnBirds());
    }

    public void StopSpawningBirds()
    {
        if(_spawning != null)
        {
            StopCoroutine(_spawning);
            // Birds are cleared only when a spawn loop was running.
            _spawning = null;

            for(int i = 0; i < allBirds.Length; ++i)
            {
                Destroy(allBirds[i]);
                allBirds[i] = null;
            }
        }
    }

    void DestroyOffscreenBirds()
    {
        for(int i = 0; i < MaxBirdsAllowed; ++i)
        {
            if(allBirds[i] == null)
            {
                continue;
            }

            if(allBirds[i].gameObject.transform.position.x >= MaxBirdPosX)
            {
                Destroy(allBirds[i]);
                allBirds[i] = null;
            }
        }
    }

    void SpawnBird(float maxXOffsetAmt = 0.0f)
    {
        Vector3 birdSpawnPos = spawnPos.transform.position;
        // The height varies within 5 units above or below the spawn point.
        birdSpawnPos.y = spawnPos.transform.position.y + Random.Range(-5.0f, 5.0f);
        // Lerp moves x from the spawn point toward 70 by a random fraction up to maxXOffsetAmt.
        // For example, a spawn x of -10 with 0.75 gives an x between -10 and 50; the default 0
        // keeps the spawn x.
        birdSpawnPos.x = Mathf.Lerp(spawnPos.transform.position.x, MaxBirdPosX, Random.Range(0.0f, maxXOffsetAmt));
        allBirds[availableIndex] = Instantiate(birdPrefab, birdSpawnPos, spawnPos.transform.rotation);

        // The coroutine waits for this rndTime right after each regular spawn.
        rndTime = Random.Range(minBirdSpawnRate, maxBirdSpawnRate);
    }

    IEnumerator spawnBirds()
    {
        // The opening five birds go straight into slots 0 to 4 without the empty-slot search.
        for(int i = 0; i < 5; ++i)
        {
            availableIndex = i;
            SpawnBird(0.75f);
        }

        while(true)
        {
            DestroyOffscreenBirds();

            availableIndex = MaxBirdsAllowed;
            for(int i = 0; i < MaxBirdsAllowed; ++i)
            {
                if(allBirds[i] == null)
                {
                    availableIndex = i;
                    break;
                }
            }

            if(availableIndex < MaxBirdsAllowed)
            {
                SpawnBird();
                yield return new WaitForSeconds(rndTime);
            }
            else
            {
                yield return new WaitForSeconds(minBirdSpawnRate);
            }
        }
    }
}
