/// <summary>
/// Attribute index of the cooldown reduction (see ATTRIBUTEINDEX).
/// </summary>
public static class RoleAttributeEM
{
    public const int CDR = 14;
}
