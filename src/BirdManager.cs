/*
 * Spawns birds along waypoint circuits without end, using a coroutine started in Start. Each path
 * starts at weight 5, and roulette selection picks paths in proportion to their weight. Each pick
 * lowers that path's weight by one, so recently used paths become less likely. Once the total
 * weight falls to half its starting value, all weights reset. A random prefab is placed at the
 * chosen path's first waypoint and handed the path through its PhysicsWaypointFollower. The bird
 * is destroyed when that follower raises finishedEvent.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityStandardAssets.Utility;

public class BirdManager : MonoBehaviour
{
    const float BASE_WEIGHT = 5.0f;

    class WeightedPath
    {
        public WaypointCircuit path;
        public float weight;
    }

    public WaypointCircuit[] paths;
    WeightedPath[] _weightedPaths;
    public GameObject[] birdPrefabs;
    public float minSpawnRate = 1.0f;
    public float maxSpawnRate = 2.0f;

    // Start is called before the first frame update
    void Start()
    {
        _weightedPaths = new WeightedPath[paths.Length];

        for(int i = 0; i < _weightedPaths.Length; ++i)
        {
            _weightedPaths[i] = new WeightedPath();
            _weightedPaths[i].path = paths[i];
            _weightedPaths[i].weight = BASE_WEIGHT;
        }

        IEnumerator corout = SpawnBirds();
        StartCoroutine(corout);
    }

    /// <summary>
    /// Passed to Utils.RoulletteSelection to read each entry's weight.
    /// </summary>
    float GetWeightedPathWeight(WeightedPath p)
    {
        return p.weight;
    }

    IEnumerator SpawnBirds()
    {
        while(true)
        {
            WeightedPath wp = Utils.RoulletteSelection<WeightedPath>(_weightedPaths, GetWeightedPathWeight);

            if(wp != null)
            {
                --wp.weight;

                // The weight is already lowered even if the chosen prefab slot is null and nothing
                // spawns.
                GameObject birdPrefab = birdPrefabs[Random.Range(0, birdPrefabs.Length)];

                if(birdPrefab != null)
                {
                    GameObject bird = Instantiate(birdPrefab);
                    bird.transform.position = wp.path.Waypoints[0].position;

                    PhysicsWaypointFollower birdFollowScriptRef = bird.GetComponent<PhysicsWaypointFollower>();

                    birdFollowScriptRef.SetPath(wp.path);
                    birdFollowScriptRef.finishedEvent.AddListener(
                        delegate (GameObject p)
                        {
                            Destroy(p);
                        }
                    );
                }
            }

            float total = 0.0f;

            for(int i = 0; i < _weightedPaths.Length; ++i)
            {
                total += _weightedPaths[i].weight;
            }

            // For example, with 4 paths the total starts at 20 and resets once it reaches 10,
            // after ten picks.
            if(total <= (BASE_WEIGHT * _weightedPaths.Length) * 0.5f)
            {
                // reset weights
                for(int i = 0; i < _weightedPaths.Length; ++i)
                {
                    _weightedPaths[i].weight = BASE_WEIGHT;
                }
            }

            yield return new WaitForSeconds(Random.Range(minSpawnRate, maxSpawnRate));
        }
    }
}
