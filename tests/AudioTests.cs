/*
 * Tests the Audio component's grouped playback: stopping one group must leave the other groups'
 * sources playing, and AudioRenewablePool must play each of its clips once before any of them
 * repeats.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class AudioTests : Scene
{
	static AudioClip Clip(string name) { return AudioClip.Create(name, 44100, 1, 44100, false); }

	[Fact]
	public void StopAllClipsStopsThatGroupOnly()
	{
		Audio audio = Add<Audio>("Audio");
		audio.PlayClip(Clip("boom"), 0, 1f);
		Engine.Run(1.5f);
		audio.PlayClip(Clip("voice"), 1, 1f);
		audio.PlayClip(Clip("hit"), AudioType.Effect_Ground_Hit, 1f);
		audio.PlayClip(Clip("crash"), AudioType.Effect_Cannon_Hit, 1f);

		audio.StopAllClips(AudioType.Effect_Ground_Hit);
		audio.StopAllClips(0);
		string[] playing = audio.GetComponents<AudioSource>().Where(s => s.isPlaying).Select(s => s.clip.name).ToArray();
		Assert.Equal(new[] { "voice", "crash" }, playing);
	}

	[Fact]
	public void RenewablePoolPlaysEachClipOnceBeforeAnyRepeats()
	{
		Audio audio = Add<Audio>("Audio");
		AudioRenewablePool pool = Add<AudioRenewablePool>("Pool");
		pool.clips = "abcd".Select(c => new Audio.AudioGroupClip { clip = Clip(c.ToString()), group = 3 }).ToArray();
		pool.stopGroupID = 3;
		Engine.Frame();

		for (int round = 0; round < 3; round++)
		{
			string played = "";
			for (int i = 0; i < 4; i++)
			{
				pool.PlayAvailableClip();
				// Single demands exactly one playing source after each call, so each new clip must
				// have stopped the previous one of group 3, the pool's stopGroupID.
				played += audio.GetComponents<AudioSource>().Single(s => s.isPlaying).clip.name;
			}
			// Sorting the names makes the check ignore order: a round passes in any order as long
			// as a, b, c and d each played once.
			Assert.Equal("abcd", string.Concat(played.OrderBy(c => c)));
		}
	}
}
