// Replacement for the NGUI library, written from the game's calls: UIFont, a font asset of the game:
// either dynamic (a Font with a style and a default size) or a bitmap font (BMFont glyphs on a sprite
// of an atlas, and its symbols). The game's font loader fills it through the real_* members.
using System.Collections.Generic;
using UnityEngine;

public class UIFont : MonoBehaviour
{
	/// <summary>A character's measures as the game's rich-text code reads them, in pixels of the
	/// font's default size.</summary>
	public class GlyphMetrics
	{
		public float width;
		public float horizBearingX;
	}

	public class Glyph
	{
		public int code;
		public GlyphMetrics metrics = new GlyphMetrics();
	}

	/// <summary>The font's characters by code, measured once: a bitmap font's glyph (null when the
	/// font lacks it), otherwise a full em for wide (CJK) characters and half an em for the others.</summary>
	public class GlyphSet
	{
		readonly UIFont owner;
		readonly Dictionary<int, Glyph> measured = new Dictionary<int, Glyph>();

		internal GlyphSet(UIFont owner) { this.owner = owner; }

		public Glyph Find(int ch)
		{
			Glyph g;
			if (measured.TryGetValue(ch, out g)) return g;
			if (ch < ' ' && ch != '\t') return null;
			g = new Glyph { code = ch };
			BMFont bm = owner.isDynamic ? null : owner.bmFont;
			if (bm != null && bm.isValid)
			{
				BMGlyph bg = bm.GetGlyph(ch);
				if (bg == null) return null;
				g.metrics.width = bg.width;
				g.metrics.horizBearingX = bg.offsetX;
			}
			else g.metrics.width = NGUIText.IsWide(ch) ? owner.defaultSize : owner.defaultSize * 0.5f;
			measured[ch] = g;
			return g;
		}
	}

	[SerializeField] UIAtlas atlasRef;
	[SerializeField] BMFont bitmap = new BMFont();
	[SerializeField] List<BMSymbol> symbolList = new List<BMSymbol>();
	[SerializeField] Font fontLibrary;
	[SerializeField] FontStyle fontLibraryStyle = FontStyle.Normal;
	[SerializeField] int dynamicSize = 16;
	[SerializeField] Rect bitmapUV = new Rect(0f, 0f, 1f, 1f);

	[System.NonSerialized] GlyphSet glyphCache;

	public GlyphSet glyphs { get { return glyphCache ?? (glyphCache = new GlyphSet(this)); } }

	public BMFont bmFont { get { return bitmap; } }
	public List<BMSymbol> symbols { get { return symbolList; } }

	public bool isDynamic { get { return fontLibrary != null; } }

	public Font dynamicFont
	{
		get { return fontLibrary; }
		set { fontLibrary = value; glyphCache = null; }
	}

	public FontStyle dynamicFontStyle { get { return fontLibraryStyle; } }

	/// <summary>The size the font is drawn at: a bitmap font's own size, else the set size.</summary>
	public int defaultSize
	{
		get { return !isDynamic && bitmap.isValid ? bitmap.charSize : dynamicSize; }
		set { dynamicSize = value; glyphCache = null; }
	}

	public UIAtlas atlas
	{
		get { return atlasRef; }
		set { atlasRef = value; }
	}

	/// <summary>Name of the atlas sprite holding a bitmap font's characters.</summary>
	public string spriteName
	{
		get { return bitmap.spriteName; }
		set { bitmap.spriteName = value; }
	}

	public Material material
	{
		get
		{
			if (atlasRef != null) return atlasRef.spriteMaterial;
			return fontLibrary != null ? fontLibrary.material : null;
		}
	}

	// ---- what the font loader sets
	public UIAtlas real_atlas { set { atlasRef = value; } }
	public Font real_fontlib { set { dynamicFont = value; } }
	public FontStyle real_dynamicFontStyle { set { fontLibraryStyle = value; } }
	public Rect real_uvRect { set { bitmapUV = value; } }
}
