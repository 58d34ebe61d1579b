/// <summary>
/// The currency of a price in the guild config (the Money index: coin 0, diamond 1).
/// </summary>
public enum EPriceType
{
    PriceCoin = 0,     // Money.GOLD
    PriceDiamond1 = 1, // Money.RMB
}
