/*
 * Builds audio clips, particle systems and self-destroying effects, then steps frames to check
 * when each one is played, stopped or destroyed.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class EffectsTests : Scene
{
	/// <summary>
	/// A clip of seconds * 10 samples at 10 Hz lasts the given number of seconds. For example, 0.1
	/// s gives one sample.
	/// </summary>
	static Audio.AudioGroupClip Clip(string name, float seconds) { return new Audio.AudioGroupClip { clip = AudioClip.Create(name, (int)(seconds * 10), 1, 10, false) }; }
	/// <summary>
	/// A clip counts as playing only while some AudioSource on the Audio object holds it and is
	/// playing.
	/// </summary>
	static bool Playing(Audio.AudioGroupClip c) { return Audio.Instance.GetComponents<AudioSource>().Any(s => s.clip == c.clip && s.isPlaying); }

	static void Particles(GameObject on, float seconds)
	{
		// Turning looping off and setting the duration makes the system stop emitting after that
		// many seconds.
		ParticleSystem.MainModule main = on.AddComponent<ParticleSystem>().main;
		main.loop = false;
		main.duration = seconds;
	}

	[Fact]
	public void EffectsCleanUpOnceTheirParticlesAreDone()
	{
		Add<Audio>("Audio");
		Audio.AudioGroupClip boom = Clip("boom", 10f);
		GenericFX fx = Add<GenericFX>("Explosion");
		fx.audioTypes = new[] { new GenericFX.AudioType { clips = new Audio.AudioGroupClip[0] }, new GenericFX.AudioType { clips = new[] { boom } } };
		GameObject sparks = new GameObject("Sparks");
		sparks.transform.SetParent(fx.transform);
		Particles(sparks, 1f);
		DestroyOnNoMoreParticles smoke = Add<DestroyOnNoMoreParticles>("Smoke");
		Particles(smoke.gameObject, 0.5f);
		DestroyDelay prefab = AddPrefab<DestroyDelay>("Decal");
		prefab.secondsToDelay = 1f;
		GameObject decal = Object.Instantiate(prefab).gameObject;

		Engine.Frame();
		Assert.True(Playing(boom));
		// At 0.7 s the 0.5 s smoke is gone, while the explosion with its 1 s sparks and the 1 s
		// decal remain. By 1.2 s both are gone.
		Engine.Run(0.7f);
		Assert.True(smoke == null);
		Assert.True(fx != null && decal.GetComponent<DestroyDelay>() != null);
		Engine.Run(0.5f);
		Assert.True(fx == null);
		Assert.True(decal == null);
	}

	[Fact]
	public void PlayAudioStopsItsClipWhenDisabledAndPlaySoundOnEnablePlaysOnEachEnable()
	{
		Add<Audio>("Audio");
		Audio.AudioGroupClip hum = Clip("hum", 10f), ding = Clip("ding", 0.1f);
		PlaySoundOnEnable prefab = AddPrefab<PlaySoundOnEnable>("Bell");
		prefab.clips = new[] { ding };
		GameObject bell = Object.Instantiate(prefab).gameObject;
		PlayAudio speaker = Add<PlayAudio>("Speaker");
		speaker.clip = hum;

		Engine.Frame();
		Assert.True(Playing(hum) && Playing(ding));
		speaker.enabled = false;
		// Disabling PlayAudio stops hum at once. The 0.1 s ding ends on its own within the next
		// 0.2 s, and re-enabling the bell plays it again.
		Assert.False(Playing(hum));
		Assert.True(Playing(ding));
		Engine.Run(0.2f);
		Assert.False(Playing(ding));
		bell.SetActive(false);
		bell.SetActive(true);
		Assert.True(Playing(ding));
	}
}
