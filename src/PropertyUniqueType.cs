/// <summary>
/// The kinds of unlock condition of the skill level events (SkillLevelEventPrototypeNew).
/// </summary>
public enum PropertyUniqueType
{
    SkillLevel = 1,
}
