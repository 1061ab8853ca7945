// Stand-in for Unity's ParticleSystem: alive for its duration after it starts (for ever when looping), until stopped; no particles.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		[SerializeField] float m_Duration = 5f;
		[SerializeField] bool m_Looping = true;
		[SerializeField] bool m_PlayOnAwake = true;
		bool _playing;
		float _startTime;

		public struct MainModule
		{
			readonly ParticleSystem _ps;
			internal MainModule(ParticleSystem ps) { _ps = ps; }
			public float duration { get => _ps.m_Duration; set => _ps.m_Duration = value; }
			public bool loop { get => _ps.m_Looping; set => _ps.m_Looping = value; }
			public bool playOnAwake { get => _ps.m_PlayOnAwake; set => _ps.m_PlayOnAwake = value; }
		}

		public MainModule main => new MainModule(this);

		public bool isPlaying => _playing && (m_Looping || Time.time < _startTime + m_Duration);

		void OnEnable() { if (m_PlayOnAwake) Play(); }

		public void Play() { _playing = true; _startTime = Time.time; }

		public void Stop(bool withChildren = true)
		{
			foreach (var ps in withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this }) ps._playing = false;
		}

		// No particles are held, so there is nothing to clear.
		public void Clear() { }

		public bool IsAlive(bool withChildren = true)
		{
			if (!withChildren) return isPlaying;
			foreach (var ps in GetComponentsInChildren<ParticleSystem>()) if (ps.isPlaying) return true;
			return false;
		}
	}
}
