// Stand-in for Unity's Animator: holds parameters and the last state played; animates nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		public int fullPathHash { get; internal set; }
		public float normalizedTime { get; internal set; }
		public bool IsName(string name) => Animator.StringToHash(name) == fullPathHash;
	}

	public class Animator : Behaviour
	{
		[SerializeField] int m_StateHash;
		[NonSerialized] float _stateTime;
		[NonSerialized] Dictionary<int, float> _params = new Dictionary<int, float>();

		// Stable across runs (FNV-1a).
		public static int StringToHash(string name)
		{
			uint h = 2166136261;
			foreach (char c in name) h = (h ^ c) * 16777619;
			return (int)h;
		}

		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) => Play(StringToHash(stateName), layer, normalizedTime);

		/// <summary>
		/// The layer is ignored and the normalized time never moves from what Play set, unlike
		/// Unity, which tracks each layer and advances the time.
		/// </summary>
		public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			m_StateHash = stateNameHash;
			_stateTime = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { fullPathHash = m_StateHash, normalizedTime = _stateTime };

		public void SetTrigger(string name) => SetTrigger(StringToHash(name));
		public void SetTrigger(int id) => _params[id] = 1f;
		public void ResetTrigger(string name) => _params[StringToHash(name)] = 0f;
		public void SetInteger(string name, int value) => _params[StringToHash(name)] = value;
		public int GetInteger(string name) => (int)GetValue(name);
		public bool GetBool(string name) => GetValue(name) != 0f;

		float GetValue(string name) => _params.TryGetValue(StringToHash(name), out float v) ? v : 0f;
	}
}
