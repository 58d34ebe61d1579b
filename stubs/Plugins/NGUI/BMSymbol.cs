// Replacement for the NGUI library, written from the game's calls: BMSymbol, a character sequence of a
// bitmap font shown as an atlas sprite (an emoticon).
[System.Serializable]
public class BMSymbol
{
	public string sequence;
	public string spriteName;

	public int length { get { return sequence != null ? sequence.Length : 0; } }
}
