
/// <summary>
/// States of the box button, passed to UIItemEx.SetState: closed and clickable, opening, opened.
/// </summary>
public enum BoxState
{
    Click = 0,
    GetGift,
    GetResult,
}
