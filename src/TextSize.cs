using System.Collections;
using UnityEngine;


/// <summary>
/// Calculates the text width in world coords from any given text.
/// </summary>
public class TextSize{
	private Hashtable charWidths;
	private TextMesh textMesh;
	private Renderer renderer;
	
	/// <summary>
	/// Constructor. 
	/// Initialize the text size from any textmesh object.
	/// Register the spaces width.
	/// </summary>
	/// <param name="tm">
	/// A <see cref="TextMesh"/>
	/// </param>
	public TextSize(TextMesh tm){
		this.textMesh=tm;
		this.renderer=tm.renderer;
		this.charWidths=new Hashtable();
		
		MeasureSpace();
	}
	
	/// <summary>
	/// Determines the widths of a space and of the letter 'a' and registers them.
	/// </summary>
	private void MeasureSpace(){
		// The mesh text is changed for measurement, so it is saved here and put back afterwards.
		string content=textMesh.text;
		textMesh.text="a";
		float abox = renderer.bounds.size.x;
		textMesh.text="a a";
		float space = renderer.bounds.size.x - 2*abox;
		
		charWidths.Add(' ', space);
		charWidths.Add('a', abox);
		
		textMesh.text=content;
	}
	
	/// <summary>
	/// Returns the text width from any given text.
	/// </summary>
	/// <param name="s">
	/// A <see cref="System.String"/>
	/// </param>
	/// <returns>
	/// A <see cref="System.Single"/>
	/// </returns>
	public float GetTextWidth(string s){
		// Each character's width is cached after its first measurement; kerning between pairs is
		// ignored.
		char[] chars=s.ToCharArray();
		float totalWidth=0f;
		char c;
		string content=textMesh.text;
		
		for(int i=0; i<chars.Length; i++){
			c=chars[i];
			if(charWidths.ContainsKey(c)){
				totalWidth+=(float)charWidths[c];
			}else{

				// Measuring a new character rewrites the mesh text, which is restored after the
				// loop.
				textMesh.text=string.Empty+c;
				float xLen = renderer.bounds.size.x;
				charWidths.Add(c, xLen);
				totalWidth+=xLen;
				}
		}
		textMesh.text=content;
		return totalWidth;
	}
	
	/// <summary>
	/// Returns the width of the current text.
	/// </summary>
	/// <value>
	/// A <see cref="System.Single"/>
	/// </value>
	public float width{
		get {return GetTextWidth(textMesh.text);}
	}
	
	/// <summary>
	/// Returns the height value from the renderer bounds.
	/// </summary>
	/// <value>
	/// A <see cref="System.Single"/>
	/// </value>
	public float height{
		get{return renderer.bounds.size.y;}
	}
}
