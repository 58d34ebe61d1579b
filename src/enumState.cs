
/// <summary>
/// Buy button state: can buy, sold out.
/// </summary>
public enum enumState
{
    normal,
    sellout,
}
