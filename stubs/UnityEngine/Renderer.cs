// Stand-in for the Unity engine: Renderer, MeshRenderer (hold state, draw nothing).
namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;
		bool ownMaterial;

		// As in Unity, reading material gives this renderer its own copy of the shared one.
		public Material material
		{
			get
			{
				if (!ownMaterial && sharedMaterial != null)
				{
					sharedMaterial = new Material(sharedMaterial);
					ownMaterial = true;
				}
				return sharedMaterial;
			}
			set { sharedMaterial = value; ownMaterial = true; }
		}

		// A unit quad scaled by the transform; a text mesh sizes it by its text.
		public Bounds bounds
		{
			get
			{
				Vector3 size = transform.lossyScale;
				TextMesh tm = GetComponent(typeof(TextMesh)) as TextMesh;
				if (tm != null) size = Vector3.Scale(size, tm.Extent());
				return new Bounds { size = new Vector3(System.Math.Abs(size.x), System.Math.Abs(size.y), System.Math.Abs(size.z)) };
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}
}
