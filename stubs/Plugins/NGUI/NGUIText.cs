// Replacement for the NGUI library, written from the game's calls: NGUIText, the text helpers of the
// labels: colour/markup symbols ([ff0000], [-], [b]...), stripping them, and measuring and wrapping
// text from a simple per-character width (a bitmap font's advance when it has the glyph, else a
// full em for wide (CJK) characters and half an em for the others).
using System.Text;
using UnityEngine;

public static class NGUIText
{
	public enum Alignment { Automatic, Left, Center, Right, Justified }

	public enum SymbolStyle { None, Normal, Colored }

	// settings of the label being processed (set by UILabel before measuring)
	public static UIFont bitmapFont;
	public static Font dynamicFont;
	public static int fontSize = 16;
	public static float fontScale = 1f;
	public static float pixelDensity = 1f;
	public static FontStyle fontStyle = FontStyle.Normal;
	public static Alignment alignment = Alignment.Left;
	public static Color tint = Color.white;
	public static int rectWidth = 1000000;
	public static int rectHeight = 1000000;
	public static int regionWidth = 1000000;
	public static int regionHeight = 1000000;
	public static int maxLines = 0;
	public static bool gradient = false;
	public static bool encoding = false;
	public static float spacingX = 0f;
	public static float spacingY = 0f;
	public static SymbolStyle symbolStyle = SymbolStyle.Normal;
	public static int finalSize = 0;
	public static float finalSpacingX = 0f;
	public static float finalLineHeight = 0f;
	public static float baseline = 0f;
	public static bool useSymbols = false;

	/// <summary>Derives the final values from the settings above.</summary>
	public static void Update()
	{
		finalSize = Mathf.RoundToInt(fontSize / pixelDensity);
		finalSpacingX = spacingX * fontScale;
		finalLineHeight = (fontSize + spacingY) * fontScale;
		useSymbols = (bitmapFont != null && bitmapFont.hasSymbols) && encoding && symbolStyle != SymbolStyle.None;
	}

	/// <summary>Width of one character (plus kerning against prev), in the label's units.</summary>
	public static float GetGlyphWidth(int ch, int prev)
	{
		if (bitmapFont != null && !bitmapFont.isDynamic && bitmapFont.bmFont != null && bitmapFont.bmFont.isValid)
		{
			BMGlyph bmg = bitmapFont.bmFont.GetGlyph(ch);
			if (bmg != null)
			{
				int adv = bmg.advance;
				if (prev != 0) adv += bmg.GetKerning(prev);
				return adv * fontScale;
			}
		}
		if (ch == '\n') return 0f;
		return (IsWide(ch) ? fontSize : fontSize * 0.5f) * fontScale;
	}

	static bool IsWide(int ch)
	{
		return ch >= 0x1100 && (ch <= 0x115F || (ch >= 0x2E80 && ch <= 0xA4CF) || (ch >= 0xAC00 && ch <= 0xD7A3)
			|| (ch >= 0xF900 && ch <= 0xFAFF) || (ch >= 0xFE30 && ch <= 0xFE4F) || (ch >= 0xFF00 && ch <= 0xFF60) || (ch >= 0xFFE0 && ch <= 0xFFE6));
	}

	// ---- markup symbols

	static bool IsHex(char ch)
	{
		return (ch >= '0' && ch <= '9') || (ch >= 'a' && ch <= 'f') || (ch >= 'A' && ch <= 'F');
	}

	/// <summary>Length of the markup tag starting at index (0 when there is none there).</summary>
	public static int SymbolLength(string text, int index)
	{
		int length = text.Length;
		if (index + 2 >= length || text[index] != '[') return 0;
		if (text[index + 2] == ']')
		{
			char c = text[index + 1];
			if (c == '-' || c == 'b' || c == 'i' || c == 'u' || c == 's' || c == 'c') return 3;
			return 0;
		}
		if (index + 3 < length && text[index + 3] == ']')
		{
			string s = text.Substring(index, 4);
			if (s == "[/b]" || s == "[/i]" || s == "[/u]" || s == "[/s]" || s == "[/c]") return 4;
			if (IsHex(text[index + 1]) && IsHex(text[index + 2])) return 4; // [aa] alpha
			return 0;
		}
		if (index + 4 < length && text[index + 4] == ']')
		{
			string s = text.Substring(index, 5);
			if (s == "[sub]" || s == "[sup]" || s == "[url") return 5;
		}
		if (index + 5 < length && text[index + 5] == ']')
		{
			string s = text.Substring(index, 6);
			if (s == "[/sub]" || s == "[/sup]" || s == "[/url]") return 6;
		}
		if (index + 7 < length && text[index + 7] == ']')
		{
			for (int i = 1; i < 7; ++i) if (!IsHex(text[index + i])) return 0;
			return 8;
		}
		if (index + 9 < length && text[index + 9] == ']')
		{
			for (int i = 1; i < 9; ++i) if (!IsHex(text[index + i])) return 0;
			return 10;
		}
		if (index + 5 < length && text.Substring(index, 5) == "[url=")
		{
			int closing = text.IndexOf(']', index + 5);
			if (closing != -1) return closing - index + 1;
		}
		return 0;
	}

