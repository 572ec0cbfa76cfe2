// Stand-in for the Unity engine: Application (levels through Engine, settings from the environment).
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		public static bool isEditor { get { return false; } }
		public static int targetFrameRate { get; set; } = -1;
		public static string loadedLevelName { get; internal set; } = "";

		// GAME_STREAMING_ASSETS, else StreamingAssets beside the Game.slnx found above the program.
		public static string streamingAssetsPath
		{
			get
			{
				string set = Environment.GetEnvironmentVariable("GAME_STREAMING_ASSETS");
				if (!string.IsNullOrEmpty(set)) return set;
				for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
					if (File.Exists(Path.Combine(d.FullName, "Game.slnx"))) return Path.Combine(d.FullName, "StreamingAssets");
				return Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
			}
		}

		public static void LoadLevel(string name) { Engine.LoadLevel(name); }
		public static void LoadLevel(int index) { Engine.LoadLevel(Engine.LevelName(index)); }
		public static AsyncOperation LoadLevelAdditiveAsync(string levelName) { return Engine.LoadLevelAdditive(levelName); }

		/// <summary>
		/// This only prints the URL to the console, where Unity would open it.
		/// </summary>
		public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }

		public static void Quit() { Engine.Quit(); }
	}
}
