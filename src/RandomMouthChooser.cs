/*
 * Shows one mouth object at a time and, every half second while the Rigidbody moves faster than
 * closedSpeed, counts down a random 5 to 10 ticks before picking a new random mouth; at or below
 * that speed it holds the closed mouth.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class RandomMouthChooser : MonoBehaviour
{
    public float closedSpeed = .5f;
    public GameObject[] mouths;
    public int closedMouthIdx = 0;
    
    private Rigidbody _rb;

    void Start ()
    {
        _rb = GetComponent<Rigidbody>();
        SetRandomMouth();

        StartCoroutine(RandomMouthChoice());
    }

    IEnumerator RandomMouthChoice ()
    {
        int timesLeft = Random.Range(5, 11);

        while(true)
        {
            yield return new WaitForSeconds(0.5f);
            
            // if they are going very slow, just leave them on the closed mouth
            if(_rb.velocity.sqrMagnitude <= closedSpeed * closedSpeed)
            {
                SetClosedMouth();
                // Zeroing the counter makes the first fast tick after slowing down pick a new
                // mouth at once, since it drops to -1.
                timesLeft = 0;
                continue;
            }
            timesLeft--;
            
            if(timesLeft <= 0)
            {
                timesLeft = Random.Range(5, 11);
                SetRandomMouth();
            }
        }
    }

    void SetClosedMouth ()
    {
        SetMouth(closedMouthIdx);
    }

    void SetRandomMouth ()
    {
        SetMouth(Random.Range(0, mouths.Length));
    }

    void SetMouth (int mouthIdx)
    {
        // Clamping keeps an out-of-range index on a valid mouth, e.g. 7 with four mouths shows
        // index 3.
        mouthIdx = Mathf.Clamp(mouthIdx, 0, mouths.Length - 1);

        for(int i = 0; i < mouths.Length; ++i)
        {
            mouths[i].SetActive(i == mouthIdx);
        }
    }
}
