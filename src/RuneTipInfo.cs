/// <summary>
/// One hero of a rune robbery opponent: the hero, its fight value and its icon.
/// </summary>
public class RuneTipInfo
{
    public string heroId;
    public string fightValue;
    public string imageName;
}
