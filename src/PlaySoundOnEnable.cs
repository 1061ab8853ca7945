/*
 * Each time it is enabled, plays one clip picked at random from clips, skipping when the array is
 * empty or no Audio instance exists.
 */
using UnityEngine;

public class PlaySoundOnEnable : MonoBehaviour
{
    public Audio.AudioGroupClip[] clips;

    void OnEnable()
    {
        if(clips.Length == 0)
        {
            return;
        }

        if(Audio.Instance == null)
        {
            return;
        }

        Audio.Instance.PlayGroupClip(clips[Random.Range(0, clips.Length)]);
    }
}
