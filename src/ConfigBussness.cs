/*
 * Loads business and activity settings once into a singleton. Init calls seven loaders in a fixed
 * order: the first reads key/value settings from ConfigBussness.csv, and the rest parse CSV tables
 * into private maps or into OperatingActivitiesAgent's buyLimiteDataList and fightCompareDataList.
 * Activity pages read the public fields and properties and use the map accessors, so those maps
 * are null until Init has run. Every table loader catches exceptions per row, logs the row's first
 * column and moves on, so one bad row does not stop the remaining rows from loading.
 */
using System;
using System.Collections.Generic;

public class ConfigBussness
{
    /// <summary>
    /// Created eagerly, and the constructor is private, so this is the only instance and all
    /// loaders write into it.
    /// </summary>
    public static ConfigBussness instance = new ConfigBussness ();
    public string spriteTaskRewardID;
    public bool isOpenSpriteTask;
    public bool isOpenShare;
    public string attentionRewardId;
    public string mysteryDetail;
    public string weekDesDetail;

    /// <summary>
    /// Setters are private; only loadTeamConfig assigns these values.
    /// </summary>
    public int investBuyNeedStone
    {
        private set;
        get;
    }
    public int investVIP
    {
        private set;
        get;
    }
    public int bindMobileReward
    {
        private set;
        get;
    }
    public float PaymentMaskCDTime
    {
        private set;
        get;
    }
    public bool isOpenAttention
    {
        private set;
        get;
    }

    /// <summary>
    /// Sum of the stone column over every accepted invest-reward row; duplicate days are not
    /// counted.
    /// </summary>
    public int totalInvestReward
    {
        private set;
        get;
    }
    public int mysteryBaseNum
    {
        private set;
        get;
    }
    public CronTime mysteryDate
    {
        private set;
        get;
    }
    public int mysteryLv
    {
        private set;
        get;
    }
    public int mysteryNoticeMaxNum
    {
        private set;
        get;
    }
    // 每日奖励列表
    private Dictionary<int, int> investRewardMap;

    // 每日喂食奖励
    public class FeedReward
    {
        public int count;
        public int hour;
        public int needDiamond;
        public string[] rewardDiamond;
    }
    /// <summary>
    /// Keyed by feed count; getFeedReward returns null for a count with no row.
    /// </summary>
    private Dictionary<int, FeedReward> feedRewardMap;
    // 全民投资
    private Dictionary<int, string> allPeopleGiftMap;
    //五星直接领奖
    public string fiveStar
    {
        private set;
        get;
    }
    public bool isOpenFiveStar
    {
        private set;
        get;
    }
    public string springDropContentText;
    // 双倍领取将活动map
    public Dictionary<int, DoubleRewardInfo> doubleRewardCfgMap = new Dictionary<int, DoubleRewardInfo>();

    /// <summary>
    /// Cleared and refilled on every loadTeamConfig, so repeated loads do not duplicate ids.
    /// </summary>
    public List<string> springItemIDsList = new List<string>();

    private ConfigBussness()
    {
    }

    /// <summary>
    /// loadTimeLimit and loadFightCompare replace the agent lists on each call. doubleRewardCfgMap
    /// is not cleared, so entries from an earlier Init stay unless a row with the same id replaces
    /// them.
    /// </summary>
    public static void Init()
    {
        instance.loadTeamConfig();
        instance.loadInvestReward();
        instance.loadFeedReward();
        instance.loadAllPeopleGift();
        instance.loadTimeLimit();
        instance.loadFightCompare();
        instance.loadDoubleReward();
    }

    // 每日投资奖励
    public Dictionary<int, int>.Enumerator getInvestRewardEnumerator()
    {
        // Returns an enumerator over the live map; calling it before Init dereferences a null map.
        return investRewardMap.GetEnumerator();
    }

    // 喂食
    public FeedReward getFeedReward(int feedCount)
    {
        FeedReward reward;
        // A missing feed count returns null rather than throwing.
        if (feedRewardMap.TryGetValue(feedCount, out reward))
        {
            return reward;
        }
        return null;
    }

    public int getFeedRewardCount()
    {
        return feedRewardMap.Count;
    }

    // 全民投资
    public Dictionary<int, string>.Enumerator getAllGiftEnumerator()
    {
        return allPeopleGiftMap.GetEnumerator();
    }

