using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays clips on AudioSources of its own object; each play belongs to a group that can be
/// stopped as a whole.
/// </summary>
public class Audio : MonoBehaviour
{
	[System.Serializable]
	public class AudioGroupClip
	{
		public AudioClip clip;
		public int group;
		public float minPitch = 1f;
		public float maxPitch = 1f;
		public bool loops;
	}

	/// <summary>
	/// One play; its source is not reused while the handle's play lasts.
	/// </summary>
	public class AudioHandle
	{
		internal AudioSource source;
		internal int group;
		internal AudioGroupClip groupClip;

		public void Stop()
		{
			if (source != null)
				source.Stop();
		}
	}

	private static Audio _instance = null;
	public static Audio Instance { get { return _instance; } }

	private readonly List<AudioHandle> _plays = new List<AudioHandle>();

	void Awake()
	{
		if (_instance != null && _instance != this)
		{
			Debug.LogWarning("Attempting to create a second Audio, destroying the new one.");
			Destroy(this);
			return;
		}

		_instance = this;
	}

	void OnDestroy()
	{
		if (_instance == this)
			_instance = null;
	}

	public void PlayClip(AudioClip clip)
	{
		Play(clip, -1, 1f, false, null);
	}

	public void PlayClip(AudioClip clip, int group, float pitch)
	{
		Play(clip, group, pitch, false, null);
	}

	public void PlayClip(AudioClip clip, AudioType group, float pitch)
	{
		Play(clip, (int)group, pitch, false, null);
	}

	public void PlayLoopingClip(AudioClip clip)
	{
		Play(clip, -1, 1f, true, null);
	}

	public AudioHandle PlayGroupClip(AudioGroupClip groupClip)
	{
		return Play(groupClip.clip, groupClip.group, Random.Range(groupClip.minPitch, groupClip.maxPitch), groupClip.loops, groupClip);
	}

	/// <summary>
	/// Stops the plays started from this group clip.
	/// </summary>
	public void StopGroupClip(AudioGroupClip groupClip)
	{
		foreach (AudioHandle h in _plays)
		{
			if (h.groupClip == groupClip)
				h.Stop();
		}
	}

	public void StopAllClips(int group)
	{
		foreach (AudioHandle h in _plays)
		{
			if (h.group == group)
				h.Stop();
		}
	}

	public void StopAllClips(AudioType group)
	{
		StopAllClips((int)group);
	}

	private AudioHandle Play(AudioClip clip, int group, float pitch, bool loop, AudioGroupClip groupClip)
	{
		AudioSource source = null;
		// A finished play gives up its source; its old handle then stops nothing.
		for (int i = 0; i < _plays.Count; i++)
		{
			if (!_plays[i].source.isPlaying)
			{
				source = _plays[i].source;
				_plays[i].source = null;
				_plays.RemoveAt(i);
				break;
			}
		}

		if (source == null)
			source = gameObject.AddComponent<AudioSource>();

		AudioHandle handle = new AudioHandle();
		handle.source = source;
		handle.group = group;
		handle.groupClip = groupClip;
		_plays.Add(handle);

		source.clip = clip;
		source.pitch = pitch;
		source.loop = loop;
		source.Play();
		return handle;
	}
}
