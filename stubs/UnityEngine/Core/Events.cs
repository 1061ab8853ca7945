// Stand-in for the Unity engine: UnityEvent with runtime listeners and the persistent ones the inspector wires (copied by Instantiate).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	[Serializable]
	public class PersistentCall
	{
		public Object target;
		public string methodName;
		public bool hasBoolArgument, boolArgument;
	}

	[Serializable]
	public abstract class UnityEventBase
	{
		[SerializeField] List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
		[NonSerialized] readonly List<Delegate> m_Calls = new List<Delegate>();

		/// <summary>Editor side: wires a method of an Object as the inspector does; Instantiate copies it with its target remapped.</summary>
		protected void AddPersistent(Delegate call)
		{
			m_PersistentCalls.Add(new PersistentCall { target = (Object)call.Target, methodName = call.Method.Name });
		}
		/// <summary>Editor side: wires a method with the bool argument the inspector stores with it (e.g. GameObject.SetActive).</summary>
		public void AddPersistentListener(UnityAction<bool> call, bool argument)
		{
			m_PersistentCalls.Add(new PersistentCall { target = (Object)call.Target, methodName = call.Method.Name, hasBoolArgument = true, boolArgument = argument });
		}
		protected void Add(Delegate call) { m_Calls.Add(call); }
		protected void Remove(Delegate call) { m_Calls.Remove(call); }

		protected void InvokeAll(object[] args)
		{
			foreach (PersistentCall p in m_PersistentCalls.ToArray())
			{
				if (p.target == null) continue;
				// Persistent calls are matched by method name and parameter count alone, so an
				// overload with the wrong parameter types can be picked; Unity's persistent calls
				// also record argument types and a call mode.
				MethodInfo m = Engine.Method(p.target.GetType(), p.methodName);
				int count = m == null ? -1 : m.GetParameters().Length;
				if (p.hasBoolArgument) { if (count == 1) Run(() => m.Invoke(p.target, new object[] { p.boolArgument })); }
				else if (count == args.Length || count == 0) Run(() => m.Invoke(p.target, count == 0 ? null : args));
			}
			foreach (Delegate d in m_Calls.ToArray()) Run(() => d.DynamicInvoke(args));
		}

		static void Run(Action call)
		{
			try { call(); }
			catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { Add(call); }
		public void RemoveListener(UnityAction call) { Remove(call); }
		public void AddPersistentListener(UnityAction call) { AddPersistent(call); }
		public void Invoke() { InvokeAll(new object[0]); }
	}

	[Serializable]
	public abstract class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { Add(call); }
		public void RemoveListener(UnityAction<T0> call) { Remove(call); }
		public void AddPersistentListener(UnityAction<T0> call) { AddPersistent(call); }
		public void Invoke(T0 arg0) { InvokeAll(new object[] { arg0 }); }
	}

	[Serializable]
	public abstract class UnityEvent<T0, T1> : UnityEventBase
	{
		public void AddListener(UnityAction<T0, T1> call) { Add(call); }
		public void RemoveListener(UnityAction<T0, T1> call) { Remove(call); }
		public void AddPersistentListener(UnityAction<T0, T1> call) { AddPersistent(call); }
		public void Invoke(T0 arg0, T1 arg1) { InvokeAll(new object[] { arg0, arg1 }); }
	}
}
