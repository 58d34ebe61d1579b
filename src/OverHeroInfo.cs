/// <summary>
/// Carries one hero's icon name, fight rate and fight value for display in a fight-result slot.
/// </summary>
public class OverHeroInfo
{
    public string hero_icon_name;
    public float hero_fight_rate;
    public int hero_fight_value;
}
