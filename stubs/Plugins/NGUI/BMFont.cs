// Replacement for the NGUI library, written from the game's calls: BMFont, a bitmap font's metrics:
// size, baseline, texture size and its glyphs by character code. Read() loads it from the game's packed
// font file.
using System.Collections.Generic;
using System.IO;

[System.Serializable]
public class BMFont
{
	[UnityEngine.HideInInspector][UnityEngine.SerializeField] int mSize = 16;
	[UnityEngine.HideInInspector][UnityEngine.SerializeField] int mBase = 0;
	[UnityEngine.HideInInspector][UnityEngine.SerializeField] int mWidth = 0;
	[UnityEngine.HideInInspector][UnityEngine.SerializeField] int mHeight = 0;
	[UnityEngine.HideInInspector][UnityEngine.SerializeField] string mSpriteName;
	[UnityEngine.HideInInspector][UnityEngine.SerializeField] List<BMGlyph> mSaved = new List<BMGlyph>();

	Dictionary<int, BMGlyph> mDict = new Dictionary<int, BMGlyph>();

	public bool isValid { get { return mSaved.Count > 0; } }
	public int charSize { get { return mSize; } set { mSize = value; } }
	public int baseOffset { get { return mBase; } set { mBase = value; } }
	public int texWidth { get { return mWidth; } set { mWidth = value; } }
	public int texHeight { get { return mHeight; } set { mHeight = value; } }
	public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }
	public List<BMGlyph> glyphs { get { return mSaved; } }

	public BMGlyph GetGlyph(int index, bool createIfMissing)
	{
		BMGlyph glyph = null;
		if (mDict.Count == 0)
			for (int i = 0, imax = mSaved.Count; i < imax; ++i) mDict[mSaved[i].index] = mSaved[i];
		if (!mDict.TryGetValue(index, out glyph) && createIfMissing)
		{
			glyph = new BMGlyph();
			glyph.index = index;
			mSaved.Add(glyph);
			mDict[index] = glyph;
		}
		return glyph;
	}

	public BMGlyph GetGlyph(int index) { return GetGlyph(index, false); }

	public void Clear()
	{
		mDict.Clear();
		mSaved.Clear();
	}

	/// <summary>Reads the font from the pack: size, baseline, texture width and height (Int32), the
	/// sprite name, an Int32 glyph count, then per glyph its code (Int32), x, y, width, height, offsetX,
	/// offsetY, advance, channel (Int16) and an Int32 count of kerning pairs (Int32 previous, Int32 amount).</summary>
	public void Read(BinaryReader br)
	{
		Clear();
		mSize = br.ReadInt32();
		mBase = br.ReadInt32();
		mWidth = br.ReadInt32();
		mHeight = br.ReadInt32();
		mSpriteName = br.ReadString();
		int count = br.ReadInt32();
		mSaved.Capacity = count;
		for (int i = 0; i < count; ++i)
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
			int kerns = br.ReadInt32();
			for (int k = 0; k < kerns; ++k) g.SetKerning(br.ReadInt32(), br.ReadInt32());
			mSaved.Add(g);
		}
	}
}
