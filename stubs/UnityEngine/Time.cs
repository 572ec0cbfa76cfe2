// Stand-in for the Unity engine: Time (advanced by Engine.RunFrame).
namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static int frameCount { get; internal set; }
		public static float realtimeSinceStartup { get { return time; } }
	}
}
