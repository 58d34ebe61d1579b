/// <summary>
/// Names four button actions: put on, take off, and their try forms.
/// </summary>
public enum BtnType
{
    PUT_ON = 0,
    TAKE_OFF = 1,
    TRY_PUT_ON = 2,
    TRY_TAKE_OFF = 3,
}
