// Stand-in for the Unity engine: ExecuteInEditMode attribute (no effect outside the editor).
namespace UnityEngine
{
	public sealed class ExecuteInEditMode : System.Attribute { }
}
