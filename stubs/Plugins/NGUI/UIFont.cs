// Replacement for the NGUI library, written from the game's calls: UIFont, a font asset of the game:
// either a dynamic font (a Font library with style and size) or a bitmap font (BMFont glyphs drawn from
// an atlas sprite), with its symbols. The real_* members are what the game's font loader fills in.
using System.Collections.Generic;
using UnityEngine;

public class UIFont : MonoBehaviour
{
	/// <summary>A character's measures, as the game's rich-text code reads them.</summary>
	public class GlyphMetrics
	{
		public float width;
		public float height;
		public float horizBearingX;
		public float horizBearingY;
		public float horizAdvance;
	}

	public class Glyph
	{
		public int code;
		public GlyphMetrics metrics = new GlyphMetrics();
	}

	/// <summary>The font's characters by code: a bitmap font's glyph, else measures from the font size
	/// (a full em for wide characters, half an em for the others).</summary>
	public class GlyphSet
	{
		readonly UIFont mFont;
		readonly Dictionary<int, Glyph> mCache = new Dictionary<int, Glyph>();

		public GlyphSet(UIFont font) { mFont = font; }

		public void Clear() { mCache.Clear(); }

		public Glyph Find(int ch)
		{
			Glyph g;
			if (mCache.TryGetValue(ch, out g)) return g;
			if (ch < ' ' && ch != '\t') return null;
			g = new Glyph();
			g.code = ch;
			BMGlyph bmg = (!mFont.isDynamic && mFont.bmFont != null) ? mFont.bmFont.GetGlyph(ch) : null;
			if (bmg != null)
			{
				g.metrics.width = bmg.width;
				g.metrics.height = bmg.height;
				g.metrics.horizBearingX = bmg.offsetX;
				g.metrics.horizBearingY = mFont.bmFont.baseOffset - bmg.offsetY;
				g.metrics.horizAdvance = bmg.advance;
			}
			else
			{
				if (!mFont.isDynamic && mFont.bmFont != null && mFont.bmFont.isValid) return null;
				int size = mFont.defaultSize > 0 ? mFont.defaultSize : 16;
				bool wide = ch >= 0x2E80;
				g.metrics.width = wide ? size : size * 0.5f;
				g.metrics.height = size;
				g.metrics.horizBearingX = 0f;
				g.metrics.horizBearingY = size;
				g.metrics.horizAdvance = g.metrics.width;
			}
			mCache[ch] = g;
			return g;
		}
	}

	[HideInInspector][SerializeField] Material mMat;
	[HideInInspector][SerializeField] Rect mUVRect = new Rect(0f, 0f, 1f, 1f);
	[HideInInspector][SerializeField] BMFont mFont = new BMFont();
	[HideInInspector][SerializeField] UIAtlas mAtlas;
	[HideInInspector][SerializeField] UIFont mReplacement;
	[HideInInspector][SerializeField] List<BMSymbol> mSymbols = new List<BMSymbol>();
	[HideInInspector][SerializeField] Font mDynamicFont;
	[HideInInspector][SerializeField] int mDynamicFontSize = 16;
	[HideInInspector][SerializeField] FontStyle mDynamicFontStyle = FontStyle.Normal;

	[System.NonSerialized] GlyphSet mGlyphs;

	public GlyphSet glyphs { get { if (mGlyphs == null) mGlyphs = new GlyphSet(this); return mGlyphs; } }

	public BMFont bmFont
	{
		get { return (mReplacement != null) ? mReplacement.bmFont : mFont; }
		set { if (mReplacement != null) mReplacement.bmFont = value; else mFont = value; }
	}

	public int texWidth { get { return (mReplacement != null) ? mReplacement.texWidth : ((mFont != null) ? mFont.texWidth : 1); } }
	public int texHeight { get { return (mReplacement != null) ? mReplacement.texHeight : ((mFont != null) ? mFont.texHeight : 1); } }

	public bool hasSymbols { get { return (mReplacement != null) ? mReplacement.hasSymbols : (mSymbols != null && mSymbols.Count != 0); } }

	public List<BMSymbol> symbols { get { return (mReplacement != null) ? mReplacement.symbols : mSymbols; } }

	// ---- what the game's loader sets directly on this font (no replacement chain, no refresh)
	public UIAtlas real_atlas { get { return mAtlas; } set { mAtlas = value; MarkAsChanged(); } }
	public Font real_fontlib { get { return mDynamicFont; } set { mDynamicFont = value; MarkAsChanged(); } }
	public FontStyle real_dynamicFontStyle { get { return mDynamicFontStyle; } set { mDynamicFontStyle = value; } }
	public Rect real_uvRect { get { return mUVRect; } set { mUVRect = value; } }

