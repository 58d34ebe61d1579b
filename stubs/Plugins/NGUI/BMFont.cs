// Replacement for the NGUI library, written from the game's calls: BMFont, the metrics of a bitmap
// font (its nominal size, baseline, texture size, atlas sprite) and its glyphs by character code.
// Read() takes them from the game's packed font file, right after the font's uv rectangle.
using System.Collections.Generic;
using System.IO;

[System.Serializable]
public class BMFont
{
	[UnityEngine.SerializeField] int size = 16;
	[UnityEngine.SerializeField] int baseline;
	[UnityEngine.SerializeField] int textureWidth;
	[UnityEngine.SerializeField] int textureHeight;
	[UnityEngine.SerializeField] string sprite;
	[UnityEngine.SerializeField] List<BMGlyph> glyphList = new List<BMGlyph>();

	Dictionary<int, BMGlyph> byCode;

	public bool isValid { get { return glyphList.Count != 0; } }
	public int charSize { get { return size; } }
	public string spriteName { get { return sprite; } set { sprite = value; } }

	/// <summary>The glyph of a character code, or null when the font lacks it.</summary>
	public BMGlyph GetGlyph(int index)
	{
		if (byCode == null)
		{
			byCode = new Dictionary<int, BMGlyph>();
			foreach (BMGlyph g in glyphList) byCode[g.index] = g;
		}
		BMGlyph found;
		return byCode.TryGetValue(index, out found) ? found : null;
	}

	/// <summary>Packed layout: size, baseline, texture width, texture height (Int32), the sprite name,
	/// an Int32 glyph count; per glyph its code (Int32), x, y, width, height, offsetX, offsetY,
	/// advance, channel (Int16), then an Int32 count of kerning pairs (previous char, amount: Int32).</summary>
	public void Read(BinaryReader br)
	{
		size = br.ReadInt32();
		baseline = br.ReadInt32();
		textureWidth = br.ReadInt32();
		textureHeight = br.ReadInt32();
		sprite = br.ReadString();
		int count = br.ReadInt32();
		glyphList = new List<BMGlyph>(count);
		byCode = null;
		while (count-- > 0)
		{
			BMGlyph g = new BMGlyph();
			g.index = br.ReadInt32();
			g.x = br.ReadInt16();
			g.y = br.ReadInt16();
			g.width = br.ReadInt16();
			g.height = br.ReadInt16();
			g.offsetX = br.ReadInt16();
			g.offsetY = br.ReadInt16();
			g.advance = br.ReadInt16();
			g.channel = br.ReadInt16();
			for (int pairs = br.ReadInt32(); pairs > 0; --pairs)
			{
				int previous = br.ReadInt32();
				g.SetKerning(previous, br.ReadInt32());
			}
			glyphList.Add(g);
		}
	}
}
