// Stand-in for UnityEngine.Hash128: a 128-bit value written as 32 hex digits.
using System;

namespace UnityEngine
{
	public struct Hash128
	{
		ulong m_U0, m_U1;

		public static Hash128 Parse(string hashString)
		{
			string s = hashString.PadRight(32, '0');
			return new Hash128 { m_U0 = Convert.ToUInt64(s.Substring(0, 16), 16), m_U1 = Convert.ToUInt64(s.Substring(16, 16), 16) };
		}

		public override string ToString() { return m_U0.ToString("x16") + m_U1.ToString("x16"); }
	}
}
