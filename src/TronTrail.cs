/*
 * Each LateUpdate drops expired points and adds the current world position once it is minDistance
 * from the last point. It then rebuilds the whole mesh with two vertices per point, half the width
 * to each side. The u coordinate and colour come from the point's age as a fraction of time, so
 * new points are drawn in startColor. Points stay in world space and are turned into local space
 * only for the mesh.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Ribbon of world-space points dropped every minDistance, fading startColor to endColor over time; Level shifts them on scroll.
/// </summary>
[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class TronTrail : MonoBehaviour
{
	public float time = 1f;
	public float width = 4f;
	public float minDistance = 2f;
	public Color startColor = Color.white;
	public Color endColor = Color.white;
	public bool trailActive = true;
	private List<Vector3> points = new List<Vector3>();
	private List<float> times = new List<float>();
	private Mesh mesh;

	private void Start()
	{
		mesh = new Mesh();
		GetComponent<MeshFilter>().sharedMesh = mesh;
		Level.AddTrail(this);
	}

	public void Clear()
	{
		points.Clear();
		times.Clear();
	}

	public void Translate(Vector3 direction)
	{
		for (int i = 0; i < points.Count; i++)
			points[i] += direction;
	}

	private void LateUpdate()
	{
		// times runs parallel to points, oldest first, so expiry only needs to look at the front.
		while (times.Count > 0 && Time.time - times[0] > time)
		{
			points.RemoveAt(0);
			times.RemoveAt(0);
		}
		Vector3 p = transform.position;
		if (trailActive && (points.Count == 0 || Vector3.Distance(points[points.Count - 1], p) >= minDistance))
		{
			points.Add(p);
			times.Add(Time.time);
		}
		int n = points.Count;
		Vector3[] vertices = new Vector3[n * 2];
		Vector2[] uv = new Vector2[n * 2];
		Color[] colors = new Color[n * 2];
		int[] triangles = new int[Mathf.Max(0, n - 1) * 6];
		for (int i = 0; i < n; i++)
		{
			// The direction runs from neighbour to neighbour, one-sided at the ends, and its x-y
			// perpendicular sets the sides.
			Vector3 dir = points[i < n - 1 ? i + 1 : i] - points[i > 0 ? i - 1 : 0];
			Vector3 side = new Vector3(-dir.y, dir.x, 0f).normalized * width * 0.5f;
			float age = Mathf.Clamp01((Time.time - times[i]) / time);
			vertices[i * 2] = transform.InverseTransformPoint(points[i] - side);
			vertices[i * 2 + 1] = transform.InverseTransformPoint(points[i] + side);
			uv[i * 2] = new Vector2(age, 0f);
			uv[i * 2 + 1] = new Vector2(age, 1f);
			colors[i * 2] = colors[i * 2 + 1] = Color.Lerp(startColor, endColor, age);
			if (i < n - 1)
			{
				int t = i * 6, v = i * 2;
				triangles[t] = v;
				triangles[t + 1] = v + 1;
				triangles[t + 2] = v + 2;
				triangles[t + 3] = v + 2;
				triangles[t + 4] = v + 1;
				triangles[t + 5] = v + 3;
			}
		}
		// Triangles are cleared first, because Unity rejects triangle indices past a vertex array
		// that has just become shorter.
		mesh.triangles = new int[0];
		mesh.vertices = vertices;
		mesh.uv = uv;
		mesh.colors = colors;
		mesh.triangles = triangles;
	}
}
