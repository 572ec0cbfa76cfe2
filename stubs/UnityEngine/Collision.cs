// Stand-in for the Unity engine: Collision (the OnCollisionEnter argument; no forces are simulated, so none is sent).
namespace UnityEngine
{
	public class Collision
	{
	}
}
