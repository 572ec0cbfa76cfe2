// Stand-in for the Unity engine: PlayerPrefs (in memory, kept in <GAME_PREFS_DIR or ~/.digging-game>/playerprefs.txt).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, object> prefs;

		static string FilePath
		{
			get
			{
				string dir = Environment.GetEnvironmentVariable("GAME_PREFS_DIR");
				if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".digging-game");
				return Path.Combine(dir, "playerprefs.txt");
			}
		}

		// One line a key: type letter, key and value, tab separated, with \ escapes.
		static Dictionary<string, object> Prefs
		{
			get
			{
				if (prefs != null) return prefs;
				prefs = new Dictionary<string, object>();
				if (!File.Exists(FilePath)) return prefs;
				foreach (string line in File.ReadAllLines(FilePath))
				{
					string[] f = line.Split('\t');
					if (f.Length != 3) continue;
					string v = Unescape(f[2]);
					prefs[Unescape(f[1])] = f[0] == "i" ? int.Parse(v, CultureInfo.InvariantCulture) : f[0] == "f" ? float.Parse(v, CultureInfo.InvariantCulture) : (object)v;
				}
				return prefs;
			}
		}

		public static void Save()
		{
			if (prefs == null) return;
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> p in prefs)
			{
				string type = p.Value is int ? "i" : p.Value is float ? "f" : "s";
				string v = p.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(p.Value, CultureInfo.InvariantCulture);
				sb.Append(type).Append('\t').Append(Escape(p.Key)).Append('\t').Append(Escape(v)).Append('\n');
			}
			Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
			File.WriteAllText(FilePath, sb.ToString());
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }

		static string Unescape(string s)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length)
				{
					c = s[++i];
					c = c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c;
				}
				sb.Append(c);
			}
			return sb.ToString();
		}

		static T Get<T>(string key, T defaultValue) { return Prefs.TryGetValue(key, out object v) && v is T t ? t : defaultValue; }

		public static int GetInt(string key) { return Get(key, 0); }
		public static float GetFloat(string key) { return Get(key, 0f); }
		public static string GetString(string key) { return Get(key, ""); }
		public static void SetInt(string key, int value) { Prefs[key] = value; }
		public static void SetFloat(string key, float value) { Prefs[key] = value; }
		public static void SetString(string key, string value) { Prefs[key] = value; }
		public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
		public static void DeleteKey(string key) { Prefs.Remove(key); }

		// Forgets what is in memory; the next use reads the file again.
		internal static void Reset() { prefs = null; }
	}
}
