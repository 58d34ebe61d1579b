/*
 * Holds guild settings as one shared static instance, filled by Init from several CSV tables. Init
 * first writes fixed defaults for costs and limits, then calls five loaders in turn. A key-value
 * table overwrites the scalar settings, and four row tables fill the contribution dictionaries,
 * the shop goods list, the boss list and the function list. The loaders are instance methods, but
 * some of them write through the static instance, so they only stay consistent when run on that
 * instance, as Init does. Callers read the public fields directly after Init, and look up a boss
 * row by map ID with getBossInfoByLevelID.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using Csv;

public class ConfigGameGuild
{
    public int createGuildDiamondCost { get; set; }
    public int createGuildCoinCost { get; set; }
    public int applyLimit { get; set; }
    public int prosperityValueWithCoin { get; set; }
    public int prosperityValueWithDiamond { get; set; }
    public int contributeLimit { get; set; }
    public int contentLimit { get; set; }
    public int nameLimit { get; set; }
    public int openLevel { get; set; }
    /// <summary>
    /// Default hours used until loadGuildConfig reads barrierPKStart and barrierPKEnd, which
    /// replace both.
    /// </summary>
    public int bossStartTime = 20;
    public int bossEndTime = 22;
    public int outOfLeaderToQuit { get; set; }
    public int accuseContriLimit { get; set; }
    public int accuseAgreeNum { get; set; }
    public int accuseTime { get; set; }
    public int rankLimit { get; set; }
    /// <summary>
    /// None of the loaders in this class assign these donation amounts or their build and
    /// contribution yields, so they keep the values written here.
    /// </summary>
    public int giveGoldNum = 20000;
    public int giveDiamondNum1 = 10;
    public int giveDiamondNum2 = 100;
    public int GoldGetBuildNum = 0;
    public int GoldGetContributeNum = 0;
    public int Diamond1GetBuildNum = 0;
    public int Diamond1GetContributeNum = 0;
    public int Diamond2GetBuildNum = 0;
    public int Diamond2GetContributeNum = 0;

    /// <summary>
    /// Seven parallel maps filled by loadContributeInfo, each keyed by the zero-based row index of
    /// UnionContri.csv rather than by the type column. The same key across all seven maps describes
    /// one contribution option, and buildParam holds the prosperity column.
    /// </summary>
    public Dictionary<int, int> typeIDParam = new Dictionary<int, int>();
    public Dictionary<int, int> consumGoldParam = new Dictionary<int, int>();
    public Dictionary<int, int> consumDiamondParam = new Dictionary<int, int>();
    public Dictionary<int, int> vipLimitParam = new Dictionary<int, int>();
    public Dictionary<int, int> timesLimitParam = new Dictionary<int, int>();
    public Dictionary<int, int> buildParam = new Dictionary<int, int>();
    public Dictionary<int, int> contributeParam = new Dictionary<int, int>();
    public List<GuildGoodsInfo> m_guildGoodsList = new List<GuildGoodsInfo>();
    public List<GuildBossInfo> m_bossInfoList = new List<GuildBossInfo>();
    public List<GuildFuncInfo> m_funcInfoList = new List<GuildFuncInfo>();

    public class GuildGoodsInfo
    {
        public int id;
        public int limitTimes;
        public int guildLevel;
        public int goodsNum;
        public string goodsID;
        public int costContriNum;
    }
    public class GuildBossInfo
    {
        public string mapID;
        public int limiteLevel;
        public int buildNum;
        public string bossID;
        public List<string> rewardList = new List<string>();
        /// <summary>
        /// One entry per reward, holding the reward's item prototype ID and an empty string.
        /// </summary>
        public List<string[]> showItemList = new List<string[]>();
        public int contributeItemID;
        public int contributeNum;
    };
    public class GuildFuncInfo
    {
        public int funcID;
        public string funcName;
        public string funcIcon;
        public int funcSeq;
    };
    /// <summary>
    /// Single shared instance that Init fills; any other object created from this class is not
    /// filled by Init.
    /// </summary>
    public static ConfigGameGuild instance = new ConfigGameGuild();

    /// <summary>
    /// Must run before the fields are read. The fixed values here are fallbacks. loadGuildConfig
    /// immediately reassigns applyLimit, the prosperity rates and contributeLimit, while the two
    /// creation costs only keep these values when the matching createCost entry fails to parse or
    /// names another currency.
    /// </summary>
    public static void Init()
    {
        instance.createGuildDiamondCost = 20;
        instance.createGuildCoinCost = 1000;
        instance.applyLimit = 5;
        instance.prosperityValueWithCoin = 10;
        instance.prosperityValueWithDiamond = 1;
        instance.contributeLimit = 100;

        instance.loadGuildConfig();
        instance.loadContributeInfo();
        instance.loadShopInfo();
        instance.loadBossInfo();
        instance.loadGuildFunction();
    }

    private void loadGuildConfig()
    {
        ConfigLoad gameConfig = new ConfigLoad();           
        gameConfig.Load("Data/Config/GameGuild.csv");
        instance.applyLimit = gameConfig.GetIntValue("union:applyLimit");
        instance.prosperityValueWithCoin = gameConfig.GetIntValue("union:convertPerForGold");
        instance.prosperityValueWithDiamond = gameConfig.GetIntValue("union:convertPerForStone");
        instance.contributeLimit = gameConfig.GetIntValue("union:unionerContriLimit");
        instance.nameLimit = gameConfig.GetIntValue("union:nameLimit");
        instance.contentLimit = gameConfig.GetIntValue("union:contentLimit");
        instance.openLevel = gameConfig.GetIntValue("union:openLevel");
        instance.bossStartTime = gameConfig.GetIntValue("union:barrierPKStart");
        instance.bossEndTime = gameConfig.GetIntValue("union:barrierPKEnd");
        instance.outOfLeaderToQuit = gameConfig.GetIntValue("union:outOfLeaderToQuit");
        instance.accuseContriLimit = gameConfig.GetIntValue("union:accuseContriLimit");
        instance.accuseAgreeNum = gameConfig.GetIntValue("union:accuseAgreeNum");
        instance.accuseTime = gameConfig.GetIntValue("union:accuseTime");
        instance.rankLimit = gameConfig.GetIntValue("union:rankLimit");
        // Reads union:createCost1 and union:createCost2, each a currency type and an amount
        // separated by '|'. For example, a value whose first part parses to the
        // EPriceType.PriceCoin number and whose second part is 1500 sets createGuildCoinCost to
        // 1500. A type matching neither coin nor PriceDiamond1 is ignored.
        for (int i = 1; i <= 2; ++i)
        {
            string str = gameConfig.GetValue("union:createCost" + i);
            string[] strs = str.Split('|');
            int currencyType;
            // A non-numeric part logs an error and skips this entry, leaving the earlier cost in
            // place.
            if (!int.TryParse(strs[0], out currencyType))
            {
                Debug.LogError(StrUtil.GetStr("ConfigValue.xlsx,公会配置表(union:createCost)){0}有错误", i));
                continue;
            }
            int value;
            if (!int.TryParse(strs[1], out value))
            {
                Debug.LogError(StrUtil.GetStr("ConfigValue.xlsx,公会配置表(union:createCost)){0}有错误", i));
                continue;
            }

            if ((EPriceType)currencyType == EPriceType.PriceCoin)
            {
                instance.createGuildCoinCost = value;
            }
            else if ((EPriceType)currencyType == EPriceType.PriceDiamond1)
            {
                instance.createGuildDiamondCost = value;
            }
        }
    }

    private void loadContributeInfo()
    {
        CsvReader csvReader = new CsvReader();
        csvReader.LoadURL("Data/Config/union/UnionContri.csv", ',', false, true);
        // Columns in order: type, gold cost, diamond cost, VIP limit, times limit, contribution,
        // prosperity.
        for (int i = 0; i < csvReader.getYCount(); ++i)
        {
            int countCol = 0;
            int type = csvReader.getInt(i, countCol++, 0);
            int consumGold = csvReader.getInt(i, countCol++, 0);
            int consumDiamond = csvReader.getInt(i, countCol++, 0);
            int vipLimit = csvReader.getInt(i, countCol++, 0);
            int timesLimit = csvReader.getInt(i, countCol++, 0);
            int contributeNum = csvReader.getInt(i, countCol++, 0);
            int prosperityNum = csvReader.getInt(i, countCol++, 0);

            // Add-or-replace keeps a second load from throwing on existing keys. If a later file
            // has fewer rows, the old higher-index entries stay in place.
            if (!typeIDParam.ContainsKey(i))
            {
                typeIDParam.Add(i, type);
            }
            else
            {
                typeIDParam[i] = type;
            }
            if (!consumGoldParam.ContainsKey(i))
            {
                consumGoldParam.Add(i, consumGold);
            }
            else
            {
                consumGoldParam[i] = consumGold;
            }
            if (!consumDiamondParam.ContainsKey(i))
            {
                consumDiamondParam.Add(i, consumDiamond);
            }
            else
            {
                consumDiamondParam[i] = consumDiamond;
            }
            if (!vipLimitParam.ContainsKey(i))
            {
                vipLimitParam.Add(i, vipLimit);
            }
            else
            {
                vipLimitParam[i] = vipLimit;
            }
            if (!timesLimitParam.ContainsKey(i))
            {
                timesLimitParam.Add(i, timesLimit);
            }
            else
            {
                timesLimitParam[i] = timesLimit;
            }
            if (!contributeParam.ContainsKey(i))
            {
                contributeParam.Add(i, contributeNum);
            }
            else
            {
                contributeParam[i] = contributeNum;
            }
            if (!buildParam.ContainsKey(i))
            {
                buildParam.Add(i, prosperityNum);
            }
            else
            {
                buildParam[i] = prosperityNum;
            }
        }
    }

    void loadShopInfo()
    {
        CsvReader csvReader = new CsvReader();
        csvReader.LoadURL("Data/Config/union/UnionShop.csv", ',', false, true);
        for (int i = 0; i < csvReader.getYCount(); ++i)
        {
            int countCol = 0;
            GuildGoodsInfo info = new GuildGoodsInfo();
            info.id = csvReader.getInt(i, countCol++, 0);
            info.limitTimes = csvReader.getInt(i, countCol++, 0);
            info.guildLevel = csvReader.getInt(i, countCol++, 0);
            // The goods ID column is read as an integer and stored as its decimal string.
            info.goodsID = csvReader.getInt(i, countCol++, 0) + "";
            info.goodsNum = csvReader.getInt(i, countCol++, 0);
            info.costContriNum = csvReader.getInt(i, countCol++, 0);
            // This list is never cleared, unlike the boss and function lists, so each extra load
            // appends the rows again.
            m_guildGoodsList.Add(info);
        }
    }

    void loadBossInfo()
    {
        CsvReader csvReader = new CsvReader();
        csvReader.LoadURL("Data/Config/union/UnionBarrierConfig.csv", ',', false, true);
        m_bossInfoList.Clear();
        for (int i = 0; i < csvReader.getYCount(); ++i)
        {
            int countCol = 0;
            GuildBossInfo info = new GuildBossInfo();
            info.mapID = csvReader.getStr(i, countCol++);
            info.limiteLevel = csvReader.getInt(i, countCol++, 0);
            // Column 2 is skipped; buildNum comes from column 3.
            countCol++;
            info.buildNum = csvReader.getInt(i, countCol++, 0);
            // Columns 4 and 5 are skipped, so bossID is column 6, rewards column 7 and the
            // contribution pair column 8.
            countCol += 2;
            info.bossID = csvReader.getStr(i, countCol++);
            // Reward IDs are split on commas, and each is resolved through ItemPrototypeLoad, so
            // showItemList holds one display pair per reward in reward order.
            info.rewardList = StringUtils.ParseStrList(csvReader.getStr(i, countCol++), ',');
            for (int j = 0; j < info.rewardList.Count; j++ )
            {
                ItemPrototype proto = ItemPrototypeLoad.GetItemPrototype(info.rewardList[j]);
                info.showItemList.Add(new string[]{proto.id, ""});
            }

            string contributeParam = csvReader.getStr(i, countCol++);
            string[] contributeParams = contributeParam.Split('|');
            // int.TryParse sets the field to 0 when its part is not a number.
            int.TryParse(contributeParams[0], out info.contributeItemID);
            int.TryParse(contributeParams[1], out info.contributeNum);

            m_bossInfoList.Add(info);
        }
    }

    /// <summary>
    /// Linear scan returning the first boss whose mapID equals levelID exactly, or null when none
    /// matches, so callers must check for null.
    /// </summary>
    public GuildBossInfo getBossInfoByLevelID(string levelID)
    {
        for (int i = 0; i < m_bossInfoList.Count; i++)
        {
            if (m_bossInfoList[i].mapID == levelID)
                return m_bossInfoList[i];
        }
        return null;
    }

    void loadGuildFunction()
    {
        CsvReader csvReader = new CsvReader();
        csvReader.LoadURL("Data/Config/union/UnionFunction.csv", ',', false, true);
        m_funcInfoList.Clear();
        for (int i = 0; i < csvReader.getYCount(); ++i)
        {
            int countCol = 0;
            GuildFuncInfo info = new GuildFuncInfo();
            info.funcID = csvReader.getInt(i, countCol++, 0);
            info.funcName = csvReader.getStr(i, countCol++);
            info.funcIcon = csvReader.getStr(i, countCol++);
            info.funcSeq = csvReader.getInt(i, countCol++, 0);
            m_funcInfoList.Add(info);
        }
        // Orders functions by funcSeq ascending. List.Sort is not stable, so rows with equal
        // funcSeq may not keep their file order.
        m_funcInfoList.Sort((GuildFuncInfo x, GuildFuncInfo y) =>
        {
            if (x.funcSeq == y.funcSeq) return 0;
            return (x.funcSeq > y.funcSeq ? 1 : -1);
        });
    }
}
