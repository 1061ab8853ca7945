/*
 * A one-shot effect object. On start it plays one random clip from each audio type's list and
 * collects every ParticleSystem beneath it. It then checks every 0.2 seconds and destroys itself
 * once none of them, or their children, are still alive.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GenericFX : MonoBehaviour {

    [System.Serializable]
    public struct AudioType
    {
        public Audio.AudioGroupClip[] clips;
    }

    public AudioType[] audioTypes;

    ParticleSystem[] _particles = null;

    // Use this for initialization
    void Start ()
    {
        for (int e = 0; e < audioTypes.Length; e++) 
        {
            // Types with an empty clip list play nothing.
            if (audioTypes[e].clips.Length > 0)
            {
                Audio.Instance.PlayGroupClip(audioTypes[e].clips[Random.Range(0, audioTypes[e].clips.Length)]);
            }
        }
        _particles = GetComponentsInChildren<ParticleSystem>();

        StartCoroutine(WaitForDeath());
    }

    IEnumerator WaitForDeath()
    {
        while (true)
        {

            yield return new WaitForSeconds(0.2f);
            bool anyAlive = false;
            // The loop stops at the first live system. If there are no particle systems at all,
            // anyAlive stays false and the object is destroyed at the first check.
            for (int e = 0; e < _particles.Length && !anyAlive; e++)
            {
                anyAlive = anyAlive || (_particles[e].IsAlive(true));
            }
            if (!anyAlive)
            {
                Destroy(gameObject);
            }
        }
    }


}
