// Replacement for the NGUI library, written from the game's calls: BMGlyph, one character of a bitmap
// font: its cell in the texture, how far it is drawn from the pen, how far the pen then moves, and
// per-pair kerning against the character before it.
using System.Collections.Generic;

[System.Serializable]
public class BMGlyph
{
	public int index;
	public int x, y, width, height;
	public int offsetX, offsetY;
	public int advance;
	public int channel;

	Dictionary<int, int> kerningAfter;

	/// <summary>Extra advance when this character follows previousChar (0 when none is set).</summary>
	public int GetKerning(int previousChar)
	{
		int amount;
		return kerningAfter != null && kerningAfter.TryGetValue(previousChar, out amount) ? amount : 0;
	}

	public void SetKerning(int previousChar, int amount)
	{
		if (kerningAfter == null) kerningAfter = new Dictionary<int, int>();
		kerningAfter[previousChar] = amount;
	}
}
