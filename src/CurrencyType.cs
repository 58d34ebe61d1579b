/// <summary>
/// A currency as its Money index.
/// </summary>
public enum CurrencyType
{
    JINBI = 0,   // Money.GOLD
    ZUANSHI = 1, // Money.RMB
}
