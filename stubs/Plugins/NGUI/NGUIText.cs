// Replacement for the NGUI library, written from the game's calls: NGUIText, the text measuring the
// labels and the game's font cache share. A character is as wide as a bitmap font's advance for it
// (plus kerning), else a full em for wide (CJK) characters and half an em for the others. It also
// knows the inline markup tags ([ff0000], [-], [b], [url=..]...) and strips them.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class NGUIText
{
	public enum Alignment { Automatic, Left, Center, Right, Justified }

	public enum SymbolStyle { None, Normal, Colored }

	// the font measured with, set by the caller before measuring
	public static UIFont bitmapFont;
	public static Font dynamicFont;
	public static int fontSize = 16;
	public static float fontScale = 1f;
	public static FontStyle fontStyle = FontStyle.Normal;

	static readonly HashSet<string> namedTags = new HashSet<string>
	{
		"-", "b", "i", "u", "s", "c", "sub", "sup", "/b", "/i", "/u", "/s", "/c", "/sub", "/sup", "/url"
	};

	/// <summary>Advance of ch after prev (0: none), in the caller's units.</summary>
	public static float GetGlyphWidth(int ch, int prev)
	{
		BMFont bm = bitmapFont != null && !bitmapFont.isDynamic ? bitmapFont.bmFont : null;
		BMGlyph g = bm != null && bm.isValid ? bm.GetGlyph(ch) : null;
		if (g != null) return (g.advance + (prev != 0 ? g.GetKerning(prev) : 0)) * fontScale;
		if (ch == '\n') return 0f;
		return (IsWide(ch) ? fontSize : fontSize * 0.5f) * fontScale;
	}

	/// <summary>Characters printed a full em wide: Hangul, CJK, full-width forms.</summary>
	internal static bool IsWide(int ch)
	{
		return (ch >= 0x1100 && ch <= 0x115F) || (ch >= 0x2E80 && ch <= 0xA4CF) || (ch >= 0xAC00 && ch <= 0xD7A3)
			|| (ch >= 0xF900 && ch <= 0xFAFF) || (ch >= 0xFE30 && ch <= 0xFE4F) || (ch >= 0xFF00 && ch <= 0xFF60) || (ch >= 0xFFE0 && ch <= 0xFFE6);
	}

	/// <summary>Length of the markup tag at index, or 0 when there is none there.</summary>
	static int TagLength(string text, int index)
	{
		if (text[index] != '[') return 0;
		int close = text.IndexOf(']', index + 1);
		if (close < 0) return 0;
		string tag = text.Substring(index + 1, close - index - 1);
		bool known = namedTags.Contains(tag) || tag.StartsWith("url=")
			|| ((tag.Length == 2 || tag.Length == 6 || tag.Length == 8) && IsHex(tag));
		return known ? close - index + 1 : 0;
	}

	static bool IsHex(string s)
	{
		foreach (char c in s)
			if (!System.Uri.IsHexDigit(c)) return false;
		return true;
	}

	/// <summary>The text without its markup tags.</summary>
	public static string StripSymbols(string text)
	{
		if (string.IsNullOrEmpty(text) || text.IndexOf('[') < 0) return text;
		StringBuilder sb = new StringBuilder(text.Length);
		for (int i = 0; i < text.Length; ++i)
		{
			int tag = TagLength(text, i);
			if (tag > 0) i += tag - 1;
			else sb.Append(text[i]);
		}
		return sb.ToString();
	}

	/// <summary>Size of the text as printed: lines broken at '\n' and, when wrapWidth > 0, before a
	/// line grows wider (at its last space, or anywhere next to wide characters); at most maxLines
	/// lines when maxLines > 0. Empty text is one empty line.</summary>
	internal static Vector2 Measure(string text, float wrapWidth, int maxLines, float spacingX, float spacingY, bool markup)
	{
		if (text == null) text = "";
		else if (markup) text = StripSymbols(text);
		float gap = spacingX * fontScale;
		float widest = 0f, x = 0f, spaceFrom = -1f, spaceTo = 0f;
		int lines = 1, prev = 0;
		foreach (char ch in text)
		{
			if (ch == '\n') { widest = Mathf.Max(widest, x); x = 0f; spaceFrom = -1f; prev = 0; ++lines; continue; }
			if (ch < ' ') { prev = 0; continue; }
			float w = GetGlyphWidth(ch, prev) + gap;
			if (wrapWidth > 0f && x > 0f && x + w > wrapWidth && ch != ' ')
			{
				++lines;
				if (spaceFrom > 0f && !IsWide(ch))
				{
					// the word after the last space moves down with this character
					widest = Mathf.Max(widest, spaceFrom);
					x -= spaceTo;
				}
				else
				{
					widest = Mathf.Max(widest, x);
					x = 0f;
				}
				spaceFrom = -1f;
			}
			if (ch == ' ') { spaceFrom = x; spaceTo = x + w; }
			x += w;
			prev = ch;
		}
		widest = Mathf.Max(widest, x);
		if (maxLines > 0) lines = Mathf.Min(lines, maxLines);
		return new Vector2(widest, lines * (fontSize + spacingY) * fontScale - spacingY * fontScale);
	}
}
