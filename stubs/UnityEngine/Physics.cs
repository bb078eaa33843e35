// Plain stand-in for the Unity engine (not the engine): Physics on colliders' world boxes, Collider, BoxCollider, Rigidbody, ForceMode.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode
	{
		VelocityChange
	}

	// A collider counts while enabled and on an active object.
	public abstract class Collider : Behaviour
	{
		// The world axis-aligned box.
		public abstract Bounds bounds { get; }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		// The world box around the 8 corners put through the transform.
		public override Bounds bounds
		{
			get
			{
				Vector3 h = size * 0.5f;
				Bounds b = new Bounds(transform.TransformPoint(center - h), Vector3.zero);
				for (int i = 1; i < 8; i++)
				{
					Vector3 corner = new Vector3((i & 1) != 0 ? h.x : -h.x, (i & 2) != 0 ? h.y : -h.y, (i & 4) != 0 ? h.z : -h.z);
					b.Encapsulate(transform.TransformPoint(center + corner));
				}
				return b;
			}
		}
	}

	// Unit mass and inertia: a force is an acceleration, a torque an angular acceleration (radians).
	public class Rigidbody : Component
	{
		public Vector3 velocity = Vector3.zero;
		public Vector3 angularVelocity = Vector3.zero;
		public float drag = 0;
		public bool freezeRotation = false;

		Vector3 force = Vector3.zero;
		Vector3 velocityChange = Vector3.zero;
		Vector3 torque = Vector3.zero;

		public void AddForce(Vector3 f)
		{
			force += f;
		}

		// The force is in the body's own axes; ForceMode here has only VelocityChange.
		public void AddRelativeForce(Vector3 f, ForceMode mode)
		{
			velocityChange += transform.TransformDirection(f);
		}

		public void AddTorque(Vector3 t)
		{
			torque += t;
		}

		// One fixed step: forces into velocity, drag, velocity into the transform; forces cleared.
		internal void Step(float dt)
		{
			velocity += force * dt + velocityChange;
			velocity *= Math.Max(0f, 1f - drag * dt);
			if (!freezeRotation)
				angularVelocity += torque * dt;
			force = velocityChange = torque = Vector3.zero;
			transform.position += velocity * dt;
			if (!freezeRotation && angularVelocity.sqrMagnitude > 0)
			{
				Vector3 axis = angularVelocity.normalized;
				float degrees = angularVelocity.magnitude * dt * Mathf.Rad2Deg;
				transform.rotation = Quaternion.AxisAngle(axis.x, axis.y, axis.z, degrees) * transform.rotation;
			}
		}
	}

	public class Physics
	{
		// Pairs of colliders whose boxes overlapped in the last step, by their instance ids.
		static Dictionary<long, Collider[]> contacts = new Dictionary<long, Collider[]>();

		internal static void Reset()
		{
			contacts.Clear();
		}

		// Enabled colliders on active live objects.
		static List<Collider> Colliders()
		{
			List<Collider> list = new List<Collider>();
			foreach (Collider c in Object.FindObjectsOfType(typeof(Collider)))
				if (c.enabled)
					list.Add(c);
			return list;
		}

		static bool InMask(Collider c, int layerMask)
		{
			return (layerMask & (1 << c.gameObject.layer)) != 0;
		}

		// The nearest collider box the ray enters within distance; boxes holding the origin are not hit.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			bool found = false;
			foreach (Collider c in Colliders())
			{
				if (!InMask(c, layerMask))
					continue;
				Bounds b = c.bounds;
				float d;
				if (b.Contains(ray.origin) || !b.IntersectRay(ray, out d) || d > distance)
					continue;
				if (!found || d < hitInfo.distance)
				{
					found = true;
					hitInfo.distance = d;
					hitInfo.hitPoint = ray.origin + ray.direction * d;
					hitInfo.hitCollider = c;
				}
			}
			return found;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
		{
			return Raycast(new Ray(origin, direction), out hitInfo, distance, layerMask);
		}

		// Colliders whose box comes within radius of the position.
		public static Collider[] OverlapSphere(Vector3 position, float radius)
		{
			List<Collider> found = new List<Collider>();
			foreach (Collider c in Colliders())
				if (c.bounds.SqrDistance(position) <= radius * radius)
					found.Add(c);
			return found.ToArray();
		}

		// One fixed step: moves the rigidbodies, then sends the contact messages of overlapping boxes
		// (colliders on different objects): OnTriggerEnter(other) and OnCollisionEnter when they
		// start, OnCollisionStay while they go on, OnTriggerExit(other) when they end.
		internal static void Step(float dt)
		{
			foreach (Rigidbody r in Object.FindObjectsOfType(typeof(Rigidbody)))
				r.Step(dt);

			List<Collider> all = Colliders();
			Bounds[] boxes = new Bounds[all.Count];
			for (int i = 0; i < all.Count; i++)
				boxes[i] = all[i].bounds;
			Dictionary<long, Collider[]> now = new Dictionary<long, Collider[]>();
			for (int i = 0; i < all.Count; i++)
			{
				for (int j = i + 1; j < all.Count; j++)
				{
					if (all[i].gameObject == all[j].gameObject || !boxes[i].Intersects(boxes[j]))
						continue;
					Collider a = all[i], b = all[j];
					if (a.GetInstanceID() > b.GetInstanceID())
					{
						a = all[j];
						b = all[i];
					}
					now[((long)a.GetInstanceID() << 32) | (uint)b.GetInstanceID()] = new Collider[] { a, b };
				}
			}

			Dictionary<long, Collider[]> before = contacts;
			contacts = now;
			foreach (KeyValuePair<long, Collider[]> p in now)
			{
				Collider a = p.Value[0], b = p.Value[1];
				if (before.ContainsKey(p.Key))
				{
					Send(a, "OnCollisionStay", null);
					Send(b, "OnCollisionStay", null);
				}
				else
				{
					Send(a, "OnTriggerEnter", b);
					Send(b, "OnTriggerEnter", a);
					Send(a, "OnCollisionEnter", null);
					Send(b, "OnCollisionEnter", null);
				}
			}
			foreach (KeyValuePair<long, Collider[]> p in before)
			{
				if (now.ContainsKey(p.Key))
					continue;
				// A destroyed collider just drops its contacts.
				Collider a = p.Value[0], b = p.Value[1];
				if (!a || !b)
					continue;
				Send(a, "OnTriggerExit", b);
				Send(b, "OnTriggerExit", a);
			}
		}

		static void Send(Collider to, string message, Collider other)
		{
			if (to)
				to.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
		}
	}
}
