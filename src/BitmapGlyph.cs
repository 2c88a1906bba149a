/*
 * Draws one character of a bitmap font as a sprite, taking its pixel rectangle from the font's
 * glyph data and converting it to UV coordinates. Recycling hides and unhides the sprite rather
 * than destroying it.
 */
using UnityEngine;

public class BitmapGlyph : RecyclableBehavior {
	
	bool initialized = false;
	public BitmapFont.GlyphData glyphData;
	
	public void Setup(BitmapFont font, char c)
	{
		if(font == null) {
			Debug.Log("ERROR: Cannot create a BitmapGlyph from a null font.");
			return;
		}
		
		glyphData = font.GetGlyphData(c);
		name = "Bitmap Glyph: ''" + glyphData.charCode + "''";
		
		mySprite = BitmapFontManager.spriteManager.AddSprite(
			gameObject,
			glyphData.texCoords.width,
			glyphData.texCoords.height,
			BitmapFontManager.spriteManager.PixelCoordToUVCoord((int)glyphData.texCoords.x, (int)glyphData.texCoords.y),
			BitmapFontManager.spriteManager.PixelSpaceToUVSpace((int)glyphData.texCoords.width, (int)glyphData.texCoords.height),
			false
		);
	}
	
	public override void OnRevived()
	{
		mySprite.hidden = false;
		base.OnRevived();
	}
	
	public override void OnKilled()
	{
		// Setup may have returned early on a null font, leaving no sprite to hide.
		if(mySprite != null) {
			mySprite.hidden = true;
		}
		
		base.OnKilled();
	}
	
}
