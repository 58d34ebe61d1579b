/// <summary>
/// Attribute index of the maximum mp (see ATTRIBUTEINDEX).
/// </summary>
public static class AttributeType
{
    public const int MaxMP = (int)ATTRIBUTEINDEX.MP;
}
