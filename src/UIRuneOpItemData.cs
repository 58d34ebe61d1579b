using System.Collections.Generic;

/// <summary>
/// One opponent of the rune robbery: who he is, his heroes (tipDatas), and what beating him
/// gives (an item when isItemReward).
/// </summary>
public class UIRuneOpItemData
{
    public int index;
    public long opSummonerId;
    public string opSummonerName;
    public string opSummonerIcon;
    public string opSummonerLevel;
    public string opSummonerFight;
    public List<RuneTipInfo> tipDatas = new List<RuneTipInfo>();

    public bool isItemReward;
    public bool isClipReward;
    public string itemId;
    public string rewardIcon;
    public string rewardName;
    public string rewardNum;
    public string frameBorderName;
}
