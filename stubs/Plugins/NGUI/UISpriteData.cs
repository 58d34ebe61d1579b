// Replacement for the NGUI library, written from the game's calls: UISpriteData, where one sprite sits
// in its atlas texture (x, y, width, height in pixels, y counted from the top), the slice borders and
// the transparent padding trimmed away around it. The atlas loader fills it from the packed file.
[System.Serializable]
public class UISpriteData
{
	public string name = "Sprite";
	public int x, y, width, height;
	public int borderLeft, borderRight, borderTop, borderBottom;
	public int paddingLeft, paddingRight, paddingTop, paddingBottom;

	public bool hasBorder { get { return borderLeft != 0 || borderRight != 0 || borderTop != 0 || borderBottom != 0; } }
}