    private void loadTeamConfig()
    {
        ConfigLoad configLoad = new ConfigLoad();
        configLoad.Load("Data/Config/ConfigBussness.csv");

        instance.investVIP = configLoad.GetIntValue("bussiness:investVIP");
        instance.investBuyNeedStone = configLoad.GetIntValue("bussiness:investBuyNeedStone");
        instance.bindMobileReward = configLoad.GetIntValue("bussiness:rewardStone");
        instance.PaymentMaskCDTime = configLoad.GetFloatValue("bussiness:payTime");

        // Missing string keys are read with TryGetStrValue straight into the fields through out.
        configLoad.TryGetStrValue("bussiness:fairyTaskReward", out instance.spriteTaskRewardID);
        //精灵问答开启
        isOpenSpriteTask = configLoad.GetIntValue("ask:isOpen") > 0 ? true : false;
        //分享开启
        isOpenShare = configLoad.GetIntValue("share:isOpen") > 0 ? true : false;
        //掉落活动提示
        configLoad.TryGetStrValue("springDropContentText", out instance.springDropContentText);

        instance.fiveStar = configLoad.GetValue("bussiness:fiveStarReward");
        instance.isOpenFiveStar = configLoad.GetIntValue("fiveStar:isOpen") > 0 ? true : false;

        instance.attentionRewardId = configLoad.GetValue("guanzhu:reward");
        instance.isOpenAttention = (configLoad.GetIntValue("guanzhu:isOpen") > 0) ? true : false;

        instance.mysteryBaseNum = configLoad.GetIntValue("mysteryBaseNum");

        string mysteryDateStr = string.Empty;
        configLoad.TryGetStrValue("mysteryDate", out mysteryDateStr);
        // The cron text for the mystery gift is parsed once here and kept as a CronTime.
        instance.mysteryDate = StringUtils.ParseCron(mysteryDateStr);

        instance.mysteryLv = configLoad.GetIntValue("mysteryLv");
        instance.mysteryNoticeMaxNum = configLoad.GetIntValue("mysteryNoticeNum");

        configLoad.TryGetStrValue("mysteryDetail", out instance.mysteryDetail);
        configLoad.TryGetStrValue("payweekcarddetail", out instance.weekDesDetail);

        string str = string.Empty;
        configLoad.TryGetStrValue("springItemIDsList", out str);
        instance.springItemIDsList.Clear();
        // Splits on commas and drops empty pieces; for example, "a,,b" gives ["a", "b"].
        if (!string.IsNullOrEmpty(str))
        {
            string[] arr = str.Split(new char[] { ',' });
            foreach (string id in arr)
            {
                if (!string.IsNullOrEmpty(id))
                {
                    instance.springItemIDsList.Add(id);
                }
            }
        }
    }

    private void loadInvestReward()
    {
        investRewardMap = new Dictionary<int, int>();
        totalInvestReward = 0;
        Csv.CsvReader parser = new Csv.CsvReader();
        parser.LoadURL("Data/Config/BussinessInvestReward.csv", ',', false, true);
        for (int i = 0; i < parser.getYCount(); i++)
        {
            try
            {
                int j = 0;
                int day = parser.getInt(i, j++, -1);
                int stone = parser.getInt(i, j++, -1);
                // Duplicate days are logged and skipped before the total is updated. Rows (1,100),
                // (1,50), (2,200) give {1:100, 2:200} and a total of 300.
                if (investRewardMap.ContainsKey(day))
                {
                    Debuger.LogError("BussinessInvestReward.csv配置表出错：\"" + day + "\" 已经存在.");
                    continue;
                }
                investRewardMap.Add(day, stone);
                totalInvestReward += stone;
            }
            catch (Exception exp)
            {
                Debuger.LogError(string.Format("BussinessInvestReward.csv id:{0} error:{1}!",
                    parser.getStr(i, 0), exp.Message));
            }
        }

    }

    private void loadAllPeopleGift()
    {
        allPeopleGiftMap = new Dictionary<int, string>();
        Csv.CsvReader parser = new Csv.CsvReader();
        parser.LoadURL("Data/Config/BussinessInvestCount.csv", ',', false, true);
        for (int i = 0; i < parser.getYCount(); i++)
        {
            try
            {
                int j = 0;
                int count = parser.getInt(i, j++, -1);
                string reward = parser.getStr(i, j++);
                if (allPeopleGiftMap.ContainsKey(count))
                {
                    Debuger.LogError("BussinessInvestCount.csv配置表出错：\"" + count + "\" 已经存在.");
                    continue;
                }
                allPeopleGiftMap.Add(count, reward);
            }
            catch (Exception exp)
            {
                Debuger.LogError(string.Format("BussinessInvestCount.csv id:{0} error:{1}!",
                    parser.getStr(i, 0), exp.Message));
            }
        }
    }

    private void loadFeedReward()
    {
        feedRewardMap = new Dictionary<int, FeedReward>();
        Csv.CsvReader parser = new Csv.CsvReader();
        parser.LoadURL("Data/Config/BussinessFeedLLReward.csv", ',', false, true);
        for (int i = 0; i < parser.getYCount(); i++)
        {
            try
            {
                FeedReward reward = new FeedReward();
                int j = 0;
                reward.count = parser.getInt(i, j++, -1);
                reward.hour = parser.getInt(i, j++, -1);
                reward.needDiamond = parser.getInt(i, j++, -1);
                string rewardDiamond = parser.getStr(i, j++);
                // The fourth column is split on commas into the reward array.
                reward.rewardDiamond = rewardDiamond.Split(',');
                // Duplicates are checked only after the whole row has parsed, and are logged and
                // dropped.
                if (feedRewardMap.ContainsKey(reward.count))
                {
                    Debuger.LogError("BussinessFeedLLReward.csv配置表出错：\"" + reward.count + "\" 已经存在.");
                    continue;
                }
                feedRewardMap.Add(reward.count, reward);
            }
            catch (Exception exp)
            {
                Debuger.LogError(string.Format("BussinessFeedLLReward.csv count:{0} error:{1}!",
                    parser.getStr(i, 0), exp.Message));
            }
        }

    }

