/// <summary>
/// A plain data holder for one history entry: nothing here parses or derives values, and the
/// rewards are kept as a single string.
/// </summary>
public class RingNewHistoryItem
{
    public int m_state;
    public long m_playerId;
    public string m_playerName;
    public string m_playerIcon;
    public int m_playerLevel;
    public int m_playerFight;
    public long m_battleTime;
    public long m_occupyTime;
    public string m_rewardList;
    public RingNewHistoryItem()
    {
    }
}
