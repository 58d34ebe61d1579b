
/// <summary>
/// State of the player's own ring.
/// </summary>
public enum MYRINGSTATE
{
    EMPTY = 0,
}
