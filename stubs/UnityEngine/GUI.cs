// Stand-in for the Unity engine: GUI and GUILayout (draw nothing).
namespace UnityEngine
{
	public static class GUI
	{
		public static Color color = Color.white;
		public static int depth;
	}

	public static class GUILayout
	{
		public static void Box(string text) { }
	}
}
