using System.Collections.Generic;

/// <summary>
/// The rune robbery screen's state (module 31 command 6): fights left of the daily maximum, times
/// bought of the buy limit, the price of a refresh, the opponents, and the player's own fight
/// value.
/// </summary>
public class UIWarStudioRuneInfosData
{
    public int leftCount;
    public int maxCount;
    public int haveBuyNum;
    public int buyLimit;
    public string refPriceId;
    public string myFightNum;
    public List<UIRuneOpItemData> opItemDatas = new List<UIRuneOpItemData>();
}
