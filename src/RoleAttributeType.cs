/// <summary>
/// Attribute indices read by the hp and mp recovery (see ATTRIBUTEINDEX).
/// </summary>
public static class RoleAttributeType
{
    public const int MaxHp = (int)ATTRIBUTEINDEX.HP;
    public const int MaxMp = (int)ATTRIBUTEINDEX.MP;
    public const int HpRecover = 19;
    public const int MpRecover = 20;
}
