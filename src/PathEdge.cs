/*
 * Builds a flat strip mesh that follows one edge of a path given as PathPoint samples. SetValues
 * stores the path and edge settings, then SetupMesh samples rows spaced polygonHeight apart going
 * down in world y from this object, with two vertices per row placed across the path direction.
 * Consecutive rows become two-triangle quads written into the shared mesh.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class PathEdge : MonoBehaviour {
	
	private List<PathPoint> pathPoints;
	
	MeshFilter filter;
	Mesh mesh;
	
	float offset = 0;
	float uvOffset = 0;
	int side;
	float width;
	
	public void SetValues(List<PathPoint> points, int length, float polygonHeight, float uvScale, int side, float offset, float width, float uvOffset)
	{
		pathPoints = points;
		this.offset = offset;
		this.side = side;
		this.width = width;
		this.uvOffset = uvOffset;
		
		SetupMesh( length, polygonHeight, uvScale);
	}
	
	void SetupMesh(int length, float polygonHeight, float uvScale)
	{
		filter = GetComponent<MeshFilter>();
		mesh = filter.sharedMesh;
		if( mesh == null)
		{
			mesh = new Mesh();
		}
		
		// Example: length 10 and polygonHeight 2 give 5 rows, 10 vertices and 4 quads (24
		// indices); a length below polygonHeight makes polyCount 0 and the triangle array size
		// negative.
		int polyCount = (int)(length/polygonHeight);
		int vertcount = polyCount * 2;
		
		Vector3[] vertices = new Vector3[vertcount];
		int[] triangles = new int[(polyCount - 1) * 3 * 2];
		
		
		Vector3[] normals = new Vector3[vertcount];
		Vector2[] uv = new Vector2[vertcount];
		
		vertices[0] = transform.InverseTransformPoint(transform.position + new Vector3(0,0,0));
		normals[0] = Vector3.back;
		
		PathPoint p1 = new PathPoint();
		PathPoint p2 = new PathPoint();
		PathPoint p3 = new PathPoint();
		PathPoint p0 = new PathPoint();
		
		Transform t = transform;
		
		for(int i = 0; (i*2 + 0) < vertcount; i++)
		{
			MathUtils.GetPointOnPath( pathPoints, transform, t.position.y - i * polygonHeight, ref p0);
			Vector3 across = MathUtils.RotateZ(MathUtils.GetVectorOnPath( pathPoints, transform, transform.position.y - i * polygonHeight, ref p1, ref p2, ref p3), -90);
			
			// side scales the half path width, so its sign picks which edge of the path the strip
			// sits on.
			Vector3 vpos = new Vector3(p0.x + p0.width * 0.5f * side, p0.y, transform.position.z);
			vertices[i*2+0] = t.InverseTransformPoint(vpos + across * (-width * 0.5f + offset));
			vertices[i*2+1] = t.InverseTransformPoint(vpos + across * ( width * 0.5f + offset));
			
			
			// u is flipped by side so the texture runs the same way on both edges; v grows with
			// the sampled distance.
			uv[i*2+0] = new Vector2( side == -1 ? 0:1, i * uvScale * polygonHeight + uvOffset);
			uv[i*2+1] = new Vector2( side == -1 ? 1:0, i * uvScale * polygonHeight + uvOffset);
			
			normals[i*2 + 0] = normals[i*2 + 1] = Vector3.back;
		}
		int count = 0;
		for(int i = 0; i < polyCount-1;i++)
		{
			// Rows i and i+1 form a quad split into triangles (0,1,2) and (1,3,2), counted from
			// row i's first vertex.
			triangles[count++] = i*2+0;
			triangles[count++] = i*2+1;
			triangles[count++] = i*2+2;
			
			triangles[count++] = i*2+1;
			triangles[count++] = i*2+3;
			triangles[count++] = i*2+2;
		}
		
		
		
		mesh.vertices = vertices;
		mesh.normals = normals;
		mesh.triangles = triangles;
		mesh.uv = uv;
		
		filter.sharedMesh = mesh;
	}
	
	public void SetMaterial(Material m)
	{
		renderer.material = m;
	}
}
