/// <summary>
/// A currency as its Money index.
/// </summary>
public enum CurrencyType
{
    JINBI = Money.GOLD,
    ZUANSHI = Money.RMB,
}
