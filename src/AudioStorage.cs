/*
 * Singleton that other code reaches through Instance to get the pain, outro and thud sound
 * sources. A second enabled copy removes itself, and disabling clears Instance only when this is
 * the current one.
 */
using UnityEngine;

public class AudioStorage : MonoBehaviour
{
    static AudioStorage _instance = null;

    public static AudioStorage Instance
    {
        get { return _instance; }
    }

    public AudioRenewablePool painSounds;
    public OutroSoundChooser outroSounds;
    public AudioRenewablePool thudSounds;

    void OnEnable()
    {
        if(_instance != null && _instance != this)
        {
            Debug.LogWarning("Attempting to create a second AudioStorage, destroying the new one.");
            // Destroy(this) removes only this component and leaves its GameObject.
            Destroy(this);
            return;
        }

        _instance = this;
    }

    private void OnDisable()
    {
        if(_instance != this)
        {
            return;
        }

        _instance = null;
    }
}
