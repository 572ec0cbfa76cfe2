// Stand-in for the Unity engine: UnityException.
namespace UnityEngine
{
	public class UnityException : System.Exception
	{
		public UnityException(string message) : base(message) { }
	}
}
