/*
 * Lays out a string as a row of pooled letter sprites, one per non-space character, chosen by
 * fontStyle. SetText grows the letter list as needed and hides the surplus. It places each letter
 * along x, optionally wrapping at whole words. Then it moves the object to a viewport or
 * relative-sprite anchor and shifts every child so the text is aligned. OnDisable clears the text
 * and OnEnable restores it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TextSprite : MonoBehaviour
{
	public bool compensateForiPhone5= false;
	public string text = string.Empty;
	public ScreenPosition screenPosition = ScreenPosition.CENTER;
	public Vector3 viewportOffset = Vector3.zero;
	public float worldPixelRatio = 0.15f;
	public Alignment align = Alignment.CENTER;
	public float spaceWidth = 8f;
	public float maxWidth = 1f;
	public float lineSpacing = 1f;
	public SpriteRoot relative;
	public FontStyle fontStyle;
	public Type T;
	/// <summary>
	/// A positive value delays the first SetText by that many Update frames; Update sets it to -1
	/// once it has fired.
	/// </summary>
	public int framesToWait;
	public float letterSpacing;
	public bool wordWrap;
	public bool debug;
	public bool overrideLayer = false;
	public bool fixedSpacing = false;
	public float fixedWidth = 10f;
	public bool useObjectPosition = false;

	private Color color = Color.white;
	private List<IFontSprite> letters = new List<IFontSprite>();
	private bool disabled = false;
	private string disabledText = string.Empty;
	
	private void Start()
	{
		if (text != string.Empty && framesToWait == 0)
			SetText(text);
	}

	private void Update()
	{
		if (framesToWait > 0)
			framesToWait--;
		else if (framesToWait == 0)
		{
			SetText(text);
			framesToWait = -1;
		}
	}

	public void SetColor(Color c)
	{
		for (int i = 0; i < letters.Count; i++)
			letters[i].Sprite.SetColor(c);
		color = c;
	}
	
	public void SetText(string text)
	{
		this.text = text;
		// Letters are reused across calls. Extra ones are only deactivated, never released, so the
		// list keeps its largest size.
		if (letters.Count < CountSpaceless(text))
		{
			int newLetters = CountSpaceless(text) - letters.Count;
			for (int i = 0; i < newLetters; i++)
			{
				switch(fontStyle)
				{
					case FontStyle.GAME:
						letters.Add(FontSprite.Create().GetComponent<FontSprite>());
						break;
					case FontStyle.SHOP:
						letters.Add(ShopFontSprite.Create().GetComponent<ShopFontSprite>());
						break;
					case FontStyle.SCORE:
						letters.Add(ScoreFontSprite.Create().GetComponent<ScoreFontSprite>());
						break;
					case FontStyle.MINIGAME:
						letters.Add(MinigameFontSprite.Create().GetComponent<MinigameFontSprite>());
						break;
				}
			}
		}
		else if (letters.Count > CountSpaceless(text))
			for (int i = CountSpaceless(text); i < letters.Count; i++)
				letters[i].gameObject.active = false;
		
		float maxWidthP = 0;
		float curWidthP = 0;
		float height = 0;
		float curHeightOffset = 0;
		
		int letterIndex = 0;
		int wordWrapLetterIndex;
		int wordWrapLetterIndexLetters;
		for (int i = 0; i < text.Length; i++)
		{
			char tempC = text[i];
			
			// Spaces use no sprite; they only advance the pen by spaceWidth, which is why
			// letterIndex counts only non-space characters.
			if (tempC.Equals(' '))
				curWidthP += spaceWidth;
			else
			{
				letters[letterIndex].gameObject.active = true;
				letters[letterIndex].gameObject.renderer.enabled = true;
				letters[letterIndex].Sprite.SetColor(color);
				letters[letterIndex].SetLetter(text[i]);
				letters[letterIndex].Transform.parent = transform;
				// The width factor is scaled down only when the flag is set and the screen is 1136
				// pixels tall.
				if (compensateForiPhone5 && Screen.height == 1136)
					letters[letterIndex].Sprite.worldPixelRatio = worldPixelRatio * 0.845f;
				else
					letters[letterIndex].Sprite.worldPixelRatio = worldPixelRatio;
				letters[letterIndex].Sprite.CalcSize();
				if (i == 0)
					height = letters[letterIndex].Sprite.height;
				// Each letter is centred on its slot. With widths 2 then 3 and letterSpacing 1,
				// the first sits at x=1 and the pen moves to 3; the second sits at 4.5 and the pen
				// ends at 7.
				if (fixedSpacing	)
					letters[letterIndex].Transform.localPosition = Vector3.right 
					* (curWidthP + fixedWidth * 0.5f)
					- Vector3.up * curHeightOffset;
				else
					letters[letterIndex].Transform.localPosition = Vector3.right 
					* (curWidthP + letters[letterIndex].Sprite.width * 0.5f)
					- Vector3.up * curHeightOffset;
				if (fixedSpacing)
					curWidthP += fixedWidth + letterSpacing;
				else
					curWidthP += letters[letterIndex].Sprite.width + letterSpacing;
				letterIndex++;
			}
			
			// On overflow, the widest line is recorded and the pen moves down a line. Both indices
			// then step back to the last space, so the loop lays out the overflowing word again on
			// the new line. If no space exists, the indices are restored and layout continues
			// unwrapped.
			if (wordWrap)
				if (curWidthP > maxWidth)
				{
					if (curWidthP > maxWidthP)
						maxWidthP = curWidthP;
					curWidthP = 0;
					curHeightOffset += lineSpacing;
					wordWrapLetterIndex = i;
					wordWrapLetterIndexLetters = letterIndex;
					while (true)
					{
						char tempC2 = text[i];
						if (tempC2.Equals(' '))
							break;
						i--;
						letterIndex--;
						if (i < 0)
						{
							i = wordWrapLetterIndex;
							letterIndex = wordWrapLetterIndexLetters;
							break;
						}
					}
				}
		}
		// Without a wrap, the only line's width is the text width.
		if (maxWidthP == 0)
			maxWidthP = curWidthP;
		// Height is the first character's height plus one lineSpacing for each wrap; it stays 0 if
		// the text begins with a space.
		height += curHeightOffset;
		
		Vector3 offset = Vector3.zero;
		Vector3 targetPos = transform.position;
		if (!useObjectPosition)
		{
			switch (screenPosition)
			{
				case ScreenPosition.CENTER:
					if (relative)
						targetPos = RelativePosition(viewportOffset + Vector3.one * 0.5f);
					else
						targetPos = HudManager.UICamera.ViewportToWorldPoint(viewportOffset + Vector3.one * 0.5f);
					targetPos.z = transform.position.z;
					// Each anchor first shifts the text left by half its width so it is centred on
					// the anchor. The top anchors also shift it down by half the height, and the
					// bottom anchor shifts it up.
					offset = - Vector3.right * maxWidthP * 0.5f;
					break;
				case ScreenPosition.TOPLEFT:
					if (relative)
						targetPos = RelativePosition(viewportOffset + new Vector3(0, 1, 0));
					else
						targetPos = HudManager.UICamera.ViewportToWorldPoint(viewportOffset + new Vector3(0, 1, 0));
					targetPos.z = transform.position.z;
					offset = - Vector3.right * maxWidthP * 0.5f - Vector3.up * height * 0.5f;
					break;
				case ScreenPosition.TOPRIGHT:
					if (relative)
						targetPos = RelativePosition(viewportOffset + new Vector3(1, 1, 0));
					else
						targetPos = HudManager.UICamera.ViewportToWorldPoint(viewportOffset + new Vector3(1, 1, 0));
					targetPos.z = transform.position.z;
					offset = - Vector3.right * maxWidthP * 0.5f - Vector3.up * height * 0.5f;
					break;
				case ScreenPosition.BOTTOMRIGHT:
					if (relative)
						targetPos = RelativePosition(viewportOffset + new Vector3(1, 0, 0));
					else
						targetPos = HudManager.UICamera.ViewportToWorldPoint(viewportOffset + new Vector3(1, 0, 0));
					targetPos.z = transform.position.z;
					offset = - Vector3.right * maxWidthP * 0.5f + Vector3.up * height * 0.5f;
					break;
				case ScreenPosition.RIGHT:
					if (relative)
						targetPos = RelativePosition(viewportOffset + new Vector3(1, 0.5f, 0));
					else
						targetPos = HudManager.UICamera.ViewportToWorldPoint(viewportOffset + new Vector3(1, 0.5f, 0));
					targetPos.z = transform.position.z;
					offset = - Vector3.right * maxWidthP * 0.5f;
					break;
				case ScreenPosition.LEFT:
					if (relative)
						targetPos = RelativePosition(viewportOffset + new Vector3(0, 0.5f, 0));
					else
						targetPos = HudManager.UICamera.ViewportToWorldPoint(viewportOffset + new Vector3(0, 0.5f, 0));
					targetPos.z = transform.position.z;
					offset = - Vector3.right * maxWidthP * 0.5f;
					break;
			}
		}

		switch(align)
		{
			case Alignment.CENTER:
				if(useObjectPosition)
					offset += - Vector3.right * curWidthP * 0.5f;
				break;
			case Alignment.LEFT:
				if(!useObjectPosition)
					offset += Vector3.right * maxWidthP * 0.5f;
				break;
			case Alignment.RIGHT:
				if(useObjectPosition)
					offset += - Vector3.right * curWidthP;
				else
					offset += - Vector3.right * maxWidthP * 0.5f;
				break;
		}
		
		transform.position = targetPos;
		// The offset is applied in world space to every child, including all parented letters.
		foreach (Transform t in transform)
			t.Translate(offset, Space.World);
		SetColor(color);
	}
	
	private int CountSpaceless(string str)
	{
		int count = 0;
		for (int i = 0; i < str.Length; i++)
			if (str[i] != ' ')
				count++;
		return count;
	}
	
	private Vector3 RelativePosition(Vector3 screenSpace)
	{
		if (!relative)
			return screenSpace;
		Vector3 pos = Vector3.zero;
		// Maps 0 to 1 across the relative sprite. With its centre at x=10 and width 4, an input x
		// of 0.5 gives 10-2+2=10. A y of 1 gives its top edge.
		pos.x = relative.transform.position.x - relative.width * 0.5f + screenSpace.x * relative.width;
		pos.y = relative.transform.position.y + relative.height * 0.5f - (1f - screenSpace.y) * relative.height;
		return pos;
	}
	
	void OnDisable()
	{
		// The flag stops a second disable from overwriting the saved text with the empty string.
		if (!disabled)
		{
			disabled = true;
			disabledText = text;
			SetText(string.Empty);
		}
	}
	
	void OnEnable()
	{
		if (disabled)
		{
			disabled = false;
			SetText(disabledText);
		}
	}
}
