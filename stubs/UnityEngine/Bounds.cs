// Stand-in for the Unity engine: Bounds.
namespace UnityEngine
{
	public struct Bounds
	{
		public Vector3 size;
	}
}
