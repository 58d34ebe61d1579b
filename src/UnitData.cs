/// <summary>
/// Attribute index of the maximum hp (see ATTRIBUTEINDEX).
/// </summary>
public static class UnitData
{
    public const int ATTR_HP = (int)ATTRIBUTEINDEX.HP;
}
