/*
 * Plays the start clips on enable and keeps handles to the ones that loop. Those loops stop when
 * RAGDOLL_SPAWNED arrives, which also plays the fire clips, or when the object is disabled.
 */
using UnityEngine;
using System.Collections.Generic;

public class FireScreenAudio : MonoBehaviour
{
	public Audio.AudioGroupClip[] onStartClips;
	public Audio.AudioGroupClip[] onFireClips;

	private List<Audio.AudioHandle> _loopingHandles;

	void OnEnable()
	{
		Dispatcher.RecordMessageHandler (Dispatcher.Messages.RAGDOLL_SPAWNED, Fired);

		_loopingHandles = new List<Audio.AudioHandle> ();
		
		for (int i = 0; i < onStartClips.Length; i++) {
			Audio.AudioHandle h = Audio.Instance.PlayGroupClip (onStartClips [i]);
			if (onStartClips [i].loops) {
				_loopingHandles.Add (h);
			}
		}
	}

	void OnDisable ()
	{
		StopLoopingSources ();
		Dispatcher.EraseMessageHandler (Dispatcher.Messages.RAGDOLL_SPAWNED, Fired);
	}

	void Fired (Dispatcher.Messages msg, object data)
	{
		StopLoopingSources ();
		for (int i = 0; i < onFireClips.Length; i++) {
			// Fire clip handles are not kept, so disabling does not stop them.
			Audio.Instance.PlayGroupClip (onFireClips [i]);
		}
	}

	void StopLoopingSources ()
	{
		if (_loopingHandles == null) {
			return;
		}
		
		for (int i = 0; i < _loopingHandles.Count; i++) {
			_loopingHandles [i].Stop ();
		}

		// A null list marks the loops as already stopped, so a later call, such as disable after
		// firing, does nothing.
		_loopingHandles = null;
	}
}
