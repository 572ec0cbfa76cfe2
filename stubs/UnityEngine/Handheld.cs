// Stand-in for the Unity engine: Handheld (no device here, so nothing vibrates).
namespace UnityEngine
{
	public static class Handheld
	{
		public static void Vibrate() { }
	}
}
