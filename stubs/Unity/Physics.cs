// Stand-in for the Unity engine's physics: axis-aligned box colliders, rays, trigger enter, and
// rigid bodies that fall, land, turn and come to rest.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

	public struct RaycastHit
	{
		public Collider collider;
		public float distance;
		public Vector3 point;
	}

	public class Collider : Component
	{
		public bool isTrigger;
		public bool enabled = true;

		internal Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
					if (t.gameObject.rigidbody != null) return t.gameObject.rigidbody;
				return null;
			}
		}

		internal virtual void Bounds(out Vector3 min, out Vector3 max) { min = max = transform.position; }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		/// <summary>An axis-aligned box; a negative size counts as positive.</summary>
		internal override void Bounds(out Vector3 min, out Vector3 max)
		{
			Vector3 c = transform.TransformPoint(center);
			Vector3 s = Vector3.Scale(transform.lossyScale, size);
			Vector3 e = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)) / 2;
			min = c - e;
			max = c + e;
		}
	}

	public class Rigidbody : Component
	{
		public float mass = 1;
		public Vector3 velocity, angularVelocity;
		public bool useGravity = true, isKinematic;
		internal Vector3 pendingVelocity, pendingAngular;

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			pendingVelocity += Change(force, mode);
		}

		public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
		{
			// Torque is divided by mass here, as a force is. Unity instead applies torque through
			// the body's inertia tensor, so spin rates here differ from the engine's.
			pendingAngular += Change(torque, mode);
		}

		Vector3 Change(Vector3 v, ForceMode mode)
		{
			switch (mode)
			{
				case ForceMode.Force: return v / mass * Engine.fixedDeltaTime;
				case ForceMode.Acceleration: return v * Engine.fixedDeltaTime;
				case ForceMode.Impulse: return v / mass;
				default: return v;
			}
		}
	}

	public static class Physics
	{
		const float MAX_ANGULAR_VELOCITY = 7;
		/// <summary>
		/// Gravity is fixed and private here, whereas Unity exposes Physics.gravity as a settable
		/// property.
		/// </summary>
		static readonly Vector3 gravity = new Vector3(0, -9.81f, 0);
		static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		static List<Collider> Active()
		{
			return Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Collider>()).Where(c => c.enabled).ToList();
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, float distance)
		{
			RaycastHit hit;
			return Raycast(origin, direction, out hit, distance);
		}

		/// <summary>
		/// The nearest non-trigger collider along the ray within the distance (a hit at exactly that
		/// distance counts); colliders that hold the origin are passed over.
		/// </summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance = float.PositiveInfinity)
		{
			hit = new RaycastHit();
			Vector3 d = direction.normalized;
			float best = distance + 1e-4f;
			// Trigger colliders are always skipped here; by default Unity's raycast hits triggers
			// too, unless queriesHitTriggers is off or the query says otherwise.
			foreach (Collider c in Active().Where(c => !c.isTrigger))
			{
				Vector3 min, max;
				c.Bounds(out min, out max);
				if (Inside(origin, min, max)) continue;
				float near = 0, far = float.PositiveInfinity;
				if (Slab(origin.x, d.x, min.x, max.x, ref near, ref far) && Slab(origin.y, d.y, min.y, max.y, ref near, ref far)
					&& Slab(origin.z, d.z, min.z, max.z, ref near, ref far) && near <= best)
				{
					best = near;
					hit = new RaycastHit { collider = c, distance = near, point = origin + d * near };
				}
			}
			return hit.collider != null;
		}

		static bool Inside(Vector3 p, Vector3 min, Vector3 max)
		{
			return p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y && p.z >= min.z && p.z <= max.z;
		}

		static bool Slab(float o, float d, float min, float max, ref float near, ref float far)
		{
			if (Math.Abs(d) < 1e-8f) return o >= min && o <= max;
			float t1 = (min - o) / d, t2 = (max - o) / d;
			near = Math.Max(near, Math.Min(t1, t2));
			far = Math.Min(far, Math.Max(t1, t2));
			return near <= far;
		}

		static bool Overlap(Collider a, Collider b)
		{
			Vector3 amin, amax, bmin, bmax;
			a.Bounds(out amin, out amax);
			b.Bounds(out bmin, out bmax);
			return amin.x <= bmax.x && amax.x >= bmin.x && amin.y <= bmax.y && amax.y >= bmin.y && amin.z <= bmax.z && amax.z >= bmin.z;
		}

		internal static void Forget(GameObject o)
		{
			touching.RemoveWhere(p => p.Item1.gameObject == o || p.Item2.gameObject == o);
		}

		/// <summary>One fixed step: bodies move, land on what is below them, then triggers that start to overlap are told.</summary>
		internal static void Step(float dt)
		{
			List<Collider> colliders = Active();
			List<Collider> statics = colliders.Where(c => !c.isTrigger && c.attachedRigidbody == null).ToList();
			foreach (Rigidbody body in Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Rigidbody>()).ToList())
				Move(body, dt, statics);

			for (int i = 0; i < colliders.Count; i++)
			{
				Collider a = colliders[i];
				Rigidbody body = a.attachedRigidbody;
				if (body == null) continue;
				for (int j = 0; j < colliders.Count; j++)
				{
					Collider b = colliders[j];
					Rigidbody other = b.attachedRigidbody;
					if (other == body || (other != null && j < i) || (!a.isTrigger && !b.isTrigger)) continue;
					if (!Overlap(a, b))
						touching.Remove((a, b));
					else if (touching.Add((a, b)))
					{
						// Only the enter message is sent; this stub raises no OnTriggerStay or
						// OnTriggerExit, which Unity also sends.
						Engine.Send(a.gameObject, "OnTriggerEnter", b);
						if (b.gameObject.activeInHierarchy)
							Engine.Send(b.gameObject, "OnTriggerEnter", a);
					}
				}
			}
		}

		static void Move(Rigidbody body, float dt, List<Collider> statics)
		{
			Vector3 dv = body.pendingVelocity, dw = body.pendingAngular;
			body.pendingVelocity = body.pendingAngular = Vector3.zero;
			if (body.isKinematic) return;

			Transform t = body.transform;
			body.velocity += dv + (body.useGravity ? gravity * dt : Vector3.zero);
			body.angularVelocity += dw;
			if (body.angularVelocity.magnitude > MAX_ANGULAR_VELOCITY)
				body.angularVelocity = body.angularVelocity.normalized * MAX_ANGULAR_VELOCITY;

			List<Collider> own = body.GetComponents<Collider>().Where(c => !c.isTrigger && c.enabled).ToList();
			float oldBottom = own.Select(c => { Vector3 min, max; c.Bounds(out min, out max); return min.y; }).DefaultIfEmpty(0).Min();
			t.position += body.velocity * dt;
			if (body.angularVelocity.sqrMagnitude > 0)
				t.rotation = Quaternion.AngleAxis(body.angularVelocity.magnitude * dt * 57.29578f, body.angularVelocity) * t.rotation;

			bool grounded = false;
			foreach (Collider c in own)
				foreach (Collider s in statics)
				{
					Vector3 min, max, smin, smax;
					c.Bounds(out min, out max);
					s.Bounds(out smin, out smax);
					// The only contact resolved here is landing on a static collider from above;
					// Unity resolves every collision, while bodies here pass through walls and
					// through each other.
					if (body.velocity.y <= 0 && oldBottom >= smax.y - 0.05f && Overlap(c, s))
					{
						t.position += new Vector3(0, smax.y - min.y, 0);
						body.velocity = new Vector3(body.velocity.x, 0, body.velocity.z);
						grounded = true;
					}
				}

			if (grounded)
			{
				// Friction: sliding and turning die away, and a body that stops turning lies on a face.
				body.velocity = new Vector3(body.velocity.x * 0.8f, 0, body.velocity.z * 0.8f);
				body.angularVelocity *= 0.8f;
				if (body.angularVelocity.magnitude < 0.3f)
				{
					body.angularVelocity = Vector3.zero;
					LieOnFace(t);
				}
			}
		}

		static void LieOnFace(Transform t)
		{
			Vector3 axis = new[] { t.up, t.right, t.forward }.OrderByDescending(a => Math.Abs(a.y)).First();
			Vector3 target = axis.y > 0 ? Vector3.up : -Vector3.up;
			float dot = Mathf.Clamp(Vector3.Dot(axis, target), -1, 1);
			Vector3 turn = Vector3.Cross(axis, target);
			if (dot < 0.99999f && turn.sqrMagnitude > 1e-12f)
				t.rotation = Quaternion.AngleAxis((float)Math.Acos(dot) * 57.29578f, turn) * t.rotation;
		}
	}
}
