// Stand-in for the Unity engine: colliders (shapes for triggers and rays) and Rigidbody (no forces).
using System;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;

		internal bool Live { get { return enabled && !destroyed && go.Running; } }

		// The rigidbody on this object or its nearest ancestor with one.
		internal Rigidbody attachedRigidbody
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

		// World centre and radius for spheres; world box (min, max) for the others.
		internal virtual bool Sphere(out Vector3 c, out float r) { c = Vector3.zero; r = 0f; return false; }
		internal virtual bool Box(out Vector3 min, out Vector3 max) { min = max = Vector3.zero; return false; }

		protected bool CornersBox(Vector3 center, Vector3 size, out Vector3 min, out Vector3 max)
		{
			min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
			max = -min;
			for (int i = 0; i < 8; i++)
			{
				Vector3 p = transform.TransformPoint(center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1)));
				min = new Vector3(Math.Min(min.x, p.x), Math.Min(min.y, p.y), Math.Min(min.z, p.z));
				max = new Vector3(Math.Max(max.x, p.x), Math.Max(max.y, p.y), Math.Max(max.z, p.z));
			}
			return true;
		}
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;

		internal override bool Sphere(out Vector3 c, out float r)
		{
			Vector3 s = transform.lossyScale;
			c = transform.TransformPoint(Vector3.zero);
			r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
			return true;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;

		internal override bool Box(out Vector3 min, out Vector3 max) { return CornersBox(Vector3.zero, size, out min, out max); }
	}

	// Taken as the box around its mesh for triggers; rays test its triangles.
	public class MeshCollider : Collider
	{
		public Mesh sharedMesh;

		// Distance t along d to the nearest triangle the ray from o crosses (either face), worked out in the mesh's space.
		internal bool Ray(Vector3 o, Vector3 d, out float t)
		{
			t = float.PositiveInfinity;
			Vector3[] v = sharedMesh.vertices;
			int[] tri = sharedMesh.triangles;
			Vector3 lo = transform.InverseTransformPoint(o);
			d = transform.InverseTransformPoint(o + d) - lo;
			for (int i = 0; i + 2 < tri.Length; i += 3)
			{
				Vector3 a = v[tri[i]], e1 = v[tri[i + 1]] - a, e2 = v[tri[i + 2]] - a;
				Vector3 p = Vector3.Cross(d, e2), s = lo - a, q = Vector3.Cross(s, e1);
				float det = Vector3.Dot(e1, p);
				if (Math.Abs(det) < 1e-8f) continue;
				float u = Vector3.Dot(s, p) / det, w = Vector3.Dot(d, q) / det, h = Vector3.Dot(e2, q) / det;
				if (u >= 0f && w >= 0f && u + w <= 1f && h >= 0f && h < t) t = h;
			}
			return t < float.PositiveInfinity;
		}

		internal override bool Box(out Vector3 min, out Vector3 max)
		{
			min = max = Vector3.zero;
			if (sharedMesh == null || sharedMesh.vertices.Length == 0) return false;
			Vector3 lo = sharedMesh.vertices[0], hi = lo;
			foreach (Vector3 v in sharedMesh.vertices)
			{
				lo = new Vector3(Math.Min(lo.x, v.x), Math.Min(lo.y, v.y), Math.Min(lo.z, v.z));
				hi = new Vector3(Math.Max(hi.x, v.x), Math.Max(hi.y, v.y), Math.Max(hi.z, v.z));
			}
			return CornersBox((lo + hi) * 0.5f, hi - lo, out min, out max);
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool isKinematic;

		public void WakeUp() { }
	}
}
