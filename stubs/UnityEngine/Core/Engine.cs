// Stand-in for the Unity engine: the scene, the lifecycle calls, cloning, destruction and the player loop that a host drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public static class Engine
	{
		internal static bool s_CreatingAssets;
		internal static readonly List<GameObject> s_Roots = new List<GameObject>();
		internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		internal static readonly List<Component> s_Live = new List<Component>();
		static readonly List<Component> s_PendingStart = new List<Component>();
		static readonly List<KeyValuePair<Object, float>> s_PendingDestroy = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();
		static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();
		static float s_FixedAccumulator;

		/// <summary>Length of one frame of game time, in seconds.</summary>
		public static float frameTime = 1f / 30f;
		public static bool quitRequested { get; internal set; }

		/// <summary>Creates a prefab asset: not in the scene, runs no lifecycle, unseen by Find. Children parented under it become part of it.</summary>
		public static GameObject Prefab(string name, Transform parent = null)
		{
			s_CreatingAssets = true;
			try
			{
				GameObject g = new GameObject(name);
				if (parent != null) g.transform.SetParent(parent, false);
				return g;
			}
			finally { s_CreatingAssets = false; }
		}

		/// <summary>Destroys the whole scene, the newest objects first, and resets time, input and the PlayerPrefs cache.</summary>
		public static void Reset()
		{
			foreach (GameObject g in Enumerable.Reverse(s_Roots.ToList())) DestroyNow(g);
			s_Roots.Clear(); s_Coroutines.Clear(); s_Live.Clear(); s_PendingStart.Clear(); s_PendingDestroy.Clear();
			Physics.s_Overlaps.Clear();
			s_FixedAccumulator = 0f;
			Time.Reset();
			Input.Reset();
			PlayerPrefs.s_Loaded = null;
			quitRequested = false;
		}

		/// <summary>Runs one frame: Start, FixedUpdate and triggers on the physics steps, Update, coroutines, LateUpdate, then deferred destruction.</summary>
		public static void Frame()
		{
			Time.BeginFrame(frameTime);
			Input.BeginFrame();
			RunStarts();
			s_FixedAccumulator += Time.deltaTime;
			// This stub runs every whole fixed step that the accumulated time holds, with no cap,
			// while Unity limits the fixed steps of a long frame through Time.maximumDeltaTime.
			while (s_FixedAccumulator >= Time.fixedDeltaTime)
			{
				s_FixedAccumulator -= Time.fixedDeltaTime;
				Time.s_InFixedStep = true;
				foreach (Component c in s_Live.ToList()) if (c.m_EnabledCalled && c.m_Started) Call(c, "FixedUpdate");
				Time.s_InFixedStep = false;
				Physics.Step();
			}
			foreach (Component c in s_Live.ToList()) if (c.m_EnabledCalled && c.m_Started) Call(c, "Update");
			foreach (Coroutine co in s_Coroutines.ToList()) if (!co.m_Done && co.Ready) co.Step();
			foreach (Component c in s_Live.ToList()) if (c.m_EnabledCalled && c.m_Started) Call(c, "LateUpdate");
			foreach (KeyValuePair<Object, float> d in s_PendingDestroy.Where(d => d.Value <= Time.time).ToList())
			{
				s_PendingDestroy.Remove(d);
				DestroyNow(d.Key);
			}
		}

		/// <summary>Runs frames until the given seconds of game time have passed, or the game asked to quit.</summary>
		public static void Run(float seconds)
		{
			float end = Time.time + seconds - frameTime * 0.5f;
			while (Time.time < end && !quitRequested) Frame();
		}

		/// <summary>Ends the game as the engine does on quit: OnApplicationQuit, then the whole scene goes away, the newest objects first.</summary>
		public static void Shutdown()
		{
			foreach (Component c in s_Live.ToList()) Call(c, "OnApplicationQuit");
			foreach (GameObject g in Enumerable.Reverse(s_Roots.ToList())) DestroyNow(g);
			PlayerPrefs.Save();
		}

		static void RunStarts()
		{
			while (s_PendingStart.Count > 0)
			{
				Component c = s_PendingStart[0];
				s_PendingStart.RemoveAt(0);
				if (c.m_Started || !c.m_EnabledCalled) continue;
				c.m_Started = true;
				Call(c, "Start");
			}
		}

		internal static IEnumerable<GameObject> SceneObjects() { return s_Roots.ToList().SelectMany(r => r.Hierarchy(true)); }

		internal static IEnumerable<Object> FindAll(Type type)
		{
			IEnumerable<GameObject> active = SceneObjects().Where(g => g.activeInHierarchy);
			if (type == typeof(GameObject)) return active;
			return active.SelectMany(g => g.m_Components).Where(c => !c.m_Destroyed && type.IsInstanceOfType(c));
		}

		internal static MethodInfo Method(Type type, string name)
		{
			if (s_Methods.TryGetValue((type, name), out MethodInfo m)) return m;
			for (Type t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
			return s_Methods[(type, name)] = m;
		}

		/// <summary>Calls a message method by name, as the engine does: private ones and those of base classes too; exceptions are logged.</summary>
		internal static object Call(Object target, string name, object arg = null)
		{
			MethodInfo m = Method(target.GetType(), name);
			if (m == null) return null;
			try { return m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg }); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
		}

		internal static void RefreshLifecycle(GameObject go)
		{
			foreach (GameObject g in go.Hierarchy(true).ToList())
				foreach (Component c in g.m_Components.ToList()) RefreshLifecycle(c);
		}

		internal static void RefreshLifecycle(Component c)
		{
			bool active = !c.m_Destroyed && c.m_GameObject.inScene && c.m_GameObject.activeInHierarchy;
			if (active && !c.m_Awoken)
			{
				c.m_Awoken = true;
				Call(c, "Awake");
				active = !c.m_Destroyed && c.m_GameObject.inScene && c.m_GameObject.activeInHierarchy;
			}
			bool enabled = active && c.IsEnabled();
			if (enabled && !c.m_EnabledCalled)
			{
				c.m_EnabledCalled = true;
				s_Live.Add(c);
				if (!c.m_Started) s_PendingStart.Add(c);
				Call(c, "OnEnable");
			}
			else if (!enabled && c.m_EnabledCalled)
			{
				c.m_EnabledCalled = false;
				s_Live.Remove(c);
				Call(c, "OnDisable");
			}
			if (!active && c is MonoBehaviour mb) mb.StopAllCoroutines();
		}

		internal static void ScheduleDestroy(Object obj, float delay) { s_PendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + delay)); }

		internal static void DestroyNow(Object obj)
		{
			if (obj.m_Destroyed) return;
			if (obj is GameObject go)
			{
				List<GameObject> all = go.Hierarchy(true).ToList();
				foreach (Component c in all.SelectMany(g => g.m_Components).ToList()) Disable(c);
				foreach (Component c in all.SelectMany(g => g.m_Components).ToList()) Finish(c);
				foreach (GameObject g in all) g.m_Destroyed = true;
				if (go.transform.m_Parent != null) go.transform.m_Parent.m_Children.Remove(go.transform);
				s_Roots.Remove(go);
			}
			else if (obj is Transform) Debug.LogError("Destroying the transform component is not permitted.");
			else if (obj is Component c)
			{
				Disable(c);
				Finish(c);
				c.m_GameObject.m_Components.Remove(c);
			}
			else obj.m_Destroyed = true;
		}

		static void Disable(Component c)
		{
			if (c.m_EnabledCalled)
			{
				c.m_EnabledCalled = false;
				s_Live.Remove(c);
				Call(c, "OnDisable");
			}
			if (c is MonoBehaviour mb) mb.StopAllCoroutines();
		}

		static void Finish(Component c)
		{
			if (c.m_Destroyed) return;
			if (c.m_Awoken) Call(c, "OnDestroy");
			c.m_Destroyed = true;
		}

		internal static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			if (!(original is GameObject) && !(original is Component))
			{
				Object copy = (Object)Fresh(original.GetType());
				map[original] = copy;
				CopyFields(original, copy, map, 0);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			GameObject source = original is Component oc ? oc.gameObject : (GameObject)original;
			bool creatingAssets = s_CreatingAssets;
			s_CreatingAssets = true;
			GameObject clone;
			try { clone = CloneTree(source, map); }
			finally { s_CreatingAssets = creatingAssets; }
			foreach (KeyValuePair<Object, Object> pair in map.ToList())
				if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map, 0);
			clone.name = source.name + "(Clone)";
			bool asset = creatingAssets || (parent != null && !parent.gameObject.inScene);
			foreach (GameObject g in clone.Hierarchy(true)) g.m_Asset = asset;
			Transform t = clone.transform;
			if (parent != null) { t.m_Parent = parent; parent.m_Children.Add(t); }
			else if (!asset) s_Roots.Add(clone);
			if (position.HasValue) { t.position = position.Value; t.rotation = rotation.Value; }
			else if (parent != null && worldSpace) { t.position = source.transform.position; t.rotation = source.transform.rotation; }
			if (clone.inScene) RefreshLifecycle(clone);
			return map[original];
		}

		static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
		{
			GameObject g = new GameObject(source.name) { layer = source.layer, tag = source.tag };
			g.m_ActiveSelf = source.m_ActiveSelf;
			map[source] = g;
			map[source.transform] = g.transform;
			g.transform.localPosition = source.transform.localPosition;
			g.transform.localRotation = source.transform.localRotation;
			g.transform.localScale = source.transform.localScale;
			foreach (Component c in source.m_Components)
			{
				if (c is Transform || c.m_Destroyed) continue;
				Component copy = (Component)Fresh(c.GetType());
				g.Attach(copy);
				map[c] = copy;
			}
			foreach (Transform child in source.transform.m_Children)
			{
				GameObject gc = CloneTree(child.gameObject, map);
				gc.transform.m_Parent = g.transform;
				g.transform.m_Children.Add(gc.transform);
			}
			return g;
		}

		static object Fresh(Type t)
		{
			try { return Activator.CreateInstance(t, true); }
			catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
		}

		static FieldInfo[] SerializedFields(Type type)
		{
			if (s_Fields.TryGetValue(type, out FieldInfo[] fields)) return fields;
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && Serializable(f.FieldType))
						list.Add(f);
			return s_Fields[type] = list.ToArray();
		}

		static bool Serializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			// Element types are checked recursively, so a list of lists or an array of lists
			// counts as serializable here, unlike Unity, which does not serialize nested
			// containers.
			if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract) return false;
			if (t.Namespace != null && t.Namespace.StartsWith("System")) return false;
			return t.IsSerializable || (t.IsValueType && t.Namespace == "UnityEngine");
		}

		static void CopyFields(object source, object target, Dictionary<Object, Object> map, int depth)
		{
			foreach (FieldInfo f in SerializedFields(source.GetType()))
				f.SetValue(target, CopyValue(f.GetValue(source), map, depth) ?? Empty(f.FieldType, depth));
		}

		// Serialized data never holds null for a string, an array, a list or a serializable class.
		static object Empty(Type t, int depth)
		{
			if (t == typeof(string)) return "";
			if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
			if (typeof(Object).IsAssignableFrom(t) || depth > 10) return null;
			object empty = Fresh(t);
			if (!(empty is IList)) CopyFields(empty, empty, new Dictionary<Object, Object>(), depth + 1);
			return empty;
		}

		static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
		{
			if (value == null) return null;
			if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
			Type t = value.GetType();
			if (t.IsPrimitive || t.IsEnum || value is string || depth > 10) return value;
			if (value is Array a)
			{
				Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
				return copy;
			}
			if (value is IList list)
			{
				IList copy = (IList)Activator.CreateInstance(t);
				foreach (object item in list) copy.Add(CopyValue(item, map, depth + 1));
				return copy;
			}
			if (t.IsValueType && t.Namespace == "UnityEngine") return value;
			object result = Fresh(t);
			CopyFields(value, result, map, depth + 1);
			return result;
		}
	}
}
