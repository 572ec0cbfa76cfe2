/*
 * Builds a winding path strip with side edge and lava strips, and keeps each scene's paths in a
 * static list that Create shows by index. Awake registers the object, and Start moves it to z 10,
 * optionally generates random points and the mesh, then hides it. SetupMesh samples the points
 * every polygonHeight units downward through MathUtils.GetPointOnPath and makes one vertex pair
 * per sample, then adds four PathEdge children built from the same points. Deactivate detaches and
 * hides it again.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshCollider))]
public class PathMesh : MonoBehaviour {
	private MeshFilter filter;
	private Mesh mesh;
	
	//generated variables
	private List<PathPoint> pathPoints;
	
	//test variables
	public float minRadius = 10;
	public float maxRadius = 30;
	public float width = 10;
	public int length = 100;
	public float polygonHeight = 1;
	public float functionScale = 0.1f;
	public float amplitude = 10;
	public float uvScale = 0.1f;
	public Material edgeMaterial;
	public Material lavaMaterial;
	public bool randomValues = true;
	private Vector2 lavaTextureOffset = Vector2.zero;
	//road line variables
	public float pointSpacing = 100;
	public float minWidth = 30;
	public float maxWidth = 120;
	public float minX = -75;
	public float maxX = 75;
	
	//static content
	public static GameObject[] pathMeshes;
	
	/// <summary>
	/// Highest wrapped index Create has returned; it is never lowered here.
	/// </summary>
	internal static int highestEncountered = -1;
	
	//static methods
	public static GameObject Create (int index) {
		// Wraps the index; with 5 paths, index 7 gives path 2.
		index = index % pathMeshes.Length;
		if (index > highestEncountered) {
			highestEncountered = index;
		}
		pathMeshes[index].SetActiveRecursively(true);
		return pathMeshes[index];
	}

	private void Awake () {
		// The prebuilt paths of a scene register themselves for Create; a new scene starts a new list.
		if (pathMeshes == null || !pathMeshes[0])
			pathMeshes = new GameObject[0];
		// The order in which Awake runs sets each path's index for Create.
		System.Array.Resize(ref pathMeshes, pathMeshes.Length + 1);
		pathMeshes[pathMeshes.Length - 1] = gameObject;
	}

	// Use this for initialization
	private void Start () {
		Vector3 temp = transform.position;
		temp.z = 10;
		transform.position = temp;
		if (randomValues) {
			SetupMesh();
		}
		// Stays hidden after building until Create shows it.
		gameObject.SetActiveRecursively(false);
	}
	
	private void Deactivate () {
		//remove mesh from look ahead transform
		transform.parent = null;
		gameObject.SetActiveRecursively(false);
	}
	
	// Update is called once per frame
	private void Update () {
		// Scrolls 0.2 per second in v; the offset is kept per instance but written to the shared
		// lavaMaterial.
		lavaTextureOffset.y += Time.deltaTime * 0.2f;
		lavaMaterial.mainTextureOffset = lavaTextureOffset;
	}
	
	private void SetupMesh () {
		filter = GetComponent<MeshFilter>();
		// An assigned sharedMesh is reused and its arrays are overwritten.
		mesh = filter.sharedMesh;
		if (mesh == null) {
			mesh = new Mesh();
		}
		
		if (randomValues) {
			GenerateValues();
		}
		
		// Truncates length/polygonHeight; 100/1 gives 100 sections, 200 vertices and 99 quads (594
		// indices). Max guards against fewer than one section.
		int numSections = (int) (this.length / polygonHeight);
		int vertexCount = numSections * 2;
		Vector3[] vertices = new Vector3[vertexCount];
		int[] triangles = new int[Mathf.Max(numSections - 1, 0) * 6];
		Vector3[] normals = new Vector3[vertexCount];
		Vector2[] uvs = new Vector2[vertexCount];
		vertices[0] = transform.InverseTransformPoint(transform.position + Vector3.zero);
		normals[0] = Vector3.back;
		
		PathPoint temp = new PathPoint();
		Vector2 uvTemp, uvTemp1;
		Vector3 posTemp = new Vector3();
		Transform trans = transform;
		int i;
		for (i = 0; i < (vertexCount / 2); i++) {
			MathUtils.GetPointOnPath(pathPoints, trans, trans.position.y - (i * polygonHeight), ref temp);
			posTemp.x = temp.x - temp.width * 0.5f;
			posTemp.y = temp.y;
			posTemp.z = trans.position.z;
			// Left and right vertices sit half the sampled width either side of the sampled x,
			// converted to local space.
			vertices[i * 2] = trans.InverseTransformPoint(posTemp);
			posTemp.x = temp.x + temp.width * 0.5f;
			vertices[i * 2 + 1] = trans.InverseTransformPoint(posTemp);
			uvTemp.x = 0;
			uvTemp1.x = 1;
			// u runs from 0 on the left to 1 on the right, and v grows with distance times
			// uvScale.
			uvTemp.y = uvTemp1.y = i * polygonHeight * uvScale;
			uvs[i * 2] = uvTemp;
			uvs[i * 2 + 1] = uvTemp1;
			normals[i * 2] = normals[i * 2 + 1] = Vector3.back;
		}
		int triangleIndex = 0;
		for (i = 0; i < numSections - 1; i++) {
			// Two triangles per quad link row i to row i+1.
			triangles[triangleIndex++] = i * 2;
			triangles[triangleIndex++] = i * 2 + 1;
			triangles[triangleIndex++] = i * 2 + 2;
			triangles[triangleIndex++] = i * 2 + 1;
			triangles[triangleIndex++] = i * 2 + 3;
			triangles[triangleIndex++] = i * 2 + 2;
		}
		
		mesh.vertices = vertices;
		mesh.normals = normals;
		mesh.triangles = triangles;
		mesh.uv = uvs;
		filter.sharedMesh = mesh;
		// The collider uses the same mesh as the renderer.
		GetComponent<MeshCollider>().sharedMesh = mesh;
		
		//edges
		GameObject edgeLeft = new GameObject("edgeLeft", typeof(PathEdge));
		edgeLeft.transform.parent = trans;
		// Edges sit at local z -1 and lava at -2.
		edgeLeft.transform.localPosition = -Vector3.forward;
		edgeLeft.GetComponent<PathEdge>().SetValues(pathPoints, this.length, polygonHeight, 0.02f, -1, -10, 25, 0.5f);
		edgeLeft.GetComponent<PathEdge>().SetMaterial(edgeMaterial);
		
		GameObject edgeRight = new GameObject("edgeRight", typeof(PathEdge));
		edgeRight.transform.parent = trans;
		edgeRight.transform.localPosition = -Vector3.forward;
		edgeRight.GetComponent<PathEdge>().SetValues(pathPoints, this.length, polygonHeight, 0.02f, 1, 10, 25, 0f);
		edgeRight.GetComponent<PathEdge>().SetMaterial(edgeMaterial);
		
		//lava
		GameObject lavaLeft = new GameObject("lavaLeft", typeof(PathEdge));
		lavaLeft.transform.parent = trans;
		lavaLeft.transform.localPosition = -Vector3.forward * 2;
		lavaLeft.GetComponent<PathEdge>().SetValues(pathPoints, this.length, polygonHeight, uvScale, -1, -30, 65, 0);
		lavaLeft.GetComponent<PathEdge>().SetMaterial(lavaMaterial);
		
		GameObject lavaRight = new GameObject("lavaRight", typeof(PathEdge));
		lavaRight.transform.parent = trans;
		lavaRight.transform.localPosition = -Vector3.forward * 2;
		lavaRight.GetComponent<PathEdge>().SetValues(pathPoints, this.length, polygonHeight, uvScale, 1, 30, 65, 0.5f);
		lavaRight.GetComponent<PathEdge>().SetMaterial(lavaMaterial);
	}
	
	/// <summary>
	/// Places points every pointSpacing, starting 50 above the object and going down, with random x
	/// and width. With length 100 and spacing 100, it makes 2 points at y+50 and y-50.
	/// </summary>
	private void GenerateValues () {
		//create horizon points with random coords
		pathPoints = new List<PathPoint>();
		int counter = 0;
		// At least two points are made, even where the length holds only one spacing.
		for (float i = 0; i < length || counter < 2; i += pointSpacing) {
			PathPoint temp = new PathPoint();
			temp.x = Random.Range(minX, maxX);
			temp.y = transform.position.y + 50 - counter * pointSpacing;
			temp.width = Random.Range(minWidth, maxWidth);
			pathPoints.Add(temp);
			counter++;
		}
		// The last point copies the x and width of the point before it.
		pathPoints[pathPoints.Count - 1].x = pathPoints[pathPoints.Count - 2].x;
		pathPoints[pathPoints.Count - 1].width = pathPoints[pathPoints.Count - 2].width;
	}
}
