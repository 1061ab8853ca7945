/*
 * Plays a pain sound and a thud sound when something on filterLayers touches this object, then
 * stays silent for playDelay seconds.
 */
using UnityEngine;
using System.Collections;

public class PlayPainSound : MonoBehaviour {
	public float playDelay;
	private bool _shouldPlay;
	public LayerMask filterLayers;

	void OnEnable() {
		_shouldPlay = true;
	}

	void OnCollisionEnter(Collision collision) {
		// Turns the layer index into a one-bit mask. Layer 8 becomes 256, which is tested against
		// filterLayers.
		PlaySound(1 << collision.collider.gameObject.layer);
	}

	void OnTriggerEnter(Collider other) {
		PlaySound(1 << other.gameObject.layer);
	}

	void PlaySound(int colliderLayer) {
		if((filterLayers.value & colliderLayer) == 0) { return; }

		if(!_shouldPlay) { return; } 
		if(AudioStorage.Instance == null) { return; }		//In the event that this was instantiated by something besides the normal load sequence.

		IEnumerator e = PainPlayDelay();
		StartCoroutine(e);
	}

	IEnumerator PainPlayDelay() {
		if(AudioStorage.Instance.painSounds != null) {

			AudioStorage.Instance.painSounds.PlayAvailableClip();

		}
		if(AudioStorage.Instance.thudSounds != null) {
			AudioStorage.Instance.thudSounds.PlayAvailableClip();
		}
	
		// The sounds play first. The flag then blocks new calls until the delay ends.
		_shouldPlay = false;
		yield return new WaitForSeconds(playDelay);
		_shouldPlay = true;
	}

}
