// Stand-in for the Unity engine: Handheld (no device here; vibrations are counted).
namespace UnityEngine
{
	public static class Handheld
	{
		public static int vibrations;

		public static void Vibrate() { vibrations++; }
	}
}
