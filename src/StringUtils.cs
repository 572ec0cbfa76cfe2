/*
 * Wraps text into a TextMesh greedily: each space-separated word joins the current line unless the
 * measured line plus that word would exceed maxWidth.
 */
using UnityEngine;

public class StringUtils : MonoBehaviour {

	public static void SetTextWordWrapped(TextMesh mesh, TextSize ts, string text, float maxWidth)
	{
		bool wasActive = mesh.gameObject.active;
		mesh.gameObject.active = true;

		string[] words = text.Split(new char[]{' '});
		float width = 0;
		string line = string.Empty;
		string wrappedLines = string.Empty;

		for(int i=0; i<words.Length; i++){
			width=ts.GetTextWidth(line+words[i]);
			// The check measures the line without the new word's trailing space, and line.Length>0
			// keeps the first word from ever starting with an empty line.
			if(width>maxWidth && line.Length>0){
				wrappedLines+=line+"\n";
				// A single word wider than maxWidth still gets its own line.
				line=words[i]+" ";
			}else{
				line+=words[i]+" ";
			}
		}
		wrappedLines+=line;
		
		mesh.text=wrappedLines;

		if(!wasActive)
		{
			mesh.gameObject.active = false;
		}
	}


}
