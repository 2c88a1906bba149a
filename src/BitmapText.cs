/*
 * Holds a line of text as a recyclable group of glyph objects built by BitmapFontManager.DrawText.
 * Each SetText call kills the previous glyphs before building new ones, and killing the group
 * clears its text.
 */
using UnityEngine;
using System.Collections.Generic;

public class BitmapText : RecyclableGroup {
	
	protected List<BitmapGlyph> glyphs;
	protected string text;
	private BitmapFont curFont;
	
	// Create or update the text
	public virtual void SetText(string text, BitmapFont font, int offsetX, int offsetY, Color color, bool center)
	{
		
		ClearText();
		
		// Empty or null text leaves the group cleared, while the font stored by an earlier call is
		// kept.
		if(text == string.Empty || text == null) {
			// Removing the text
			return;
		}
		
		glyphs = BitmapFontManager.DrawText(text, font, offsetX, offsetY, color, center);
		foreach(BitmapGlyph b in glyphs)
			AddMember(b);
		
		curFont = font;
		this.text = text;
		name = "Bitmap Text: " + text;
		
	}
	
	public void ClearText()
	{
		
		if(glyphs != null) {
			foreach(BitmapGlyph b in glyphs) {
				b.Kill();
			}
			glyphs.Clear();
		}
		
		text = string.Empty;
		name = "Bitmap Text: ''''";
	}
	
	public override void OnKilled()
	{
		ClearText();
		base.OnKilled();
	}
	
	public BitmapFont GetFont()
	{
		return curFont;
	}
	
	public string GetText()
	{
		return text;
	}
	
}
