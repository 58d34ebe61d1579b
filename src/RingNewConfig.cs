/*
 * Loads the ring configuration from three CSV tables in Init and serves lookups from static
 * collections. The grade table fills two lists that share an index (prototypes and total ring
 * counts), the buy table maps a purchase number to its cost, and the mail table fills the rank
 * reward list. Lookups take a 0-based index, so callers pass a grade id minus 1. The data classes
 * after it hold client state parsed from server JSON: RingNewDataInfo keeps counts, the selection,
 * the page list and the battle records. RingNewPlayerBase derives dates and medal rates from a
 * prototype and computes accrued rewards and countdowns, and RingNewPlayerData adds the owner's
 * fields.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class RingNewConfig
{
    /// <summary>
    /// Rings per list page; ParseRingList rejects any page whose ring array has a different length.
    /// </summary>
    public const int PageNumCount = 8;
    public const string medal_id = "30212";//奖章id
    /// <summary>
    /// Filled together with s_ringTypeNumCount in Init, so index i in one list matches index i in
    /// the other.
    /// </summary>
    static List<RingNewTypePrototype> s_ringTypePrototype = new List<RingNewTypePrototype>();
    static List<int> s_ringTypeNumCount = new List<int>();
    /// <summary>
    /// Maps the n-th purchase to its cost; buy numbers that are not present cost 0.
    /// </summary>
    static Dictionary<int, int> s_buyTimeSpendDict = new Dictionary<int, int>();
    public static List<RingNewReward> m_ringRewardList = new List<RingNewReward>();
    public static RingNewTypePrototype GetRingType(int index)
    {
        // An out-of-range index logs an error and returns a blank prototype rather than null, so
        // callers always get an object with default fields.
        if (index >= 0 && index < s_ringTypePrototype.Count)
        {
            return s_ringTypePrototype[index];
        }
        Debuger.LogError("没有定义该类型擂台，index=" + index);
        return new RingNewTypePrototype();
    }
    public static string GetRingTypeName(int index)
    {
        return GetRingType(index).m_ringTypeName;
    }
    public static int TypeCnt
    {
        get { return s_ringTypePrototype.Count; }
    }
    public static int GetBuyTimeSpend(int buyTime)
    {
        int spend = 0;
        // TryGetValue leaves spend at 0 when the key is missing, so an unknown purchase number
        // costs 0.
        s_buyTimeSpendDict.TryGetValue(buyTime, out spend);
        return spend;
    }
    //某个类型最大的名次数量
    public static int GetTypeMaxNumCount(int index)
    {
        // Returns 0 for an index outside the loaded grades.
        if (index >= 0 && index < s_ringTypeNumCount.Count)
        {
            return s_ringTypeNumCount[index];
        }
        return 0;
    }

    public static int GetTypePageCount(int index)
    {
        if (index >= 0 && index < s_ringTypeNumCount.Count)
        {
            int totalNum = s_ringTypeNumCount[index];
            // Uses integer division, so 16 rings give 2 pages and 20 rings also give 2; an unknown
            // index returns 1.
            return totalNum / PageNumCount;
        }
        return 1;
    }

    public static int GetMedalNum(string rewardId)
    {
        // Adds up the counts of every item in the reward whose id equals medal_id; a missing
        // reward gives 0.
        RewardData.Reward mReward = RewardData.GetRewardAutoFillByID(rewardId);
        if (mReward == null)
        {
            return 0;
        }

        int totalMedal = 0;
        foreach (RewardData.ItemData item in mReward.itemsList)
        {
            if (item.itemId == medal_id)
            {
                totalMedal += item.itemCnt;
            }
        }

        return totalMedal;
    }
    public static void Init()
    {
        // Clears the tables first, so calling Init again replaces the data instead of appending to
        // it.
        s_ringTypePrototype.Clear();
        s_ringTypeNumCount.Clear();
        Csv.CsvReader reader = new Csv.CsvReader();
        reader.LoadURL("Data/Config/ring/RingGrade.csv", ',', false, true);
        int x = 0;
        RingNewTypePrototype type = null;
        for (int y = 0; y < reader.getYCount(); y++)
        {
            // x moves forward one column per read, so the order of these reads must match the
            // column order in the CSV file.
            x = 0;
            type = new RingNewTypePrototype();
            type.m_ringTypeId = reader.getStr(y, x++);
            type.m_ringTypeName = reader.getStr(y, x++);
            type.m_ringTypeNum = reader.getInt(y, x++, 16);
            type.m_rewardIdPerMin = reader.getStr(y, x++);
            type.m_occupyTime = reader.getFloat(y, x++, 8);
            type.m_protectTime = reader.getFloat(y, x++, 10);
            float a = reader.getFloat(y, x++, 10);
            // The table stores percentages, so 10 becomes 0.1 and 80 becomes 0.8.
            type.m_robRate = a / 100.0f;
            a = reader.getFloat(y, x++, 80);
            type.m_beRobRate = a / 100.0f;
            s_ringTypeNumCount.Add(type.m_ringTypeNum);
            s_ringTypePrototype.Add(type);
        }
        s_buyTimeSpendDict.Clear();
        reader.LoadURL("Data/Config/ring/BuyNeedItem.csv", ',', false, true);
        for (int i = 0; i < reader.getYCount(); i++)
        {
            x = 0;
            int buyTime = reader.getInt(i, x++, -1);
            // Rows whose buy number reads as -1 are logged and skipped.
            if (buyTime == -1)
            {
                Debuger.LogError("擂台赛买次数表没有填次数");
                continue;
            }
            // When a buy number repeats, the first row wins and later rows are ignored.
            if (s_buyTimeSpendDict.ContainsKey(buyTime))
            {
                continue;
            }
            int cost = 0;
            // The cost is the second "|" field of the column, so "x|50" gives 50; fewer than two
            // fields or a non-numeric value gives 0.
            string[] strs = reader.getStr(i, x++).Split('|');
            if (strs.Length < 2
                || !int.TryParse(strs[1], out cost))
            {
                cost = 0;
            }
            s_buyTimeSpendDict.Add(buyTime, cost);
        }
        m_ringRewardList.Clear();
        RingNewReward mRingRewardInfo = null;
        reader.LoadURL("Data/Config/ring/RingRankMail.csv", ',', false, true);
        for (int i = 0; i < reader.getYCount(); i++)
        {
            x = 0;
            mRingRewardInfo = new RingNewReward();
            mRingRewardInfo.id = reader.getInt(i, x++, 0);
            mRingRewardInfo.m_dowmNum = reader.getInt(i, x++, 0);
            mRingRewardInfo.m_upNum = reader.getInt(i, x++, 0);
            mRingRewardInfo.m_rewardId = reader.getStr(i, x++);
            m_ringRewardList.Add(mRingRewardInfo);
        }
    }
};

public class RingNewTypePrototype
{
    public string m_ringTypeId;//擂台类型ID， 
    public string m_ringTypeName;//类型名
    public int m_ringTypeNum;//总名次
    public string m_rewardIdPerMin;//每分钟获得奖励ID
    public float m_occupyTime;//占领时间，单位H
    public float m_protectTime;//保护时间，占领时间过半可占领时还可设置的时间，单位H
    public float m_robRate;//抢占他人百分比
    public float m_beRobRate;//被别人抢占的百分比
}
public class RingNewReward
{
	public  int id;
	public  int m_dowmNum;
	public  int m_upNum;
	public  string m_rewardId;
}
public class RingNewDataInfo
{
    public int m_maxPKTime;//每日最大挑战次数
    public int m_canPKTime;//当前剩余挑战次数
    public int m_hasBuyTime;//当前已将购买次数

    /// <summary>
    /// -1 means no new record; a value above 0 means there are new records, and the timer callback
    /// sets it to 1.
    /// </summary>
    public int m_hasNewHistoryRecord = -1;
    public int m_myStateHasChange = -1;//玩家擂台信息 1:变为空闲
    public RingNewPlayerDetail m_myRingData;
    public int m_curSelectType;
    public int m_curSelectPageNum;
    public List<RingNewPlayerData> m_pageRingList = new List<RingNewPlayerData>();
    public bool m_hasEmptyRing;
    public RingNewPlayerDetail m_curSelectRingData;
    public List<RingBattleRecordItem> m_battleRecords = new List<RingBattleRecordItem>();

    public RingNewDataInfo()
    {
        m_hasNewHistoryRecord = -1;
        m_myStateHasChange = -1;
        m_myRingData = new RingNewPlayerDetail();
    }
    public bool CanBuyPKTime()
    {
        // Buying is allowed while the bought count is below the VIP-based limit; for example, 2
        // bought against a limit of 3 returns true.
        if (m_hasBuyTime < VipConfig.GetMyVipType(VipConfig.Type.LeitaiActivityBuyCnt))
            return true;
        return false;
    }
    public string GetBuyTimeTips()
    {
        string str = string.Empty;
        // Both texts quote the cost of the next purchase, m_hasBuyTime + 1; the out-of-attempts
        // text also gets a fixed count of 1.
        if (m_canPKTime == 0)
            str = string.Format(ClientCodeMessage.GetText("arena_1_9"),
            RingNewConfig.GetBuyTimeSpend(m_hasBuyTime + 1), 1, m_hasBuyTime, VipConfig.GetMyVipType(VipConfig.Type.LeitaiActivityBuyCnt));
        else
            str = ClientCodeMessage.GetText("ring_buyChallengeTimeTips",
                RingNewConfig.GetBuyTimeSpend(m_hasBuyTime + 1), m_hasBuyTime, VipConfig.GetMyVipType(VipConfig.Type.LeitaiActivityBuyCnt));
        return str;
    }
    public void ParsePKTime(JSONObject jObj,bool ishave=false)
    {
        m_maxPKTime = jObj.getInt("canPKLimit");
        m_canPKTime = jObj.getInt("canPKTime");
        m_hasBuyTime = jObj.getInt("haveBuyTime");
        // Only the login push passes true, and it is the only path that reads changeStatus and
        // updates the indicator.
        if (ishave )
        {
            m_myStateHasChange = jObj.getInt("changeStatus");
            if (HasNewHistory())
            {
                UIArenaIndictorManager.Instance.UpdateRingIndictorState(true);
            }
            else
            {
                UIArenaIndictorManager.Instance.UpdateRingIndictorState(false);
            }
        }
    }
    //主界面带进来的信息
    public void ParseMyRingData(JSONObject jObj, bool isHaveUpdata = false)
    {
        ParsePKTime(jObj, isHaveUpdata);
        m_myRingData.ParseRingJson(jObj);
        // The ring fields come from the server, while the owner fields are filled in locally from
        // the current summoner.
        m_myRingData.m_playerId = GameData.instance.summoner.id.dbid;
        m_myRingData.m_playerName = GameData.instance.summoner.name;
        m_myRingData.m_playerIcon = GameData.instance.summoner.iconId;
        m_myRingData.m_playerFight = GameData.instance.summoner.GetTeamCapacity();
        m_myRingData.SetHeroList(GameData.instance.summoner.GetBattleRoleData());
    }
    public bool IsMyRingEmpty()
    {
        if (m_myRingData.m_ringType == 0 || m_myRingData.m_ringNum == 0)
            return true;
        return false;
    }
    public bool HasNewHistory()
    {
        if (m_hasNewHistoryRecord > 0 || m_myStateHasChange > 0)
        {
            return true;
        }
        return false;
    }
    public void OpenRingListPanel(bool changeType,bool isOpenPanel)
    {
        UIRingNewListPanel.Open(m_curSelectType, m_curSelectPageNum, m_pageRingList, changeType, isOpenPanel);
    }
    public bool ParseRingList(JSONObject jObj)
    {
        // When gradeId is 0, the method returns false and leaves all state unchanged.
        int type = jObj.getInt("gradeId");
        if (type == 0)
        {
            return false;
        }
        m_curSelectType = jObj.getInt("gradeId");
        m_curSelectPageNum = jObj.getInt("page");
        m_hasEmptyRing = jObj.getBoolean("haveEmpty");
        JSONArray jArray = jObj.getJSONArray("ringList");
        // A wrong ring count returns false after type, page and haveEmpty have already been
        // updated, but the old page list is kept.
        if (jArray.length() != RingNewConfig.PageNumCount)
        {
            Debuger.LogError("接收到的擂台页面数量不正确，当前擂台数=" + jArray.length());
            return false;
        }
        m_pageRingList.Clear();

        for (int i = 0; i < jArray.length(); i++)
        {
            JSONObject jdetail = jArray.getJSONObject(i);
            RingNewPlayerData playerData = new RingNewPlayerData();
            playerData.ParseRingJson(jdetail);
            playerData.ParsePlayerJson(jdetail);
            m_pageRingList.Add(playerData);
        }
        return true;

    }
    //解析擂台战报信息
    public void ParseBattleRecordList(JSONArray jArray)
    {
        m_battleRecords.Clear();
        if (jArray.length() > 0)
        {
            RingBattleRecordItem rbaItem;
            for (int i = 0; i < jArray.length(); ++i)
            {
                rbaItem = new RingBattleRecordItem();
                rbaItem.ParseRecordData(jArray.getJSONObject(i));
                m_battleRecords.Add(rbaItem);
            }
        }
        // Sorts newest first, using CompareTime.
        m_battleRecords.Sort(CompareTime);
        UIRingNewHistoryPanel.Open(m_battleRecords);
    }
    /// <summary>
    /// Orders records by battle time in descending order: a later time returns -1, so it sorts
    /// earlier.
    /// </summary>
    int CompareTime(RingBattleRecordItem item, RingBattleRecordItem itemTwo)
    {
        if (item.m_battleTime > itemTwo.m_battleTime)
        {
            return -1;
        }
        if (item.m_battleTime < itemTwo.m_battleTime)
        {
            return 1;
        }
        return 0;
    }
};

public class RingNewPlayerBase
{
    public int m_ringType;
    public int m_ringNum;
    public int m_state;
    public long m_occupyEndTime;
    public long m_protectEndTime;
    public RingNewTypePrototype m_typePrototype;
    public DateTime m_startDate;
    public DateTime m_occupyEndDate;
    public DateTime m_protectEndData;
    public int m_rewardIdPerMin;
    public void ParseRingJson(JSONObject jObj)
    {
        m_ringType = jObj.getInt("gradeId");
        m_ringNum = jObj.getInt("ringNum");
        m_state = jObj.getInt("status");
        m_occupyEndTime = jObj.getLong("ocupyEndTime");
        m_protectEndTime = jObj.getLong("protectEndTime");

        // The server's Java-style times are turned into DateTime values for the countdown and
        // reward math.
        m_occupyEndDate = UIHelper.JavaTicks2DateTime(m_occupyEndTime);
        m_protectEndData = UIHelper.JavaTicks2DateTime(m_protectEndTime);
        SetRingType(m_ringType);
    }
    public void SetRingType(int type)
    {
        m_ringType = type;
        // When the type is 0, m_typePrototype keeps whatever value it held before, which
        // SetRingType then uses in the check below.
        m_rewardIdPerMin = 0;
        if (m_ringType > 0)
        {
            m_typePrototype = RingNewConfig.GetRingType(m_ringType - 1);
        }
        if (m_typePrototype != null)
        {
            m_rewardIdPerMin = RingNewConfig.GetMedalNum(m_typePrototype.m_rewardIdPerMin);
            // The start time is the end time minus the occupy hours; an end of 20:00 with 8 hours
            // gives a start of 12:00.
            m_startDate = m_occupyEndDate.AddHours(-m_typePrototype.m_occupyTime);
        }
        else
        {
            m_startDate = m_occupyEndDate;
        }
    }
    //获得当前占领奖励，分钟计算
    public int GetCurReward()
    {
        if (m_state == (int)MYRINGSTATE.EMPTY)
            return 0;
        // The elapsed minutes are truncated before multiplying: 90.5 minutes at 3 medals per
        // minute gives 270.
        TimeSpan timeLeft = ServerTimeSynch.GetServerTime() - m_startDate;
        if (timeLeft.Ticks > 0)
        {
            //1分钟 获得的碎片 财富或勇士币
            return (int)timeLeft.TotalMinutes * m_rewardIdPerMin;
        }
        return 0;
    }
    public int GetBeRobReward()
    {
        if (m_state == (int)MYRINGSTATE.EMPTY)
            return 0;
        if (m_typePrototype != null)
        {
            // Rounds down: a be-robbed rate of 0.8 on 275 gives 220.
            return (int)(m_typePrototype.m_beRobRate * GetCurReward());
        }
        return 0;
    }
    public string GetProtectShowTime()
    {
        // Shows the time left as hh:mm:ss, and 00:00:00 once protection has ended.
        TimeSpan timeLeft = m_protectEndData - ServerTimeSynch.GetServerTime();
        if (timeLeft.Ticks > 0)
        {
            return string.Format("{0:00}:{1:00}:{2:00}", timeLeft.Hours, timeLeft.Minutes, timeLeft.Seconds);
        }
        return "00:00:00";
    }
    public string GetOccupyShowTime()
    {
        TimeSpan timeLeft = m_occupyEndDate - ServerTimeSynch.GetServerTime();
        if (timeLeft.Ticks > 0)
        {
            return string.Format("{0:00}:{1:00}:{2:00}", timeLeft.Hours, timeLeft.Minutes, timeLeft.Seconds);
        }
        return "00:00:00";
    }
    //是否在保护期
    public bool IsOnProtect()
    {
        // True while the protection end time is still later than the current server time.
        if (m_protectEndData.Ticks > ServerTimeSynch.GetServerTime().Ticks)
        {
            return true;
        }
        return false;
    }
};

public class RingNewPlayerData : RingNewPlayerBase
{
    public long m_playerId;
    public string m_playerName;
    public string m_playerIcon;
    public int m_playerFight;
    //判断是不是自己的擂台
    public bool IsMe()
    {
        // Compares the ring's owner id with the local summoner's database id.
        if (m_playerId == GameData.instance.summoner.id.dbid)
            return true;
        return false;
    }
    //服务器发过来的玩家简易信息
    public void ParsePlayerJson(JSONObject jObj)
    {
        // The owner id is read from the "owner" key, and IsMe compares it with the local player's
        // id.
        m_playerId = jObj.getLong("owner");
        m_playerName = jObj.getString("name");
        m_playerIcon = jObj.getString("iconId");
        m_playerFight = jObj.getInt("fight");
    }
};
