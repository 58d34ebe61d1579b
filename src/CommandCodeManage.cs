/// <summary>
/// Module of the soul page commands.
/// </summary>
public enum CommandCodeManage
{
    Summoner = 43,
}