	public UIAtlas atlas
	{
		get { return (mReplacement != null) ? mReplacement.atlas : mAtlas; }
		set
		{
			if (mReplacement != null) mReplacement.atlas = value;
			else if (mAtlas != value)
			{
				mAtlas = value;
				if (mAtlas != null) mMat = mAtlas.spriteMaterial;
				MarkAsChanged();
			}
		}
	}

	public Material material
	{
		get
		{
			if (mReplacement != null) return mReplacement.material;
			if (mAtlas != null) return mAtlas.spriteMaterial;
			if (mMat != null)
			{
				if (mDynamicFont != null && mMat != mDynamicFont.material) mMat.mainTexture = mDynamicFont.material != null ? mDynamicFont.material.mainTexture : null;
				return mMat;
			}
			if (mDynamicFont != null) return mDynamicFont.material;
			return null;
		}
		set
		{
			if (mReplacement != null) mReplacement.material = value;
			else if (mMat != value) { mMat = value; MarkAsChanged(); }
		}
	}

	public bool premultipliedAlpha { get { return (mReplacement != null) ? mReplacement.premultipliedAlpha : (mAtlas != null && mAtlas.premultipliedAlpha); } }

	public Texture2D texture
	{
		get
		{
			if (mReplacement != null) return mReplacement.texture;
			Material mat = material;
			return (mat != null) ? mat.mainTexture as Texture2D : null;
		}
	}

	public Rect uvRect
	{
		get
		{
			if (mReplacement != null) return mReplacement.uvRect;
			return (mAtlas != null && sprite != null) ? mUVRect : new Rect(0f, 0f, 1f, 1f);
		}
		set
		{
			if (mReplacement != null) mReplacement.uvRect = value;
			else if (sprite == null && mUVRect != value) { mUVRect = value; MarkAsChanged(); }
		}
	}

	public string spriteName
	{
		get { return (mReplacement != null) ? mReplacement.spriteName : mFont.spriteName; }
		set
		{
			if (mReplacement != null) mReplacement.spriteName = value;
			else if (mFont.spriteName != value) { mFont.spriteName = value; MarkAsChanged(); }
		}
	}

	public bool isValid { get { return mDynamicFont != null || mFont.isValid; } }

	public int defaultSize
	{
		get
		{
			if (mReplacement != null) return mReplacement.defaultSize;
			if (isDynamic || mFont == null || !mFont.isValid) return mDynamicFontSize;
			return mFont.charSize;
		}
		set
		{
			if (mReplacement != null) mReplacement.defaultSize = value;
			else mDynamicFontSize = value;
		}
	}

	public UISpriteData sprite
	{
		get
		{
			if (mReplacement != null) return mReplacement.sprite;
			return (mAtlas != null && !string.IsNullOrEmpty(mFont.spriteName)) ? mAtlas.GetSprite(mFont.spriteName) : null;
		}
	}

	public UIFont replacement
	{
		get { return mReplacement; }
		set
		{
			UIFont rep = value;
			if (rep == this) rep = null;
			if (mReplacement != rep)
			{
				if (rep != null && rep.replacement == this) rep.replacement = null;
				mReplacement = rep;
				MarkAsChanged();
			}
		}
	}

	public bool isDynamic { get { return (mReplacement != null) ? mReplacement.isDynamic : (mDynamicFont != null); } }

	public Font dynamicFont
	{
		get { return (mReplacement != null) ? mReplacement.dynamicFont : mDynamicFont; }
		set
		{
			if (mReplacement != null) mReplacement.dynamicFont = value;
			else if (mDynamicFont != value) { mDynamicFont = value; MarkAsChanged(); }
		}
	}

	public FontStyle dynamicFontStyle
	{
		get { return (mReplacement != null) ? mReplacement.dynamicFontStyle : mDynamicFontStyle; }
		set
		{
			if (mReplacement != null) mReplacement.dynamicFontStyle = value;
			else if (mDynamicFontStyle != value) { mDynamicFontStyle = value; MarkAsChanged(); }
		}
	}

	/// <summary>Clears the cached glyph measures and makes every label using this font work out its text again.</summary>
	public void MarkAsChanged()
	{
		if (mGlyphs != null) mGlyphs.Clear();
		UILabel[] labels = NGUITools.FindActive<UILabel>();
		for (int i = 0, imax = labels.Length; i < imax; ++i)
		{
			UILabel lbl = labels[i];
			if (lbl.enabled && NGUITools.GetActive(lbl.gameObject) && References(lbl.bitmapFont))
				lbl.MarkAsChanged();
		}
	}

	public bool References(UIFont font)
	{
		if (font == null) return false;
		if (font == this) return true;
		return (mReplacement != null) ? mReplacement.References(font) : false;
	}
}
