
/// <summary>
/// Two-state button look; the int values are passed to UIItemEx.SetState.
/// </summary>
public enum UIButtonState
{
    Normal = 0,
    Press = 1,
}
