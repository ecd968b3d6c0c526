// Stand-in for the Unity engine: colliders as world-space geometry (box, sphere, upright capsule), ray and sphere casts, trigger and collision enter; a rigid body only falls.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		bool m_Enabled = true;
		bool m_IsTrigger;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }

		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody r = t.GetComponent<Rigidbody>();
					if (r != null) return r;
				}
				return null;
			}
		}

		internal bool Live { get { return this && m_Enabled && gameObject.activeInHierarchy; } }

		/// <summary>Casts the ray against this collider only (layers ignored, as in Unity).</summary>
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			return Live && Cast(ray, 0f, maxDistance, ref hitInfo);
		}

		// The world point of this collider nearest to p (p itself when inside).
		internal virtual Vector3 Closest(Vector3 p) { return transform.position; }

		// First entry of a ray (d normalized, origin outside) into the shape: distance and world normal.
		internal virtual bool RayEnter(Vector3 o, Vector3 d, out float t, out Vector3 n) { t = 0f; n = Vector3.zero; return false; }

		/// <summary>A ray (pRadius 0) or a sphere swept along the ray; a shape that holds the start is not hit, as in Unity.</summary>
		internal bool Cast(Ray pRay, float pRadius, float pMax, ref RaycastHit pHit)
		{
			Vector3 o = pRay.origin, d = pRay.direction;
			float t = 0f;
			Vector3 n;
			if (pRadius <= 0f)
			{
				if ((Closest(o) - o).sqrMagnitude < 1e-10f || !RayEnter(o, d, out t, out n) || t > pMax) return false;
				pHit = new RaycastHit(this, o + d * t, n, t);
				return true;
			}
			// Conservative advancement: the sphere can move the gap to the shape without touching it.
			for (int i = 0; i < 256 && t <= pMax; i++)
			{
				Vector3 c = o + d * t, q = Closest(c);
				float gap = (c - q).magnitude;
				if (gap <= pRadius + 1e-4f)
				{
					if (i == 0) return false;
					pHit = new RaycastHit(this, q, gap > 0f ? (c - q) / gap : -d, t);
					return true;
				}
				t += gap - pRadius;
			}
			return false;
		}

		internal static Vector3 Div(Vector3 a, Vector3 b) { return new Vector3(a.x / b.x, a.y / b.y, a.z / b.z); }

		// Ray against a sphere, origin outside.
		internal static bool RaySphere(Vector3 o, Vector3 d, Vector3 c, float r, out float t)
		{
			Vector3 m = o - c;
			float b = Vector3.Dot(m, d), disc = b * b - (Vector3.Dot(m, m) - r * r);
			t = -b - Mathf.Sqrt(Mathf.Max(disc, 0f));
			return disc >= 0f && t >= 0f;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		Vector3 Scale { get { return transform.lossyScale; } }
		Vector3 ToLocal(Vector3 p) { return Div(Quaternion.Inverse(transform.rotation) * (p - transform.position), Scale); }

		internal override Vector3 Closest(Vector3 p)
		{
			Vector3 l = ToLocal(p), min = center - size * 0.5f, max = center + size * 0.5f;
			for (int i = 0; i < 3; i++) l[i] = Mathf.Clamp(l[i], min[i], max[i]);
			return transform.position + transform.rotation * Vector3.Scale(l, Scale);
		}

		internal override bool RayEnter(Vector3 o, Vector3 d, out float t, out Vector3 n)
		{
			Vector3 lo = ToLocal(o), ld = Div(Quaternion.Inverse(transform.rotation) * d, Scale);
			Vector3 min = center - size * 0.5f, max = center + size * 0.5f;
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			int axis = 0;
			n = Vector3.zero;
			t = 0f;
			for (int i = 0; i < 3; i++)
			{
				if (Mathf.Abs(ld[i]) < 1e-12f)
				{
					if (lo[i] < min[i] || lo[i] > max[i]) return false;
					continue;
				}
				float a = (min[i] - lo[i]) / ld[i], b = (max[i] - lo[i]) / ld[i];
				if (a > b) { float s = a; a = b; b = s; }
				if (a > near) { near = a; axis = i; }
				far = Mathf.Min(far, b);
			}
			if (near > far || near < 0f) return false;
			Vector3 ln = Vector3.zero;
			ln[axis] = ld[axis] > 0f ? -1f : 1f;
			n = (transform.rotation * Div(ln, Scale)).normalized;
			t = near;
			return true;
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;

		Vector3 WorldCenter { get { return transform.TransformPoint(center); } }

		float WorldRadius
		{
			get { Vector3 s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z))); }
		}

		internal override Vector3 Closest(Vector3 p)
		{
			Vector3 c = WorldCenter, v = p - c;
			float r = WorldRadius;
			return v.magnitude <= r ? p : c + v.normalized * r;
		}

		internal override bool RayEnter(Vector3 o, Vector3 d, out float t, out Vector3 n)
		{
			Vector3 c = WorldCenter;
			bool hit = RaySphere(o, d, c, WorldRadius, out t);
			n = (o + d * t - c).normalized;
			return hit;
		}
	}

	/// <summary>An upright capsule (world Y, as Unity's controller does not turn with its transform).</summary>
	public class CharacterController : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;
		public float height = 2f;

		void Shape(out Vector3 a, out Vector3 b, out float r)
		{
			Vector3 s = transform.lossyScale, c = transform.TransformPoint(center);
			r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.z));
			float half = Mathf.Max(0f, height * Mathf.Abs(s.y) * 0.5f - r);
			a = c - Vector3.up * half;
			b = c + Vector3.up * half;
		}

		internal override Vector3 Closest(Vector3 p)
		{
			Vector3 a, b;
			float r;
			Shape(out a, out b, out r);
			Vector3 s = new Vector3(a.x, Mathf.Clamp(p.y, a.y, b.y), a.z), v = p - s;
			return v.magnitude <= r ? p : s + v.normalized * r;
		}

		internal override bool RayEnter(Vector3 o, Vector3 d, out float t, out Vector3 n)
		{
			Vector3 a, b;
			float r, tc;
			Shape(out a, out b, out r);
			t = float.PositiveInfinity;
			// The side: the ray and the offset projected off the axis.
			Vector3 w = o - a, dp = new Vector3(d.x, 0f, d.z), wp = new Vector3(w.x, 0f, w.z);
			float A = Vector3.Dot(dp, dp), B = Vector3.Dot(wp, dp), disc = B * B - A * (Vector3.Dot(wp, wp) - r * r);
			if (A > 1e-12f && disc >= 0f)
			{
				tc = (-B - Mathf.Sqrt(disc)) / A;
				float y = o.y + d.y * tc;
				if (tc >= 0f && y >= a.y && y <= b.y) t = tc;
			}
			if (RaySphere(o, d, a, r, out tc) && tc < t) t = tc;
			if (RaySphere(o, d, b, r, out tc) && tc < t) t = tc;
			Vector3 p = o + d * t;
			n = (p - new Vector3(a.x, Mathf.Clamp(p.y, a.y, b.y), a.z)).normalized;
			return !float.IsPositiveInfinity(t);
		}
	}

	public sealed class Rigidbody : Component
	{
		public bool isKinematic;
		public bool freezeRotation;
		public bool useGravity = true;

		Vector3 m_Velocity;

		/// <summary>A body that physics drives falls with gravity (no contact response: what it lands on has to stop it).</summary>
		internal void Fall(float pDelta)
		{
			if (isKinematic || !useGravity || !gameObject.activeInHierarchy) { m_Velocity = Vector3.zero; return; }
			m_Velocity += Physics.gravity * pDelta;
			transform.position += m_Velocity * pDelta;
		}
	}

	public struct RaycastHit
	{
		Collider m_Collider;
		Vector3 m_Point;
		Vector3 m_Normal;
		float m_Distance;

		internal RaycastHit(Collider pCollider, Vector3 pPoint, Vector3 pNormal, float pDistance)
		{
			m_Collider = pCollider;
			m_Point = pPoint;
			m_Normal = pNormal;
			m_Distance = pDistance;
		}

		public Vector3 point { get { return m_Point; } set { m_Point = value; } }
		public Vector3 normal { get { return m_Normal; } set { m_Normal = value; } }
		public float distance { get { return m_Distance; } set { m_Distance = value; } }
		public Collider collider { get { return m_Collider; } }
		public Rigidbody rigidbody { get { return m_Collider != null ? m_Collider.attachedRigidbody : null; } }

		/// <summary>The transform of the rigidbody hit, else of the collider, as in Unity.</summary>
		public Transform transform
		{
			get
			{
				Rigidbody r = rigidbody;
				return r != null ? r.transform : m_Collider != null ? m_Collider.transform : null;
			}
		}
	}

	public class Collision
	{
		public Collider collider { get; internal set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
		public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
	}

	public static class Physics
	{
		public const int IgnoreRaycastLayer = 1 << 2;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

		static readonly bool[,] ignored = new bool[32, 32];
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		internal static void Reset() { System.Array.Clear(ignored, 0, ignored.Length); }

		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
		{
			ignored[layer1, layer2] = ignore;
			ignored[layer2, layer1] = ignore;
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, Mathf.Infinity, DefaultRaycastLayers); }

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { return Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers); }

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) { return Cast(ray, 0f, out hitInfo, maxDistance, layerMask); }

		public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance, int layerMask) { return Cast(ray, radius, out hitInfo, maxDistance, layerMask); }

		// The nearest hit among the live colliders on the mask's layers (triggers included, as Unity 5 does).
		static bool Cast(Ray pRay, float pRadius, out RaycastHit pHit, float pMax, int pMask)
		{
			pHit = new RaycastHit();
			bool found = false;
			RaycastHit h = new RaycastHit();
			foreach (Collider c in Engine.Live<Collider>())
			{
				if (!c.Live || (pMask & (1 << c.gameObject.layer)) == 0) continue;
				if (c.Cast(pRay, pRadius, pMax, ref h) && (!found || h.distance < pHit.distance))
				{
					pHit = h;
					found = true;
				}
			}
			return found;
		}

		// Convex shapes overlap when alternating nearest points meet.
		static bool Overlap(Collider a, Collider b)
		{
			Vector3 p = a.transform.position;
			for (int i = 0; i < 32; i++)
			{
				Vector3 q = b.Closest(p), p2 = a.Closest(q);
				if ((q - p2).sqrMagnitude < 1e-8f) return true;
				if ((p2 - p).sqrMagnitude < 1e-12f) return false;
				p = p2;
			}
			return false;
		}

		/// <summary>
		/// Called by the engine once a frame after FixedUpdate: the bodies fall, then OnTriggerEnter to both objects when a
		/// trigger starts to overlap, OnCollisionEnter when two solid colliders start to touch and one has a falling body.
		/// </summary>
		internal static void EngineStep()
		{
			foreach (Rigidbody r in Engine.Live<Rigidbody>()) r.Fall(Time.deltaTime);
			List<Collider> live = new List<Collider>();
			foreach (Collider c in Engine.Live<Collider>())
				if (c.Live) live.Add(c);
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			List<(Collider, Collider)> entered = new List<(Collider, Collider)>();
			for (int i = 0; i < live.Count; i++)
				for (int j = i + 1; j < live.Count; j++)
				{
					Collider a = live[i], b = live[j];
					if ((!a.isTrigger && !b.isTrigger && !Driven(a) && !Driven(b)) || a.gameObject == b.gameObject || ignored[a.gameObject.layer, b.gameObject.layer]) continue;
					if (!Overlap(a, b)) continue;
					now.Add((a, b));
					if (!touching.Contains((a, b)) && !touching.Contains((b, a))) entered.Add((a, b));
				}
			touching = now;
			foreach ((Collider a, Collider b) in entered)
			{
				Send(a, b);
				Send(b, a);
			}
		}

		static bool Driven(Collider c)
		{
			Rigidbody r = c.attachedRigidbody;
			return r != null && !r.isKinematic;
		}

		static void Send(Collider pTo, Collider pOther)
		{
			if (!pTo) return;
			if (pTo.isTrigger || pOther.isTrigger) pTo.gameObject.SendMessage("OnTriggerEnter", pOther, SendMessageOptions.DontRequireReceiver);
			else pTo.gameObject.SendMessage("OnCollisionEnter", new Collision { collider = pOther }, SendMessageOptions.DontRequireReceiver);
		}
	}
}