    private void loadTimeLimit()
    {
        // The list is replaced, and rows are added without any id check, so duplicate ids are all
        // kept.
        OperatingActivitiesAgent.buyLimiteDataList = new List<BuyLimiteItem>();
        Csv.CsvReader parser = new Csv.CsvReader();
        parser.LoadURL("Data/Config/BussinessTimeLimitOrder.csv", ',', false, true);
        for (int i = 0; i < parser.getYCount(); i++)
        {
            try
            {
                BuyLimiteItem buyItem = new BuyLimiteItem();
                int j = 0;
                buyItem.id = parser.getInt(i, j++, -1);
                buyItem.itemName = parser.getStr(i, j++);
                // The third column is skipped.
                j++;
                buyItem.limiteTimes = parser.getInt(i, j++, -1);
                // Remaining purchases start equal to the limit.
                buyItem.leftTimes = buyItem.limiteTimes;
                buyItem.oldPrice = parser.getInt(i, j++, -1);
                buyItem.curPrice = parser.getInt(i, j++, -1);
                buyItem.itemList.Clear();
                string itemListStr = parser.getStr(i, j++);  //reward20000002|20,reward20000003|20,reward20000004|5,reward20000005|1
                string[] tmpItemList = itemListStr.Split(',');
                for (int k = 0; k < tmpItemList.Length; k++)
                {
                    // Each comma piece is split on '|'; "reward20000002|20" becomes
                    // ["reward20000002", "20"].
                    string[] item = tmpItemList[k].Split('|');
                    buyItem.itemList.Add(item);
                }
                OperatingActivitiesAgent.buyLimiteDataList.Add(buyItem);
            }
            catch (Exception exp)
            {
                Debuger.LogError(string.Format("BussinessTimeLimitOrder.csv count:{0} error:{1}!",
                    parser.getStr(i, 0), exp.Message));
            }
        }
    }

    private void loadFightCompare()
    {
        OperatingActivitiesAgent.fightCompareDataList = new List<FightCompareInfo>();
        Csv.CsvReader parser = new Csv.CsvReader();
        parser.LoadURL("Data/Config/BussinessFightRankReward.csv", ',', false, true);
        for (int i = 0; i < parser.getYCount(); i++)
        {
            try
            {
                FightCompareInfo fightItem = new FightCompareInfo();
                int j = 0;
                fightItem.id = parser.getInt(i, j++, -1);
                fightItem.desc = parser.getStr(i, j++);
                fightItem.reachType = parser.getInt(i, j++, -1);
                fightItem.stage1 = parser.getInt(i, j++, -1);
                fightItem.stage2 = parser.getInt(i, j++, -1);
                fightItem.fight = parser.getInt(i, j++, -1);
                string rewardstr = parser.getStr(i, j++);
                fightItem.rewardID = rewardstr;
                fightItem.rewardList = new List<string>();
                // The reward id is resolved now, and each item is stored as "itemId|itemCnt"; for
                // example, item 5 with count 3 gives "5|3".
                List<RewardData.ItemData> rewardItemList = RewardData.GetRewardAutoFillByID(rewardstr).itemsList;
                for (int k = 0; k < rewardItemList.Count; k++)
                {
                    fightItem.rewardList.Add(rewardItemList[k].itemId + "|" + rewardItemList[k].itemCnt);
                }
                OperatingActivitiesAgent.fightCompareDataList.Add(fightItem);
            }
            catch (Exception exp)
            {
                Debuger.LogError(string.Format("BussinessFightRankReward.csv count:{0} error:{1}!",
                    parser.getStr(i, 0), exp.Message));
            }
        }
    }

    private void loadDoubleReward()
    {
        Csv.CsvReader parser = new Csv.CsvReader();
        parser.LoadURL("Data/Config/BussinessDoubleLocalActivityShow.csv", ',', false, true);
        for (int i = 0; i < parser.getYCount(); i++)
        {
            try
            {
                DoubleRewardInfo info = new DoubleRewardInfo();
                int n = 0;
                int id = parser.getInt(i, n++, -1);
                // The same integer serves both as the DoubleActivity value and as the map key.
                info.id = (DoubleActivity)id;
                info.title = parser.getStr(i, n++);
                info.icon = parser.getStr(i, n++);
                // The icon scale defaults to 1 when the cell does not give one.
                info.iconScale = parser.getFloat(i, n++, 1);
                info.actDesc = parser.getStr(i, n++);

                // The indexer assignment overwrites an existing id instead of throwing on
                // duplicates.
                doubleRewardCfgMap[id] = info;
            }
            catch (Exception e)
            {
                Debuger.LogError(string.Format("BussinessDoubleLocalActivityShow.csv count:{0} error:{1}!",
                    parser.getStr(i, 0), e.Message));
            }
        }
    }
}
