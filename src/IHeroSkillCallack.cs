/// <summary>
/// One callback that opens a skill tip for an index and ID.
/// </summary>
public interface IHeroSkillCallack
{
    void OpenSkillTips(int index, string ID);
}
