// Stand-in for Unity's audio: clips have a length, sources keep playing state by game time; no sound.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		[SerializeField] float m_Length;

		public float length => m_Length;

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
			new AudioClip { name = name, m_Length = lengthSamples / (float)frequency };
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float pitch = 1f;
		public bool loop;
		bool _playing;
		float _startTime;

		// Playing from Play for the clip's length (for ever when looping), until Stop.
		public bool isPlaying => _playing && clip != null && (loop || Time.time < _startTime + clip.length);

		public void Play() { _playing = true; _startTime = Time.time; }
		public void Stop() => _playing = false;
	}
}