	/// <summary>The text without its markup tags.</summary>
	public static string StripSymbols(string text)
	{
		if (text == null) return null;
		StringBuilder sb = null;
		for (int i = 0; i < text.Length; )
		{
			int len = (text[i] == '[') ? SymbolLength(text, i) : 0;
			if (len > 0)
			{
				if (sb == null) sb = new StringBuilder(text, 0, i, text.Length);
				i += len;
				continue;
			}
			if (sb != null) sb.Append(text[i]);
			++i;
		}
		return sb != null ? sb.ToString() : text;
	}

	// ---- measuring and wrapping

	/// <summary>Printed size of the text with the current settings (lines split at '\n').</summary>
	public static Vector2 CalculatePrintedSize(string text)
	{
		Vector2 v = Vector2.zero;
		if (string.IsNullOrEmpty(text)) return v;
		if (encoding) text = StripSymbols(text);
		float x = 0f, maxX = 0f;
		int lines = 1;
		int prev = 0;
		for (int i = 0; i < text.Length; ++i)
		{
			char ch = text[i];
			if (ch == '\n')
			{
				if (x > maxX) maxX = x;
				x = 0f;
				++lines;
				prev = 0;
				continue;
			}
			if (ch < ' ') { prev = 0; continue; }
			x += GetGlyphWidth(ch, prev) + finalSpacingX;
			prev = ch;
		}
		if (x > maxX) maxX = x;
		v.x = maxX;
		v.y = lines * finalLineHeight - spacingY * fontScale;
		if (v.y < 0f) v.y = 0f;
		return v;
	}

	public static bool WrapText(string text, out string finalText) { return WrapText(text, out finalText, false); }

	/// <summary>Breaks the text into lines that fit regionWidth (at spaces, or anywhere in wide text), at
	/// most maxLines and regionHeight; false when the text had to be cut.</summary>
	public static bool WrapText(string text, out string finalText, bool keepCharCount)
	{
		if (regionWidth < 1 || regionHeight < 1 || finalLineHeight < 1f)
		{
			finalText = "";
			return false;
		}
		if (string.IsNullOrEmpty(text)) text = " ";
		float height = (maxLines > 0) ? Mathf.Min(regionHeight, finalLineHeight * maxLines) : regionHeight;
		int maxLineCount = (maxLines > 0) ? maxLines : 1000000;
		maxLineCount = Mathf.FloorToInt(Mathf.Min(maxLineCount, height / finalLineHeight) + 0.01f);
		if (maxLineCount == 0)
		{
			finalText = "";
			return false;
		}

		StringBuilder sb = new StringBuilder();
		StringBuilder line = new StringBuilder();
		int lineCount = 1;
		float x = 0f;
		int lastSpace = -1;
		int prev = 0;
		bool fits = true;
		int i = 0;
		for (; i < text.Length; ++i)
		{
			char ch = text[i];
			if (ch == '\n')
			{
				if (lineCount == maxLineCount) { fits = false; break; }
				sb.Append(line.ToString().TrimEnd(' ')).Append('\n');
				line.Length = 0;
				x = 0f; lastSpace = -1; prev = 0;
				++lineCount;
				continue;
			}
			if (encoding && ch == '[')
			{
				int len = SymbolLength(text, i);
				if (len > 0)
				{
					line.Append(text, i, len);
					i += len - 1;
					continue;
				}
			}
			float w = GetGlyphWidth(ch, prev) + finalSpacingX;
			if (x + w > regionWidth && line.Length > 0)
			{
				if (lineCount == maxLineCount) { fits = false; break; }
				string rest = "";
				if (ch == ' ') { }
				else if (lastSpace > 0 && !IsWide(ch))
				{
					rest = line.ToString(lastSpace + 1, line.Length - lastSpace - 1);
					line.Length = lastSpace;
				}
				sb.Append(line.ToString().TrimEnd(' ')).Append('\n');
				line.Length = 0;
				line.Append(rest);
				++lineCount;
				prev = 0;
				lastSpace = -1;
				x = 0f;
				for (int r = 0; r < rest.Length; ++r) { x += GetGlyphWidth(rest[r], prev) + finalSpacingX; prev = rest[r]; }
				if (ch == ' ') continue;
				w = GetGlyphWidth(ch, prev) + finalSpacingX;
			}
			if (ch == ' ') lastSpace = line.Length;
			line.Append(ch);
			x += w;
			prev = ch;
		}
		sb.Append(line.ToString());
		finalText = sb.ToString();
		return fits && i >= text.Length;
	}
}
