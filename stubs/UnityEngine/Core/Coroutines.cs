// Stand-in for the Unity engine: coroutines and what they can wait for, resumed once a frame by the Engine's player loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour m_Owner;
		internal readonly IEnumerator m_Root;
		internal string m_MethodName;
		internal bool m_Done;
		readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		int m_WaitFrame;
		float m_WaitUntil;
		Coroutine m_WaitFor;
		Func<bool> m_Condition;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			m_Owner = owner;
			m_Root = routine;
			m_Stack.Push(routine);
		}

		internal bool Ready
		{
			get
			{
				return Time.frameCount > m_WaitFrame && Time.time >= m_WaitUntil
					&& (m_WaitFor == null || m_WaitFor.m_Done) && (m_Condition == null || m_Condition());
			}
		}

		internal void Step()
		{
			m_WaitFor = null;
			m_Condition = null;
			m_WaitUntil = 0f;
			while (!m_Done)
			{
				IEnumerator top = m_Stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); Stop(); return; }
				if (!more)
				{
					m_Stack.Pop();
					if (m_Stack.Count == 0) Stop();
					continue;
				}
				object y = top.Current;
				m_WaitFrame = Time.frameCount;
				if (y is WaitForSeconds w) { m_WaitUntil = Time.time + w.m_Seconds; return; }
				if (y is Coroutine c) { m_WaitFor = c; return; }
				if (y is IEnumerator nested) { m_Stack.Push(nested); continue; }
				// Any yielded object with a bool isDone property is polled until it turns true;
				// Unity waits this way only on its own async operations and gives other objects a
				// one-frame wait.
				PropertyInfo isDone = y?.GetType().GetProperty("isDone");
				if (isDone != null && isDone.PropertyType == typeof(bool)) { m_Condition = () => (bool)isDone.GetValue(y); }
				return;
			}
		}

		internal void Stop()
		{
			m_Done = true;
			m_Owner.m_Coroutines.Remove(this);
			Engine.s_Coroutines.Remove(this);
		}
	}
}
