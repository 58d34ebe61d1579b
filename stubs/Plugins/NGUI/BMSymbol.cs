// Replacement for the NGUI library, written from the game's calls: BMSymbol, a run of characters that
// a bitmap font shows as a sprite of its atlas (an emoticon). The font loader fills both fields.
[System.Serializable]
public class BMSymbol
{
	public string sequence;
	public string spriteName;
}
