
/// <summary>
/// Reward state of an activity item: not reached (a new item's, as the level and online gifts start
/// before the server's data marks them), already taken, can be taken, waiting for its cooldown.
/// </summary>
public enum UIActivityGetState
{
    noneGet,
    hasGet,
    canGet,
    cdGet,
}
