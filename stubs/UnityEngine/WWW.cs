// Stand-in for the Unity engine: WWW (local files and file:// only; no network).
using System.IO;
using System.Text;
using System.Web;

namespace UnityEngine
{
	public sealed class WWW
	{
		public byte[] bytes { get; private set; }
		public string error { get; private set; }

		public WWW(string url)
		{
			bytes = new byte[0];
			string path = url.StartsWith("file://") ? url.Substring(7) : url.Contains("://") ? null : url;
			if (path == null) error = "No network: " + url;
			else if (!File.Exists(path)) error = "Couldn't open file " + path;
			else bytes = File.ReadAllBytes(path);
		}

		public static string EscapeURL(string s) { return HttpUtility.UrlEncode(s, Encoding.UTF8); }
	}
}
