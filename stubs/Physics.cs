// Stand-in for the engine (UnityEngine), not the engine itself: plain physics. Bodies are integrated
// each step with gravity, forces, constant forces and spring joints; box and sphere colliders overlap
// as world bounds and send trigger and collision messages. Bodies pass through each other.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public float mass = 1f, drag;
		public bool useGravity = true, isKinematic;
		internal Vector3 force, torque, spin;

		public void AddForce(Vector3 force) { this.force += force; }
		public void AddTorque(Vector3 torque) { this.torque += torque; }

		/// <summary>Pushes away from the explosion, fading to nothing at its radius.</summary>
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
		{
			Vector3 away = transform.position - explosionPosition;
			float falloff = 1f - away.magnitude / explosionRadius;
			if (falloff > 0)
				AddForce((away == Vector3.zero ? Vector3.up : away.normalized) * explosionForce * falloff);
		}

		internal void Integrate(float dt)
		{
			if (!isKinematic)
			{
				velocity += ((useGravity ? Physics.gravity : Vector3.zero) + force / mass) * dt;
				velocity *= Math.Max(0f, 1f - drag * dt);
				spin += torque / mass * dt;
				transform.position += velocity * dt;
				transform.rotation = Quaternion.Euler(spin.x * dt * Mathf.Rad2Deg, spin.y * dt * Mathf.Rad2Deg, spin.z * dt * Mathf.Rad2Deg) * transform.rotation;
			}
			force = torque = Vector3.zero;
		}
	}

	public class ConstantForce : Behaviour
	{
		public Vector3 force;
	}

	/// <summary>Pulls its body toward the connected body, or the world point where it was added, past maxDistance.</summary>
	public class SpringJoint : Component
	{
		public float spring, damper, maxDistance;
		public Rigidbody connectedBody;
		Vector3 anchor;

		internal override void Added() { anchor = transform.position; }

		internal void Pull()
		{
			Rigidbody body = rigidbody;
			Vector3 target = connectedBody != null ? connectedBody.transform.position : anchor;
			Vector3 offset = target - transform.position;
			float stretch = offset.magnitude - maxDistance;
			if (body == null || stretch <= 0) return;
			Vector3 direction = offset.normalized;
			Vector3 relative = body.velocity - (connectedBody != null ? connectedBody.velocity : Vector3.zero);
			Vector3 pull = direction * (spring * stretch - damper * Vector3.Dot(relative, direction));
			body.AddForce(pull);
			if (connectedBody != null) connectedBody.AddForce(-pull);
		}
	}

	public abstract class Collider : Component
	{
		public bool isTrigger;
		public abstract Bounds bounds { get; }

		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
					if (t.rigidbody != null) return t.rigidbody;
				return null;
			}
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
		public override Bounds bounds
		{
			get
			{
				Vector3 s = Vector3.Scale(size, transform.lossyScale);
				return new Bounds(transform.position, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
			}
		}
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
		public override Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
				return new Bounds(transform.position, Vector3.one * 2f * r);
			}
		}
	}

	public class Collision
	{
		public Collider collider;
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
	}

	public struct RaycastHit
	{
		public Collider collider;
		public float distance;
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

		internal static void Step()
		{
			foreach (ConstantForce constant in Host.All<ConstantForce>())
				if (constant.enabled && constant.rigidbody != null)
					constant.rigidbody.AddForce(constant.force);
			foreach (SpringJoint joint in Host.All<SpringJoint>())
				joint.Pull();
			foreach (Rigidbody body in Host.All<Rigidbody>())
				body.Integrate(Time.deltaTime);

			List<Collider> colliders = Host.All<Collider>();
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider a = colliders[i], b = colliders[j];
					Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
					if ((ra != null || rb != null) && ra != rb && a.bounds.Intersects(b.bounds))
						now.Add((a, b));
				}
			foreach ((Collider a, Collider b) in now)
				Contact(a, b, contacts.Contains((a, b)) ? "Stay" : "Enter");
			foreach ((Collider a, Collider b) in contacts)
				if (!now.Contains((a, b)) && a != null && b != null)
					Contact(a, b, "Exit");
			contacts = now;
		}

		static void Contact(Collider a, Collider b, string phase)
		{
			if (a.isTrigger || b.isTrigger)
			{
				Host.SendAll(a.gameObject, "OnTrigger" + phase, b);
				Host.SendAll(b.gameObject, "OnTrigger" + phase, a);
			}
			else if (phase != "Stay")
			{
				// OnCollisionStay is never sent here, unlike Unity, which sends it every physics
				// step while two colliders touch.
				Host.SendAll(a.gameObject, "OnCollision" + phase, new Collision { collider = b });
				Host.SendAll(b.gameObject, "OnCollision" + phase, new Collision { collider = a });
			}
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius)
		{
			// Each collider is tested by its axis-aligned bounds, so a sphere collider counts as
			// its enclosing box. Unity tests the collider's real shape.
			return Host.All<Collider>().FindAll(c =>
			{
				Bounds b = c.bounds;
				return Vector3.Distance(Vector3.Max(b.min, Vector3.Min(b.max, position)), position) <= radius;
			}).ToArray();
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			hitInfo = new RaycastHit { distance = float.MaxValue };
			foreach (Collider c in Host.All<Collider>())
			{
				Bounds b = c.bounds;
				// A ray that starts inside a collider's bounds hits it at distance 0 here. In
				// Unity, Physics.Raycast does not report colliders that contain the ray's origin.
				float near = 0f, far = float.MaxValue;
				for (int axis = 0; axis < 3 && near <= far; axis++)
				{
					float o = axis == 0 ? ray.origin.x : axis == 1 ? ray.origin.y : ray.origin.z;
					float d = axis == 0 ? ray.direction.x : axis == 1 ? ray.direction.y : ray.direction.z;
					float lo = axis == 0 ? b.min.x : axis == 1 ? b.min.y : b.min.z;
					float hi = axis == 0 ? b.max.x : axis == 1 ? b.max.y : b.max.z;
					if (Math.Abs(d) < 1e-8f)
					{
						if (o < lo || o > hi) near = float.MaxValue;
						continue;
					}
					float t1 = (lo - o) / d, t2 = (hi - o) / d;
					near = Math.Max(near, Math.Min(t1, t2));
					far = Math.Min(far, Math.Max(t1, t2));
				}
				if (near <= far && near < hitInfo.distance)
					hitInfo = new RaycastHit { collider = c, distance = near };
			}
			return hitInfo.collider != null;
		}
	}
}
