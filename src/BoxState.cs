
/// <summary>
/// States of the box, passed to UIItemEx.SetState after Init's Normal (0): all balls clicked,
/// the gift given, the result shown (the close button closes in this state only).
/// </summary>
public enum BoxState
{
    Click = 1,
    GetGift,
    GetResult,
}
