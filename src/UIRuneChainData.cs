/// <summary>
/// Holds the rune chains the summoner owns and recomputes role attributes when they change. Chains
/// arrive as a JSON array of ids resolved through UIRuneChainInfo, and ids with no config row are
/// dropped. Init must run first, because it sets the summoner that attribute updates use.
/// </summary>
public class UIRuneChainData
{
    public class ChainIdAndNum
    {
        public string chainId;
        public int chainNum;
        public int chainStar;
    }
    public System.Collections.Generic.List<ChainIdAndNum> m_chainIdList = new System.Collections.Generic.List<ChainIdAndNum>();
    private SummonerData m_summoner;

    public void Init(SummonerData summoner, JSONArray dataArr)
    {
        m_summoner = summoner;
        InitArry(dataArr);
    }
    /// <summary>
    /// Clears and rebuilds the list, dropping unknown ids. isUpdata false skips the attribute
    /// recompute, as the upgrade reply does.
    /// </summary>
    public void InitArry(JSONArray dataArr, bool isUpdata = true)
    {
        ChainIdAndNum temp;

        m_chainIdList.Clear();
        for (int i = 0; i < dataArr.Count(); i++)
        {
            temp = new ChainIdAndNum();
            string id = dataArr.getString(i);
            temp.chainId = id;
            UIRuneChainInfo runeChainInfo = UIRuneChainInfo.GetInfoWithId(id);

            if (runeChainInfo != null)
            {
                temp.chainNum = runeChainInfo.m_num;
                temp.chainStar = runeChainInfo.m_star; 
                m_chainIdList.Add(temp);
            }
        }

        if (isUpdata)
        {
            UpdateTotalAttribute(false);
        }
    }

    public void UpdateTotalAttribute(bool showHint)
    {
        m_summoner.InitRoleAttribute(showHint);
    }

    /// <summary>
    /// True when an owned chain has the same size and an equal or higher star. Example: owning the
    /// 3-rune chain at star 4 counts the 3-rune chain at star 2 as owned. Null or unknown ids give
    /// false.
    /// </summary>
    public bool IsHaveChain(string id)
    {
        if (id == null)
        {
            return false;
        }
        UIRuneChainInfo info = UIRuneChainInfo.GetInfoWithId(id);
        if (info == null)
        {
            return false;
        }
        for (int i = 0; i < m_chainIdList.Count; i++)
        {
            if (m_chainIdList[i].chainNum == info.m_num && m_chainIdList[i].chainStar >= info.m_star)
                return true;
        }
        return false;
    }

    /// <summary>
    /// 获取符文链的总加成
    /// </summary>
    /// <returns></returns>
    public float GetRuneChainBattleBonusRate()
    {
        float finPro = 0f;

        for (int i = 0; i < m_chainIdList.Count; i++)
        {
            // Entries whose id is "0" add nothing; every other entry adds its configured fight
            // percent.
            if (m_chainIdList[i].chainId != "0")
            {
                UIRuneChainInfo info = UIRuneChainInfo.GetInfoWithId(m_chainIdList[i].chainId);
                finPro += info.m_fightPercent;
            }
        }
        return finPro;
    }

    /// <summary>
    /// An id already in the list returns at once, with no attribute update. Otherwise every entry
    /// of the same size takes the new id and star, or a new entry is added when none matches. Role
    /// attributes are then recomputed with a hint. Unknown ids change nothing.
    /// </summary>
    public void ChageHaveChain(string id)
    {
        UIRuneChainInfo chainInfo;
        ChainIdAndNum temp;
        bool isHave = false;

        chainInfo = UIRuneChainInfo.GetInfoWithId(id);
        if (chainInfo == null)
        {
            return;
        }
        for (int i = 0; i < m_chainIdList.Count; i++)
        {
            if (id == m_chainIdList[i].chainId)
            {
                return;
            }
            else if (chainInfo != null && chainInfo.m_num == m_chainIdList[i].chainNum)
            {
                // The id and star change; chainNum stays the same.
                m_chainIdList[i].chainId = id;
                m_chainIdList[i].chainStar = chainInfo.m_star;
                isHave = true;
            }
        }

        if (!isHave)
        {
            temp = new ChainIdAndNum();
            temp.chainId = id;
            temp.chainNum = chainInfo.m_num;
            temp.chainStar = chainInfo.m_star;
            m_chainIdList.Add(temp);
        }

        UpdateTotalAttribute(true);
    }
}
