// Stand-in for UnityEngine's physics (Unity engine, not available here): Physics, Rigidbody, Collider, BoxCollider, SphereCollider, Collision, ContactPoint, RaycastHit. The least the scripts need: velocity moves a body and its drag slows it, overlaps of boxes and spheres send trigger/collision messages, rays hit those shapes. No forces or contact response.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0,
		FreezePositionX = 2,
		FreezePositionY = 4,
		FreezePositionZ = 8,
		FreezeRotationX = 16,
		FreezeRotationY = 32,
		FreezeRotationZ = 64,
		FreezePosition = 14,
		FreezeRotation = 112,
		FreezeAll = 126
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public float drag;
		public bool isKinematic;
		public RigidbodyConstraints constraints;
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		// the world shape: an axis-aligned box (min, max) or a sphere (center, radius)
		internal struct Shape
		{
			public bool Sphere;
			public Vector3 Min;
			public Vector3 Max;
			public Vector3 Center;
			public float Radius;
		}

		internal virtual bool GetShape(out Shape shape)
		{
			shape = new Shape();
			return false;
		}

		internal Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.m_Parent)
				{
					Rigidbody rb = t.m_GameObject.GetComponent<Rigidbody>();
					if (rb != null)
						return rb;
				}
				return null;
			}
		}

		internal bool InScene
		{
			get { return !m_Destroyed && enabled && m_GameObject.live; }
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		// the world axis-aligned box around the scaled, rotated box
		internal override bool GetShape(out Shape shape)
		{
			// The box is widened to the world axis-aligned box around its rotated corners, so a
			// rotated BoxCollider overlaps and is hit by rays over that larger box, unlike Unity,
			// which tests the rotated box itself.
			shape = new Shape();
			Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
			Vector3 max = new Vector3(float.MinValue, float.MinValue, float.MinValue);
			for (int i = 0; i < 8; i++)
			{
				Vector3 corner = center + new Vector3(((i & 1) - 0.5f) * size.x, (((i >> 1) & 1) - 0.5f) * size.y, (((i >> 2) & 1) - 0.5f) * size.z);
				Vector3 p = transform.TransformPoint(corner);
				min = new Vector3(Math.Min(min.x, p.x), Math.Min(min.y, p.y), Math.Min(min.z, p.z));
				max = new Vector3(Math.Max(max.x, p.x), Math.Max(max.y, p.y), Math.Max(max.z, p.z));
			}
			shape.Min = min;
			shape.Max = max;
			shape.Center = (min + max) * 0.5f;
			return true;
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;

		internal override bool GetShape(out Shape shape)
		{
			shape = new Shape();
			Vector3 s = transform.lossyScale;
			shape.Sphere = true;
			shape.Center = transform.TransformPoint(center);
			shape.Radius = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
			Vector3 r = new Vector3(shape.Radius, shape.Radius, shape.Radius);
			shape.Min = shape.Center - r;
			shape.Max = shape.Center + r;
			return true;
		}
	}

	public struct ContactPoint
	{
		public Vector3 point;
		public Vector3 normal;
	}

	public class Collision
	{
		public Collider collider;
		public GameObject gameObject;
		public ContactPoint[] contacts;
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public float distance;
		public Collider collider;

		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public static class Physics
	{
		class Contact
		{
			public Collider A;
			public Collider B;
			public bool Trigger;
			public Collider.Shape ShapeA;
			public Collider.Shape ShapeB;
		}

		static readonly bool[,] s_IgnoredLayers = new bool[32, 32];
		static readonly HashSet<long> s_IgnoredPairs = new HashSet<long>();
		static Dictionary<long, Contact> s_Contacts = new Dictionary<long, Contact>();

		internal static void Reset()
		{
			Array.Clear(s_IgnoredLayers, 0, s_IgnoredLayers.Length);
			s_IgnoredPairs.Clear();
			s_Contacts.Clear();
		}

		static long Key(Collider a, Collider b)
		{
			int x = Math.Min(a.m_InstanceId, b.m_InstanceId);
			int y = Math.Max(a.m_InstanceId, b.m_InstanceId);
			return ((long)x << 32) | (uint)y;
		}

		public static void IgnoreLayerCollision(int layer1, int layer2)
		{
			IgnoreLayerCollision(layer1, layer2, true);
		}

		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
		{
			s_IgnoredLayers[layer1, layer2] = ignore;
			s_IgnoredLayers[layer2, layer1] = ignore;
		}

		public static void IgnoreCollision(Collider collider1, Collider collider2)
		{
			IgnoreCollision(collider1, collider2, true);
		}

		public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore)
		{
			if (ignore)
				s_IgnoredPairs.Add(Key(collider1, collider2));
			else
				s_IgnoredPairs.Remove(Key(collider1, collider2));
		}

		static bool Overlap(Collider.Shape a, Collider.Shape b)
		{
			if (a.Sphere && b.Sphere)
				return Vector3.Distance(a.Center, b.Center) <= a.Radius + b.Radius;
			if (a.Sphere || b.Sphere)
			{
				Collider.Shape s = a.Sphere ? a : b;
				Collider.Shape box = a.Sphere ? b : a;
				Vector3 closest = new Vector3(Mathf.Clamp(s.Center.x, box.Min.x, box.Max.x), Mathf.Clamp(s.Center.y, box.Min.y, box.Max.y), Mathf.Clamp(s.Center.z, box.Min.z, box.Max.z));
				return Vector3.Distance(closest, s.Center) <= s.Radius;
			}
			return a.Min.x <= b.Max.x && b.Min.x <= a.Max.x && a.Min.y <= b.Max.y && b.Min.y <= a.Max.y && a.Min.z <= b.Max.z && b.Min.z <= a.Max.z;
		}

		// after FixedUpdate: bodies move by their velocity, which their drag then slows, then overlaps send their messages
		internal static void Step(float dt)
		{
			List<Collider> colliders = new List<Collider>();
			foreach (Component c in Engine.s_Components.ToArray())
			{
				Rigidbody rb = c as Rigidbody;
				if (rb != null && !rb.isKinematic && !rb.m_Destroyed && rb.m_GameObject.live)
				{
					Vector3 d = rb.velocity * dt;
					if ((rb.constraints & RigidbodyConstraints.FreezePositionX) != 0) d.x = 0;
					if ((rb.constraints & RigidbodyConstraints.FreezePositionY) != 0) d.y = 0;
					if ((rb.constraints & RigidbodyConstraints.FreezePositionZ) != 0) d.z = 0;
					rb.transform.position = rb.transform.position + d;
					rb.velocity = rb.velocity / (1 + rb.drag * dt);	// then its drag slows it, as Unity's damping does
				}
				if (c is Collider && ((Collider)c).InScene)
					colliders.Add((Collider)c);
			}

			int n = colliders.Count;
			Collider.Shape[] shapes = new Collider.Shape[n];
			Rigidbody[] bodies = new Rigidbody[n];
			bool[] has = new bool[n];
			for (int i = 0; i < n; i++)
			{
				has[i] = colliders[i].GetShape(out shapes[i]);
				bodies[i] = colliders[i].attachedRigidbody;
			}

			Dictionary<long, Contact> now = new Dictionary<long, Contact>();
			for (int i = 0; i < n; i++)
			{
				if (!has[i])
					continue;
				for (int j = i + 1; j < n; j++)
				{
					// Kinematic bodies count like any other here, so two kinematic bodies, or a
					// kinematic body and a collider with no rigidbody, still get OnCollision
					// messages, which Unity sends only when at least one of the pair is a
					// non-kinematic rigidbody.
					if (!has[j] || (bodies[i] == null && bodies[j] == null) || (bodies[i] != null && bodies[i] == bodies[j]))
						continue;
					Collider a = colliders[i];
					Collider b = colliders[j];
					long key = Key(a, b);
					if (s_IgnoredLayers[a.m_GameObject.layer, b.m_GameObject.layer] || s_IgnoredPairs.Contains(key) || !Overlap(shapes[i], shapes[j]))
						continue;
					Contact contact;
					if (!s_Contacts.TryGetValue(key, out contact))
					{
						contact = new Contact();
						contact.A = a;
						contact.B = b;
						contact.Trigger = a.isTrigger || b.isTrigger;
					}
					contact.ShapeA = shapes[i];
					contact.ShapeB = shapes[j];
					now[key] = contact;
				}
			}

			Dictionary<long, Contact> before = s_Contacts;
			s_Contacts = now;
			foreach (KeyValuePair<long, Contact> pair in now)
				Send(pair.Value, before.ContainsKey(pair.Key) ? "Stay" : "Enter");
			// a pair that lost touch sends Exit; one whose collider went away is dropped silently, as in Unity
			foreach (KeyValuePair<long, Contact> pair in before)
				if (!now.ContainsKey(pair.Key) && pair.Value.A.InScene && pair.Value.B.InScene)
					Send(pair.Value, "Exit");
		}

		static void Send(Contact c, string phase)
		{
			if (c.Trigger)
			{
				SendTo(c.A, "OnTrigger" + phase, c.B);
				SendTo(c.B, "OnTrigger" + phase, c.A);
			}
			else
			{
				SendTo(c.A, "OnCollision" + phase, MakeCollision(c.B, c.ShapeA, c.ShapeB));
				SendTo(c.B, "OnCollision" + phase, MakeCollision(c.A, c.ShapeB, c.ShapeA));
			}
		}

		// what collides with `self`: one contact at the middle of where their boxes overlap, its normal
		// from the other to self (for boxes across the face they meet at, the axis of least overlap)
		static Collision MakeCollision(Collider other, Collider.Shape self, Collider.Shape with)
		{
			Collision collision = new Collision();
			collision.collider = other;
			Rigidbody body = other.attachedRigidbody;
			collision.gameObject = body != null ? body.gameObject : other.gameObject;
			Vector3 min = new Vector3(Math.Max(self.Min.x, with.Min.x), Math.Max(self.Min.y, with.Min.y), Math.Max(self.Min.z, with.Min.z));
			Vector3 max = new Vector3(Math.Min(self.Max.x, with.Max.x), Math.Min(self.Max.y, with.Max.y), Math.Min(self.Max.z, with.Max.z));
			ContactPoint contact = new ContactPoint();
			contact.point = (min + max) * 0.5f;
			Vector3 away = self.Center - with.Center;
			contact.normal = away.normalized;
			if (!self.Sphere && !with.Sphere)
			{
				Vector3 depth = max - min;
				if (depth.x <= depth.y && depth.x <= depth.z)
					contact.normal = new Vector3(away.x < 0 ? -1 : 1, 0, 0);
				else if (depth.y <= depth.z)
					contact.normal = new Vector3(0, away.y < 0 ? -1 : 1, 0);
				else
					contact.normal = new Vector3(0, 0, away.z < 0 ? -1 : 1);
			}
			collision.contacts = new ContactPoint[] { contact };
			return collision;
		}

		// to the collider's object and to its rigidbody's object when that is another one
		static void SendTo(Collider self, string message, object arg)
		{
			if (Object.IsNull(self))
				return;
			GameObject go = self.gameObject;
			Rigidbody body = self.attachedRigidbody;
			Engine.SendMessage(go, message, arg, false);
			if (body != null && body.gameObject != go)
				Engine.SendMessage(body.gameObject, message, arg, false);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance)
		{
			RaycastHit[] hits = RaycastAll(new Ray(origin, direction), distance);
			hitInfo = hits.Length > 0 ? hits[0] : new RaycastHit();
			return hits.Length > 0;
		}

		// hits on boxes and spheres (not from inside them), nearest first; layer 2 (Ignore Raycast) is skipped
		public static RaycastHit[] RaycastAll(Ray ray, float distance)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Component c in Engine.s_Components.ToArray())
			{
				Collider col = c as Collider;
				Collider.Shape shape;
				if (col == null || !col.InScene || col.m_GameObject.layer == 2 || !col.GetShape(out shape))
					continue;
				float t;
				if (!Intersect(ray, shape, out t) || t > distance)
					continue;
				RaycastHit hit = new RaycastHit();
				hit.collider = col;
				hit.distance = t;
				hit.point = ray.GetPoint(t);
				hits.Add(hit);
			}
			hits.Sort((x, y) => x.distance.CompareTo(y.distance));
			return hits.ToArray();
		}

		static bool Intersect(Ray ray, Collider.Shape shape, out float t)
		{
			t = 0;
			Vector3 o = ray.origin;
			Vector3 d = ray.direction;
			if (shape.Sphere)
			{
				Vector3 m = o - shape.Center;
				float b = Vector3.Dot(m, d);
				float c = Vector3.Dot(m, m) - shape.Radius * shape.Radius;
				if (c <= 0)
					return false;
				float disc = b * b - c;
				if (b > 0 || disc < 0)
					return false;
				t = -b - (float)Math.Sqrt(disc);
				return true;
			}
			float tMin = float.MinValue;
			float tMax = float.MaxValue;
			float[] os = { o.x, o.y, o.z };
			float[] ds = { d.x, d.y, d.z };
			float[] mins = { shape.Min.x, shape.Min.y, shape.Min.z };
			float[] maxs = { shape.Max.x, shape.Max.y, shape.Max.z };
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(ds[i]) < 1e-8f)
				{
					if (os[i] < mins[i] || os[i] > maxs[i])
						return false;
					continue;
				}
				float t1 = (mins[i] - os[i]) / ds[i];
				float t2 = (maxs[i] - os[i]) / ds[i];
				tMin = Math.Max(tMin, Math.Min(t1, t2));
				tMax = Math.Min(tMax, Math.Max(t1, t2));
			}
			if (tMin > tMax || tMin < 0)
				return false;
			t = tMin;
			return true;
		}
	}
}
