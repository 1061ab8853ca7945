/*
 * Plays a random clip from a pool without repeating any clip until all have played: the chosen
 * node moves from the active list to the inactive list, and when the active list empties the two
 * lists swap. Start must run before PlayAvailableClip because it fills the active list from clips.
 */
using System.Collections.Generic;
using UnityEngine;
using AudioGroupClip = Audio.AudioGroupClip;

public class AudioRenewablePool : MonoBehaviour
{
	public AudioGroupClip[] clips;
	LinkedList<AudioGroupClip> _activeList;
	LinkedList<AudioGroupClip> _inactiveList;
	public int stopGroupID = -1;

	// Start is called before the first frame update
	void Start()
	{
		_activeList = new LinkedList<AudioGroupClip>();
		_inactiveList = new LinkedList<AudioGroupClip>();

		foreach(AudioGroupClip c in clips)
		{
			_activeList.AddLast(c);
		}
	}

	public void PlayAvailableClip()
	{
		if(_activeList.Count <= 0)
		{
			Debug.LogWarning("Attempting to choose a clip from an empty list.");
			return;
		}

		LinkedListNode<AudioGroupClip> chosenClip = null;

		LinkedListNode<AudioGroupClip> walker = _activeList.First;

		// The loop counts rndNum down while walking the list, so the node at that index is picked;
		// for example, 2 picks the third node.
		int rndNum = Random.Range(0, _activeList.Count);

		while(walker != null && chosenClip == null)
		{
			if(rndNum <= 0)
			{
				chosenClip = walker;
			}

			rndNum--;
			walker = walker.Next;
		}

		_activeList.Remove(chosenClip);
		// A LinkedListNode can belong to only one list, so it must be removed before AddLast.
		_inactiveList.AddLast(chosenClip);

		if(_activeList.Count <= 0)
		{
            LinkedList<AudioGroupClip> temp = _inactiveList;
			_inactiveList = _activeList;
			_activeList = temp;
		}

		// A negative stopGroupID means no group is stopped before playing.
		if(stopGroupID >= 0)
		{
			Audio.Instance.StopAllClips(stopGroupID);
		}

		Audio.Instance.PlayGroupClip(chosenClip.Value);
	}

	public void ResetPool()
	{
		while(_inactiveList.Count > 0)
		{
			LinkedListNode<AudioGroupClip> next = _inactiveList.First;
			_inactiveList.RemoveFirst();
			_activeList.AddLast(next);
		}
	}
}
