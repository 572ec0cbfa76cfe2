// Stand-in for the Unity engine: Material (holds its texture and properties).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		public Texture mainTexture;
		public Vector2 mainTextureOffset = Vector2.zero;
		public Vector2 mainTextureScale = Vector2.one;
		Dictionary<string, Color> colors = new Dictionary<string, Color>();
		Dictionary<string, float> floats = new Dictionary<string, float>();

		/// <summary>
		/// Unity's Material has no parameterless constructor; there it is built from a shader or
		/// from another material.
		/// </summary>
		public Material() { }

		public Material(Material source)
		{
			name = source.name;
			mainTexture = source.mainTexture;
			mainTextureOffset = source.mainTextureOffset;
			mainTextureScale = source.mainTextureScale;
			colors = new Dictionary<string, Color>(source.colors);
			floats = new Dictionary<string, float>(source.floats);
		}

		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public void SetColor(string prop, Color c) { colors[prop] = c; }
		Color GetColor(string prop) { Color c; return colors.TryGetValue(prop, out c) ? c : Color.white; }
		public void SetFloat(string prop, float f) { floats[prop] = f; }
	}
}
