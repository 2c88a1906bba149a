using UnityEngine;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// A font drawn from a sprite sheet: a glyph element per character with its code and its
/// rectangle on the sheet.
/// </summary>
public class BitmapFont
{
	public class GlyphData
	{
		public int charCode;
		public Rect texCoords;
	}

	private Dictionary<int, GlyphData> glyphs = new Dictionary<int, GlyphData>();

	public BitmapFont(TextAsset file)
	{
		XmlDocument doc = new XmlDocument();
		doc.LoadXml(file.text);
		foreach (XmlElement glyph in doc.GetElementsByTagName("glyph"))
		{
			GlyphData data = new GlyphData();
			data.charCode = System.Convert.ToInt32(glyph.GetAttribute("code"));
			data.texCoords = new Rect(System.Convert.ToSingle(glyph.GetAttribute("x")), System.Convert.ToSingle(glyph.GetAttribute("y")),
				System.Convert.ToSingle(glyph.GetAttribute("width")), System.Convert.ToSingle(glyph.GetAttribute("height")));
			glyphs[data.charCode] = data;
		}
	}

	/// <summary>
	/// A character the font lacks is drawn as a space.
	/// </summary>
	public GlyphData GetGlyphData(char c)
	{
		GlyphData data;
		if (glyphs.TryGetValue(c, out data))
		{
			return data;
		}
		return glyphs[' '];
	}
}
