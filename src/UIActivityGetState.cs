
/// <summary>
/// Reward state of an activity item: already taken, can be taken, not reached, waiting for its cooldown.
/// </summary>
public enum UIActivityGetState
{
    hasGet,
    canGet,
    noneGet,
    cdGet,
}
