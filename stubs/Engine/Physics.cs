// Stands in for the engine's physics: Rigidbody, box colliders, raycasts, overlap messages and a plain step.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public bool useGravity = true;
		public bool isKinematic;
		public float mass = 1f;
		public float drag;

		public Vector3 position { get { return transform.position; } set { transform.position = value; } }

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			// Velocity changes at once, scaled by Time.deltaTime, and a kinematic body is changed
			// too. Unity gathers Force and Acceleration for the next physics step, scales them by
			// the fixed time step, and leaves a kinematic body unmoved by forces.
			switch (mode)
			{
				case ForceMode.Force: velocity += force / mass * Time.deltaTime; break;
				case ForceMode.Acceleration: velocity += force * Time.deltaTime; break;
				case ForceMode.Impulse: velocity += force / mass; break;
				case ForceMode.VelocityChange: velocity += force; break;
			}
		}

		// The force also turns the body about its position (unit inertia per mass).
		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
		{
			Vector3 v = velocity;
			AddForce(force, mode);
			Vector3 dv = velocity - v;
			angularVelocity += Vector3.Cross(position - this.position, dv);
		}

		internal void Step(float dt)
		{
			if (useGravity)
				velocity += Physics.gravity * dt;
			velocity *= Mathf.Clamp01(1f - drag * dt);
			transform.position += velocity * dt;
			float angle = angularVelocity.magnitude * dt * Mathf.Rad2Deg;
			if (angle > 0f)
				transform.rotation = Quaternion.AngleAxis(angle, angularVelocity) * transform.rotation;
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
					if (t.GetComponent<Rigidbody>() != null) return t.GetComponent<Rigidbody>();
				return null;
			}
		}

		// Axis-aligned box: the renderer's bounds, else a unit box scaled by the transform.
		public virtual Bounds bounds
		{
			get
			{
				Renderer r = GetComponent<Renderer>();
				if (r != null)
					return r.bounds;
				return Physics.BoxBounds(transform, Vector3.zero, Vector3.one);
			}
		}

		// Hits only from outside the box, as a ray starting inside finds no surface.
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			hitInfo = new RaycastHit();
			Bounds b = bounds;
			float d;
			if (b.Contains(ray.origin) || !b.IntersectRay(ray, out d) || d > distance)
				return false;
			Vector3 p = ray.GetPoint(d);
			Vector3 lo = b.min - p, hi = b.max - p;
			float[] gaps = { -lo.x, hi.x, -lo.y, hi.y, -lo.z, hi.z };
			int face = 0;
			for (int i = 1; i < 6; i++)
				if (Mathf.Abs(gaps[i]) < Mathf.Abs(gaps[face])) face = i;
			Vector3 n = Vector3.zero;
			float s = face % 2 == 0 ? -1f : 1f;
			if (face < 2) n.x = s; else if (face < 4) n.y = s; else n.z = s;
			hitInfo.point = p;
			hitInfo.normal = n;
			hitInfo.distance = d;
			hitInfo.collider = this;
			return true;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		public override Bounds bounds { get { return Physics.BoxBounds(transform, center, size); } }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;

		public override Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
				// This returns the cube around the sphere, and raycasts and overlap tests use only
				// that box. A ray through a corner of the cube therefore hits here, where Unity's
				// sphere would be missed.
				return new Bounds(transform.TransformPoint(center), Vector3.one * (2f * r));
			}
		}
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public Vector3 normal;
		public float distance;
		public Collider collider;

		public Transform transform { get { return collider != null ? collider.transform : null; } }
		public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
	}

	public struct ContactPoint
	{
		public Vector3 point;
		public Vector3 normal;
		public Collider thisCollider;
		public Collider otherCollider;
	}

	public class Collision
	{
		public Collider collider;
		public Vector3 relativeVelocity;
		public Vector3 impactForceSum;
		public ContactPoint[] contacts;

		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
		public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

		static HashSet<(Collider, Collider)> s_Touching = new HashSet<(Collider, Collider)>();

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = new RaycastHit();
			bool found = false;
			foreach (Collider c in ActiveColliders())
			{
				RaycastHit h;
				if ((layerMask & (1 << c.gameObject.layer)) != 0 && c.Raycast(ray, out h, distance) && (!found || h.distance < hitInfo.distance))
				{
					hitInfo = h;
					found = true;
				}
			}
			return found;
		}

		// One physics frame: moves the bodies, then sends the enter/exit messages of overlapping colliders.
		public static void Simulate(float dt)
		{
			foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>())
				if (!body.isKinematic && body.gameObject.activeInHierarchy)
					body.Step(dt);

			List<Collider> colliders = ActiveColliders();
			var now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider a = colliders[i], b = colliders[j];
					Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
					if ((ra == null && rb == null) || ra == rb || !a.bounds.Intersects(b.bounds))
						continue;
					var pair = (a, b);
					now.Add(pair);
					if (s_Touching.Contains(pair))
						continue;
					if (a.isTrigger || b.isTrigger)
					{
						a.gameObject.SendMessage("OnTriggerEnter", b, SendMessageOptions.DontRequireReceiver);
						b.gameObject.SendMessage("OnTriggerEnter", a, SendMessageOptions.DontRequireReceiver);
					}
					else
					{
						Bounce(ra, rb, (b.bounds.center - a.bounds.center).normalized);
						a.gameObject.SendMessage("OnCollisionEnter", MakeCollision(a, b), SendMessageOptions.DontRequireReceiver);
						b.gameObject.SendMessage("OnCollisionEnter", MakeCollision(b, a), SendMessageOptions.DontRequireReceiver);
					}
				}
			// Exit messages go only to trigger pairs, and no Stay message is ever sent. Scripts
			// therefore get no OnCollisionExit, OnCollisionStay or OnTriggerStay, as they would in
			// Unity.
			foreach (var (a, b) in s_Touching)
				if (!now.Contains((a, b)) && a != null && b != null && (a.isTrigger || b.isTrigger))
				{
					a.gameObject.SendMessage("OnTriggerExit", b, SendMessageOptions.DontRequireReceiver);
					b.gameObject.SendMessage("OnTriggerExit", a, SendMessageOptions.DontRequireReceiver);
				}
			s_Touching = now;
		}

		// Two free bodies that meet trade their speed along the line between them, as an elastic hit does.
		static void Bounce(Rigidbody ra, Rigidbody rb, Vector3 n)
		{
			if (ra == null || rb == null || ra.isKinematic || rb.isKinematic) return;
			float va = Vector3.Dot(ra.velocity, n), vb = Vector3.Dot(rb.velocity, n), m = ra.mass + rb.mass;
			if (va <= vb) return;
			ra.velocity += n * ((va * (ra.mass - rb.mass) + 2f * rb.mass * vb) / m - va);
			rb.velocity += n * ((vb * (rb.mass - ra.mass) + 2f * ra.mass * va) / m - vb);
		}

		// Collision as seen from self: the other collider, their relative velocity and the impulse that stops it.
		static Collision MakeCollision(Collider self, Collider other)
		{
			Rigidbody rs = self.attachedRigidbody, ro = other.attachedRigidbody;
			Vector3 vs = rs != null ? rs.velocity : Vector3.zero, vo = ro != null ? ro.velocity : Vector3.zero;
			float ms = rs != null && !rs.isKinematic ? rs.mass : 0f, mo = ro != null && !ro.isKinematic ? ro.mass : 0f;
			float m = ms > 0f && mo > 0f ? ms * mo / (ms + mo) : ms + mo;
			Bounds overlap = self.bounds;
			overlap.SetMinMax(Vector3.Max(overlap.min, other.bounds.min), Vector3.Min(overlap.max, other.bounds.max));
			Vector3 normal = (self.bounds.center - other.bounds.center).normalized;
			return new Collision
			{
				collider = other,
				relativeVelocity = vo - vs,
				impactForceSum = (vo - vs) * m,
				contacts = new[] { new ContactPoint { point = overlap.center, normal = normal, thisCollider = self, otherCollider = other } }
			};
		}

		static List<Collider> ActiveColliders()
		{
			var list = new List<Collider>();
			foreach (Collider c in Object.FindObjectsOfType<Collider>())
				if (c.enabled && c.gameObject.activeInHierarchy)
					list.Add(c);
			return list;
		}

		// World axis-aligned box around a local box, through the transform's position, rotation and scale.
		internal static Bounds BoxBounds(Transform t, Vector3 center, Vector3 size)
		{
			Bounds b = new Bounds(t.TransformPoint(center), Vector3.zero);
			for (int i = 0; i < 8; i++)
			{
				Vector3 corner = new Vector3((i & 1) == 0 ? -0.5f : 0.5f, (i & 2) == 0 ? -0.5f : 0.5f, (i & 4) == 0 ? -0.5f : 0.5f);
				b.Encapsulate(t.TransformPoint(center + Vector3.Scale(corner, size)));
			}
			return b;
		}
	}
}
