// Stand-in for the Unity engine: Screen (size set by the host).
namespace UnityEngine
{
	public static class Screen
	{
		/// <summary>
		/// Unlike Unity, the size is settable by the host.
		/// </summary>
		public static int width { get; set; } = 480;
		public static int height { get; set; } = 800;
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
		public static Resolution currentResolution { get { return new Resolution { width = width, height = height }; } }
	}

	public struct Resolution
	{
		public int width, height;
	}

	public enum ScreenOrientation
	{
		Portrait,
		PortraitUpsideDown
	}

	public enum DeviceOrientation
	{
		Portrait,
		PortraitUpsideDown
	}
}
