
/// <summary>
/// Plain data for one item quality level: ids, display name, color, frame, fragment tag and two
/// factors that default to 1.
/// </summary>
public class ItemQuality
{
    public int qualityid;
    public int colorid;
    public string qualityname = string.Empty;
    public string colorData = string.Empty;
    public string itemFrame;
    public float qualityFix = 1.0f;
    public float zhandouliqualityFix = 1.0f;

    public string suipianTag;
}
