// Stand-in for the Unity engine's physics: colliders, rigidbodies and joints hold their values; only trigger enter/exit by bounds overlap is simulated.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

	[Flags]
	public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126 }

	public class Collider : Component
	{
		[SerializeField] bool m_Enabled = true;
		public bool isTrigger;

		public bool enabled
		{
			get { return m_Enabled; }
			set { if (m_Enabled != value) { m_Enabled = value; Engine.RefreshLifecycle(this); } }
		}
		internal override bool IsEnabled() { return m_Enabled; }
		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
		public virtual Bounds bounds { get { return WorldBounds(Vector3.zero, Vector3.one); } }

		protected Bounds WorldBounds(Vector3 center, Vector3 size)
		{
			Bounds b = new Bounds(transform.TransformPoint(center), Vector3.zero);
			for (int i = 0; i < 8; i++)
				b.Encapsulate(transform.TransformPoint(center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1))));
			return b;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;
		public override Bounds bounds { get { return WorldBounds(center, size); } }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;
		public override Bounds bounds { get { return WorldBounds(center, Vector3.one * radius * 2f); } }
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity, centerOfMass;
		public float mass = 1f, drag, angularDrag = 0.05f;
		public bool useGravity = true, isKinematic;
		public RigidbodyConstraints constraints;

		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
		/// <summary>
		/// Velocity changes at once in this stub, while Unity collects the force and applies it in
		/// the next physics step; for Force mode a force of 10 on mass 2 with fixedDeltaTime 0.02
		/// adds 0.1.
		/// </summary>
		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (isKinematic) return;
			switch (mode)
			{
				case ForceMode.Force: velocity += force / mass * Time.fixedDeltaTime; break;
				case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
				case ForceMode.Impulse: velocity += force / mass; break;
				default: velocity += force; break;
			}
		}
		/// <summary>
		/// The position is ignored in this stub, so no torque results; Unity adds torque when the
		/// point is off the centre of mass.
		/// </summary>
		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force) { AddForce(force, mode); }
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
		{
			Vector3 dir = transform.position - explosionPosition;
			float falloff = explosionRadius > 0f ? 1f - Mathf.Clamp01(dir.magnitude / explosionRadius) : 1f;
			// upwardsModifier is added to the push direction here; Unity instead moves the
			// apparent centre of the explosion down by that amount.
			AddForce((dir.normalized + Vector3.up * upwardsModifier).normalized * explosionForce * falloff, mode);
		}
		public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { if (!isKinematic) angularVelocity += mode == ForceMode.Impulse ? torque / mass : torque * Time.fixedDeltaTime / mass; }
		public void MovePosition(Vector3 position) { transform.position = position; }
		public void MoveRotation(Quaternion rot) { transform.rotation = rot; }
		public void Sleep() { velocity = angularVelocity = Vector3.zero; }
	}

	public class Joint : Component
	{
		public Rigidbody connectedBody;
		public float breakForce = float.PositiveInfinity, breakTorque = float.PositiveInfinity;
	}

	public class CharacterJoint : Joint { }

	public struct ContactPoint
	{
		public Vector3 point, normal;
		public Collider thisCollider, otherCollider;
	}

	/// <summary>A collision as the physics engine reports it; built by whoever delivers OnCollisionEnter (in this stand-in, the host or a test).</summary>
	public class Collision
	{
		public Collision(Collider collider, Vector3 relativeVelocity, params ContactPoint[] contacts)
		{
			this.collider = collider;
			this.relativeVelocity = relativeVelocity;
			this.contacts = contacts;
		}
		public Collider collider { get; }
		public Vector3 relativeVelocity { get; }
		public ContactPoint[] contacts { get; }
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
		public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
	}

	public static class Physics
	{
		internal static readonly HashSet<(Collider, Collider)> s_Overlaps = new HashSet<(Collider, Collider)>();
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

		public static Collider[] OverlapSphere(Vector3 position, float radius)
		{
			// Each collider is tested through its axis-aligned bounds, so this can report
			// colliders that Unity's exact shape test would miss.
			return Live().Where(c =>
			{
				Bounds b = c.bounds;
				Vector3 p = new Vector3(Mathf.Clamp(position.x, b.min.x, b.max.x), Mathf.Clamp(position.y, b.min.y, b.max.y), Mathf.Clamp(position.z, b.min.z, b.max.z));
				return (p - position).sqrMagnitude <= radius * radius;
			}).ToArray();
		}

		static List<Collider> Live() { return Engine.s_Live.OfType<Collider>().ToList(); }

		// One physics step: a trigger and another collider whose bounds start or stop overlapping get OnTriggerEnter or OnTriggerExit on both objects' scripts.
		internal static void Step()
		{
			List<Collider> colliders = Live();
			Dictionary<Collider, Bounds> bounds = colliders.ToDictionary(c => c, c => c.bounds);
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			// No Rigidbody is needed for a trigger pair here, and no OnTriggerStay is sent; Unity
			// needs a Rigidbody on one of the two colliders.
			foreach (Collider trigger in colliders.Where(c => c.isTrigger))
				foreach (Collider other in colliders)
				{
					if (other == trigger || other.gameObject == trigger.gameObject || (other.isTrigger && other.GetInstanceID() < trigger.GetInstanceID())) continue;
					if (bounds[trigger].Intersects(bounds[other])) now.Add((trigger, other));
				}
			foreach ((Collider, Collider) pair in now.Where(p => !s_Overlaps.Contains(p)).ToList()) Send("OnTriggerEnter", pair);
			foreach ((Collider, Collider) pair in s_Overlaps.Where(p => !now.Contains(p)).ToList())
				if (pair.Item1 != null && pair.Item2 != null && pair.Item1.m_EnabledCalled && pair.Item2.m_EnabledCalled) Send("OnTriggerExit", pair);
			s_Overlaps.Clear();
			s_Overlaps.UnionWith(now);
		}

		static void Send(string message, (Collider, Collider) pair)
		{
			foreach (MonoBehaviour m in pair.Item1.GetComponents<MonoBehaviour>()) Engine.Call(m, message, pair.Item2);
			foreach (MonoBehaviour m in pair.Item2.GetComponents<MonoBehaviour>()) Engine.Call(m, message, pair.Item1);
		}
	}
}
