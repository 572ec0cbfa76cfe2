// Stand-in for the Unity engine: Physics (rays, overlaps and trigger contacts over collider shapes; no forces).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point;
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
		const int DefaultLayers = ~4;
		static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

		static List<Collider> Live(int layerMask)
		{
			List<Collider> all = new List<Collider>();
			foreach (GameObject go in Engine.objects)
				if (go.Running && (layerMask & (1 << go.layer)) != 0)
					foreach (Component c in go.components)
						if (c is Collider col && col.enabled && !col.destroyed) all.Add(col);
			return all;
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray.origin, ray.direction, out hitInfo, float.PositiveInfinity, DefaultLayers); }

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask) { return Raycast(ray.origin, ray.direction, out hitInfo, distance, layerMask); }

		// The nearest shape the ray enters within distance; rays starting inside a shape do not hit it.
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			Vector3 d = direction.normalized;
			float best = distance;
			foreach (Collider c in Live(layerMask))
			{
				Shape s = ShapeOf(c);
				float t;
				if (!s.ok) continue;
				if (s.sphere)
				{
					Vector3 m = origin - s.c;
					float b = Vector3.Dot(m, d), q = m.sqrMagnitude - s.r * s.r, disc = b * b - q;
					if (q <= 0f || b > 0f || disc < 0f) continue;
					t = -b - (float)Math.Sqrt(disc);
				}
				else if (c is MeshCollider m && m.sharedMesh != null ? !m.Ray(origin, d, out t) : !RayBox(origin, d, s.min, s.max, out t)) continue;
				if (t <= best)
				{
					best = t;
					hitInfo.collider = c;
					hitInfo.point = origin + d * t;
				}
			}
			return hitInfo.collider != null;
		}

		static bool RayBox(Vector3 o, Vector3 d, Vector3 min, Vector3 max, out float t)
		{
			float lo = float.NegativeInfinity, hi = float.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				float oi = i == 0 ? o.x : i == 1 ? o.y : o.z, di = i == 0 ? d.x : i == 1 ? d.y : d.z;
				float a = i == 0 ? min.x : i == 1 ? min.y : min.z, b = i == 0 ? max.x : i == 1 ? max.y : max.z;
				if (Math.Abs(di) < 1e-8f)
				{
					if (oi < a || oi > b) { t = 0f; return false; }
					continue;
				}
				float t1 = (a - oi) / di, t2 = (b - oi) / di;
				lo = Math.Max(lo, Math.Min(t1, t2));
				hi = Math.Min(hi, Math.Max(t1, t2));
			}
			t = lo;
			return lo <= hi && lo >= 0f;
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
		{
			List<Collider> found = new List<Collider>();
			Shape q = Ball(position, radius);
			foreach (Collider c in Live(layerMask))
				if (Overlap(ShapeOf(c), q)) found.Add(c);
			return found.ToArray();
		}

		// A sphere (c, r) or a world box (min, max); spheres carry their box too.
		struct Shape { public bool ok, sphere; public Vector3 c, min, max; public float r; }

		static Shape Ball(Vector3 c, float r)
		{
			Vector3 e = new Vector3(r, r, r);
			return new Shape { ok = true, sphere = true, c = c, r = r, min = c - e, max = c + e };
		}

		static Shape ShapeOf(Collider col)
		{
			if (col.Sphere(out Vector3 c, out float r)) return Ball(c, r);
			Shape s = new Shape();
			s.ok = col.Box(out s.min, out s.max);
			return s;
		}

		/// <summary>
		/// Non-sphere colliders meet here as axis-aligned world boxes, whereas Unity tests each
		/// collider's exact shape.
		/// </summary>
		static bool Overlap(Shape a, Shape b)
		{
			if (!a.ok || !b.ok || a.min.x > b.max.x || b.min.x > a.max.x || a.min.y > b.max.y || b.min.y > a.max.y || a.min.z > b.max.z || b.min.z > a.max.z) return false;
			if (a.sphere && b.sphere) return (a.c - b.c).sqrMagnitude <= (a.r + b.r) * (a.r + b.r);
			if (b.sphere) { Shape t = a; a = b; b = t; }
			if (!a.sphere) return true;
			Vector3 p = new Vector3(Math.Clamp(a.c.x, b.min.x, b.max.x), Math.Clamp(a.c.y, b.min.y, b.max.y), Math.Clamp(a.c.z, b.min.z, b.max.z));
			return (p - a.c).sqrMagnitude <= a.r * a.r;
		}

		// Once a frame: as in Unity, a pair counts when at least one side has a rigidbody and they are not on the same one.
		internal static void CheckTriggers()
		{
			List<Collider> all = Live(-1);
			Rigidbody[] bodies = all.ConvertAll(c => c.attachedRigidbody).ToArray();
			Shape[] shapes = all.ConvertAll(ShapeOf).ToArray();
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			// There is no isTrigger test, so every overlapping pair gets trigger messages, whereas
			// Unity sends them only when at least one of the two colliders is a trigger.
			for (int i = 0; i < all.Count; i++)
				for (int j = i + 1; j < all.Count; j++)
					if (all[i].go != all[j].go && (bodies[i] != null || bodies[j] != null) && bodies[i] != bodies[j] && Overlap(shapes[i], shapes[j]))
						now.Add((all[i], all[j]));
			foreach ((Collider, Collider) p in now)
				if (!contacts.Contains(p)) Send(p, "OnTriggerEnter");
			foreach ((Collider, Collider) p in contacts)
				if (!now.Contains(p) && p.Item1.Live && p.Item2.Live) Send(p, "OnTriggerExit");
			contacts = now;
		}

		static void Send((Collider a, Collider b) p, string message)
		{
			Send(p.a, p.b, message);
			Send(p.b, p.a, message);
		}

		static void Send(Collider self, Collider other, string message)
		{
			self.go.Deliver(message, other);
			Rigidbody r = self.attachedRigidbody;
			if (r != null && r.go != self.go) r.go.Deliver(message, other);
		}

		internal static void Reset() { contacts.Clear(); }
	}
}
