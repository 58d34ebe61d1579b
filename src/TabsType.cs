
/// <summary>
/// Tabs of the hero info screen.
/// </summary>
public enum TabsType
{
    Equip,
    Skill,
    FightSprit,
    Stage,
}
