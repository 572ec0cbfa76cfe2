// Stand-in for the Unity engine: Random, seedable by the host with InitState.
namespace UnityEngine
{
	public static class Random
	{
		static System.Random rng = new System.Random();

		public static void InitState(int seed) { rng = new System.Random(seed); }

		// In [0, 1], both ends included, as Unity's.
		public static float value { get { return (float)(rng.Next(0, 16777217) / 16777216.0); } }

		public static int Range(int min, int max) { return max > min ? rng.Next(min, max) : min; }
		public static float Range(float min, float max) { return min + (max - min) * value; }
	}
}
