/*
 * Makes a body named "Root" stick on impact, then slide off shortly after contact ends. The first
 * such impact also spawns a cracked-lens effect. The flag spawnLensCrack allows one crack at a
 * time. The crack is removed and the flag restored after eight seconds or when this component is
 * disabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SlideVictimDown : MonoBehaviour
{
    private const float durationToStick = 0.05f;

    public GameObject crackedLensPrefab;

    private string rigidBodyName = "Root";

    private Rigidbody rb;
    private bool spawnLensCrack = true;
    private WaitForSeconds timeToWait;
    private GameObject crackedScreen; //! reference to the spawned crack so it can be destroyed later

    void OnCollisionEnter(Collision other)
    {
        rb = other.gameObject.GetComponent<Rigidbody>();
        
        if (rb != null)
        {
            // Only the object named "Root" is frozen and can crack the lens. Any other rigidbody
            // just has its motion cleared below.
            if (other.gameObject.name == rigidBodyName)
            {
                rb.isKinematic = true;

                if (spawnLensCrack)
                {
                    Vector3 pos = other.gameObject.transform.position;
                    Quaternion rot = Quaternion.Euler(0f, 0f, Random.Range(0f, 360f));
                    // The crack is moved 0.2 units toward negative z from the hit body and given a
                    // random spin, so repeated cracks look different.
                    pos.z -= 0.2f;

                    // Clearing the flag before spawning stops further impacts from stacking cracks
                    // until resetLensCrack or OnDisable sets it again.
                    spawnLensCrack = false;
                    crackedScreen = Instantiate(crackedLensPrefab, pos, rot);
                    StartCoroutine(resetLensCrack());
                }
            }
            // Zeroing both velocities keeps the body from carrying momentum when it becomes
            // non-kinematic again.
            rb.velocity = Vector3.zero;
            rb.angularVelocity = Vector3.zero;
        }
    }

    private void OnDisable()
    {
        if (crackedScreen != null)
        {
            Destroy(crackedScreen);
        }

        // Setting the flag again lets the next collision spawn a crack even if the timed reset
        // never finished.
        spawnLensCrack = true;
    }

    void OnCollisionExit(Collision other)
    {
        if (other.gameObject.name == rigidBodyName)
        {
            rb = other.gameObject.GetComponent<Rigidbody>();
            // The body stays frozen for durationToStick (0.05 s) after contact ends before gravity
            // takes over.
            StartCoroutine(startTheSlideDown(rb));
        }
    }

    IEnumerator startTheSlideDown(Rigidbody _rb)
    {
        yield return new WaitForSeconds(durationToStick);
        // The body may have been destroyed during the wait.
        if (_rb != null)
        {
            _rb.isKinematic = false;
        }
    }

    IEnumerator resetLensCrack()
    {
        yield return new WaitForSeconds(8);
        
        if (crackedScreen != null)
        {
            Destroy(crackedScreen);
        }

        spawnLensCrack = true;
    }
}
