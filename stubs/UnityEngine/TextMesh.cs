// Stand-in for the Unity engine: TextMesh (holds its text; each character is characterSize wide and a line characterSize tall).
namespace UnityEngine
{
	public class TextMesh : Component
	{
		public string text = "";
		public float characterSize = 1f;

		internal Vector3 Extent()
		{
			if (string.IsNullOrEmpty(text)) return Vector3.zero;
			string[] lines = text.Split('\n');
			int longest = 0;
			foreach (string l in lines) if (l.Length > longest) longest = l.Length;
			return new Vector3(longest * characterSize, lines.Length * characterSize, 0f);
		}
	}
}
