/// <summary>
/// Module of the exchange (duihuan) commands.
/// </summary>
public enum HeroType
{
    Hero_3 = 53,
}
