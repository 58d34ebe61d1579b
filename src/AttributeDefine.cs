/// <summary>
/// Holds one row of the attribute definition table: id, name, category, sort order and UI texts.
/// </summary>
public class AttributeDefine
{
    public enum Type
    {
        BaseType,
        DetailType,
        MP,
        Other,
        All,
    }

    public int id;
    public string name;
    public Type type;
    public int sortid;
    public string uiValueText;
    public int uiType;
    public string uiRateText;
}
