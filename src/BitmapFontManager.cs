using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Lays out sprite text: one recycled glyph ("glyph") per character, side by side.
/// </summary>
public class BitmapFontManager : MonoBehaviour
{
	public static SpriteManager spriteManager;
	private static BitmapFont defaultFont;

	public SpriteManager fontSpriteManager;
	public TextAsset defaultFontData;

	void Awake()
	{
		spriteManager = fontSpriteManager;
		defaultFont = new BitmapFont(defaultFontData);
	}

	public static BitmapFont GetDefaultPlatformFont()
	{
		return defaultFont;
	}

	/// <summary>
	/// Glyphs from (x, y) rightward, or centred on x, in the colour.
	/// </summary>
	public static List<BitmapGlyph> DrawText(string text, BitmapFont font, int x, int y, Color color, bool center)
	{
		List<BitmapGlyph> glyphs = new List<BitmapGlyph>();
		float width = 0;
		foreach (char c in text)
		{
			width += font.GetGlyphData(c).texCoords.width;
		}
		float left = center ? x - width / 2 : x;
		foreach (char c in text)
		{
			BitmapGlyph glyph = Recycler.RecyclePrefab("glyph") as BitmapGlyph;
			glyph.Setup(font, c);
			float glyphWidth = glyph.glyphData.texCoords.width;
			glyph.transform.position = new Vector3(left + glyphWidth / 2, glyph.transform.position.y, y);
			glyph.mySprite.SetColor(color);
			glyph.Revive();
			left += glyphWidth;
			glyphs.Add(glyph);
		}
		return glyphs;
	}
}
