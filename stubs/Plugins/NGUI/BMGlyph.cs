// Replacement for the NGUI library, written from the game's calls: BMGlyph, one character of a bitmap
// font: its place in the texture, offsets, advance and kerning against the previous character.
using System.Collections.Generic;

[System.Serializable]
public class BMGlyph
{
	public int index;
	public int x;
	public int y;
	public int width;
	public int height;
	public int offsetX;
	public int offsetY;
	public int advance;
	public int channel;
	/// <summary>Pairs of (previous character, amount).</summary>
	public List<int> kerning;

	public int GetKerning(int previousChar)
	{
		if (kerning != null && previousChar != 0)
			for (int i = 0, imax = kerning.Count; i + 1 < imax; i += 2)
				if (kerning[i] == previousChar) return kerning[i + 1];
		return 0;
	}

	public void SetKerning(int previousChar, int amount)
	{
		if (kerning == null) kerning = new List<int>();
		for (int i = 0; i + 1 < kerning.Count; i += 2)
		{
			if (kerning[i] == previousChar)
			{
				kerning[i + 1] = amount;
				return;
			}
		}
		kerning.Add(previousChar);
		kerning.Add(amount);
	}

	public void Trim(int xMin, int yMin, int xMax, int yMax)
	{
		int x1 = x + width;
		int y1 = y + height;
		if (x < xMin) { int offset = xMin - x; x += offset; width -= offset; offsetX += offset; }
		if (y < yMin) { int offset = yMin - y; y += offset; height -= offset; offsetY += offset; }
		if (x1 > xMax) width -= x1 - xMax;
		if (y1 > yMax) height -= y1 - yMax;
	}
}
