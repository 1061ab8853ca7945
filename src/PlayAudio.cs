using UnityEngine;

//-- For some reason; these aren't getting properly stopped when using normal Destruct timing; so let's have the sound destroy themselves
public class PlayAudio : MonoBehaviour 
{
	public Audio.AudioGroupClip clip;
	Audio.AudioHandle _playedHandle;

	void Start ()
	{
		Audio.Instance.PlayGroupClip(clip);
	}

	/// <summary>
	/// OnDisable also runs before destruction, so the clip stops in both cases.
	/// </summary>
	void OnDisable(){
		Audio.Instance.StopGroupClip(clip);
	}
}
