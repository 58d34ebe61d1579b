/*
 * Holds one row of level configuration parsed from Room.csv, plus a static registry of every row
 * keyed by level id. Init must run after MapNodePrototype.Init. Each parsed level is appended to
 * its parent node's nodes or hardNodes list through MapNodePrototype.Get, so a node that is not
 * loaded yet leaves the level unattached. Init also builds a table from recommended level to level
 * ids, which GetMapLevelByLv searches downward. The instance members combine the parsed fields
 * with the player's battle record from GameData to decide unlocking, stars, and whether and how
 * often a level can be swept.
 */
using UnityEngine;
using Csv;
using System.Collections.Generic;

public class MapLevelInfo
{
    /// <summary>
    /// Cast by ordinal from an integer column, so the declaration order is the file format:
    /// MainCity is 0 and Null is 6.
    /// </summary>
    public enum SceneType
    {
        MainCity,//主城
        Rodeo,//表野
        Duplicate,//副本
        Denglu,
        Routines,//常规战斗
        Summoner,
        Null
    }

    /// <summary>
    /// The numbers are the values stored in the level-type column; gaps such as 2 or 102 have no
    /// named member.
    /// </summary>
    public enum LevelType
    {
        Null = -1,
        Normal = 0,//普通关卡
        TaFang = 1,
        YinDao = 3,

        RoutinesBegin = 100,
        QiyuCoffer = 101,
        BuffHong = 103,
        Fuwen = 104,
        Play_BingGuan = 105,
        Play_Jinbi = 106,
        Play_XiaoLong = 107,
        Play_DaLong = 108,
        Pata = 109,
        ChaoShenZhiLu = 110,
        SeekAdventure = 111,
        FriendTeam = 112,
        MobaPVP = 113,
        MobaNpc = 114,
        GuildBoss = 115,
        GuildWar = 116,
        Leitai = 117,
        CrossServerPVP = 118,
        SuoYaoTa = 119,
        PVPTest = 10000
    }

    /// <summary>
    /// Read from an integer column: Normal is 0 and Dig is 1.
    /// </summary>
    public enum IconType
    {
        Normal, Dig, //普通关卡，挖宝关卡
    }

    /// <summary>
    /// Read from the second '|' part of the battle column; GetStateNameByFriendBattleType turns it
    /// into the controller state name for allied roles.
    /// </summary>
    public enum FriendBattleType
    {
        AutoBattle = 0, // 战斗
        Follow, // 跟随
        Moba // moba
    }

    #region tag=commonMapLevel
    public const string firstNormalLevelId = "1";
    public const string firstEliteLevelId = "100005";

    public SceneType sceneType;
    public LevelType levelType;
    public string preMapid;
    public Vector2 position;
    public IconType iconType;
    public int standardCapacity;
    public int capacityLimit;
    /// <summary>
    /// Raw count from the CSV; read it through maxCompleteCount so the double-reward activities are
    /// applied.
    /// </summary>
    public int _maxCompleteCount = 0;
    /// <summary>
    /// Doubles the raw count while the matching activity is active, checking the hard-level
    /// activity for hard levels and the normal-level one otherwise; for example 3 becomes 6.
    /// </summary>
    public int maxCompleteCount
    {
        get
        {
            if (isHard)
            {
                return ActivityDoubleReward.haveActivity(DoubleType.HARDLEVELTIMES) ? _maxCompleteCount * 2 : _maxCompleteCount;
            }
            return ActivityDoubleReward.haveActivity(DoubleType.NORMALLEVEL) ? _maxCompleteCount * 2 : _maxCompleteCount;
        }
    }
    /// <summary>
    /// A CSV value of -1 is stored as int.MaxValue, which means no time limit.
    /// </summary>
    public int timeLimit { get; set; }
    public int timePerfect;
    #endregion

    public string levelId = string.Empty;
    public string levelName = string.Empty;
    public string parentId = string.Empty;
    public string roomId = string.Empty;
    public string attribute = string.Empty;
    public string dropNormal = string.Empty;
    public string dropPerfect = string.Empty;
    public string describe = string.Empty;
    /// <summary>
    /// Filled in place by RolePrototype.GetDropList from the drop column.
    /// </summary>
    public List<RolePrototype.DropLifeAnger> m_dropList = new List<RolePrototype.DropLifeAnger>();

    public float m_roleZoom = 1.0f;
    #region tag=mapLevelAttribute
    public bool isHard;
    public int revive;
    public int energyNeed;
    public string sceneid;
    public string sceneDynid;
    public int rewardExp;
    public int rewardMoney;
    public int reviveMoney;
    public string logicFile;
    /// <summary>
    /// Falls back to levelId when the logic column is empty; for example, level "1" with an empty
    /// column yields "1".
    /// </summary>
    public string LogicFile
    {
        get
        {
            string logic = logicFile;

            logic = string.IsNullOrEmpty(logic) ? levelId : logic;

            return logic;
        }
    }

    public string bgSoundID;
    public string ambSoundID;
    public string bossBgSoundID;
    public int levelNumber;
    public string bountyRewardID;//悬赏id
    public int bossBloodCount;
    public bool isTest;
    public RoleBattleTeam.BattleType battleType;
    /// <summary>
    /// Stays Follow when the battle column has no second part.
    /// </summary>
    public FriendBattleType friendBattleType = FriendBattleType.Follow;
    /// <summary>
    /// Levels of type Duplicate and Normal with a value above 0 are indexed by this value for
    /// GetMapLevelByLv.
    /// </summary>
    public int mapLevel = 1;//推荐等级
    public bool autoPlay;
    /// <summary>
    /// A value of 1 marks a test row, which Init skips part-way through unless s_testLevel is set.
    /// </summary>
    public int isTestLevel;
    #endregion

    #region tag=dropMsg
    /// <summary>
    /// These defaults (count 1, 20 percent) are kept unless the matching drop column has exactly
    /// two '|' parts.
    /// </summary>
    public int npcDropRateCnt = 1;
    public int npcDropRatePercent = 20;
    public int bossDropRateCnt = 1;
    public int bossDropRatePercent = 20;
    public int extraDropRateCnt = 1;
    public int extraDropRatePercent = 20;
    public List<string> showDrop = new List<string>();
    #endregion

    #region tag=rebirth
    public List<CostMaterial> resetCost;
    public int resetMax;
    #endregion

    /// <summary>
    /// True unless the column parses as a bool, so an empty cell gives true and "False" gives
    /// false.
    /// </summary>
    public bool lastLevelInNode;
    public string hardBossRoleId;

    static Dictionary<int, string> s_levelBountyBigRewardDic = new Dictionary<int, string>();

    #region tag=buffFlag
    /// <summary>
    /// Maps a buff type to buff ids, filled from "buffId|type" entries of the room buff column.
    /// </summary>
    private Dictionary<int, List<string>> roomBuffDict = new Dictionary<int, List<string>>();
    /// <summary>
    /// Creates each buff listed for the type and adds it to the role. An unknown type or an empty
    /// list does nothing, and ids for which CreateBuff returns null are skipped.
    /// </summary>
    public void AddRoomBuffs(int type, BaseRole role)
    {
        List<string> buffList = null;
        if (roomBuffDict.TryGetValue(type, out buffList) && buffList != null && buffList.Count > 0)
        {
            foreach (var id in buffList)
            {
                var buffBase = MainThread.instance.buffManager.CreateBuff(id);
                if (buffBase != null)
                    role.buffAgent.AddBuffBattle(buffBase);
            }
        }
    }
    #endregion

    /// <summary>
    /// Uses GetLevelRecord, whereas the other record lookups in this class use GetRecord.
    /// </summary>
    public BattleRecord.Record GetlRecord()
    {
        return GameData.instance.summoner.battleRecord.GetLevelRecord(this.levelId);
    }

    /// <summary>
    /// Returns 0 when the level has no battle record.
    /// </summary>
    public int GetRecordStar()
    {
        int star = 0;
        BattleRecord.Record record = GameData.instance.summoner.battleRecord.GetRecord(this.levelId);

        if (record != null)
        {
            star = (int)record.star;
        }

        return star;
    }

    /// <summary>
    /// Maps a recommended level to level ids in CSV order without duplicates; only GetMapLevelByLv
    /// reads the last id of each list.
    /// </summary>
    static Dictionary<int, List<string>> MapRecommendLevelDict = new Dictionary<int, List<string>>();

    /// <summary>
    /// The checks run in order: the global unlock or single mode, then this level's own record,
    /// then the lack of a predecessor, then a record for the predecessor. For example, a level with
    /// preMapid "1" opens once level "1" has a record.
    /// </summary>
    public bool isEnterScene()
    {
        if(GameData.instance.summoner.battleRecord.openAllBarrier || MainThread.instance.config.IsSingleMode() )
        {
            return true;
        }

        BattleRecord.Record record = GameData.instance.summoner.battleRecord.GetRecord(this.levelId);

        if (record != null)
        {
            return true;
        }

        if (string.IsNullOrEmpty(this.preMapid))
        {
            return true;
        }

        record = GameData.instance.summoner.battleRecord.GetRecord(this.preMapid);
        if (record != null)
        {
            return true;
        }

        return false;
    }

    public bool IsSuoYaoTa()
    {
        if (this.levelType == MapLevelInfo.LevelType.SuoYaoTa) return true;
        return false;
    }

    /// <summary>
    /// True only for MobaNpc and MobaPVP.
    /// </summary>
    public bool IsMobaLevel()
    {
        if (this.levelType != MapLevelInfo.LevelType.MobaNpc && this.levelType != MapLevelInfo.LevelType.MobaPVP) return false;
        return true;
    }

    /// <summary>
    /// Fields are read by a running column index, so inserting or removing a column shifts every
    /// later field. Rows with an empty first column are skipped. A repeated id reuses the same
    /// object, and the later row overwrites its fields.
    /// </summary>
    public static void Init()
    {
        MapRecommendLevelDict.Clear();
        MapLevelInfoList.Clear();
        s_levelBountyBigRewardDic.Clear();
        CsvReader cr = new CsvReader();
        cr.LoadURL("Data/Config/Room.csv");
        MapLevelInfo info = null;
        MapNodePrototype node = null;
        int index = 0;
        for (int i = 0; i < cr.getYCount(); i++)
        {
            index = 0;
            string k = cr.getStr(i, index++);
            if (string.IsNullOrEmpty(k))
            {
                continue;
            }

            if (MapLevelInfo.MapLevelInfoList.TryGetValue(k, out info) == false)
            {
                info = new MapLevelInfo();
                MapLevelInfo.MapLevelInfoList.Add(k, info);
            }

            info.levelId = k;

            info.logicFile = cr.getStr(i, index++);
            info.levelName = cr.getStr(i, index++);
            info.preMapid = cr.getStr(i, index++);
            info.parentId = cr.getStr(i, index++);
            // The position is written as "x:y"; "120:45" gives (120, 45), and anything that does
            // not yield two integers gives zero.
            string[] v = cr.getStr(i, index++).Split(':');
            int x, y;
            if (v.Length >= 2 && int.TryParse(v[0], out x) && int.TryParse(v[1], out y))
            {
                info.position = new Vector2(x, y);
            }
            else
            {
                info.position = Vector2.zero;
            }

            info.iconType = (IconType)cr.getInt(i, index++);
            info.sceneType = (SceneType)cr.getInt(i, index++);
            info.levelType = (LevelType)cr.getInt(i, index++);

            // The battle column holds "battleType|friendBattleType|autoPlay"; "2|0|1" gives battle
            // type 2, AutoBattle and autoPlay true. Unparsable leading parts leave the current
            // values in place, while autoPlay falls back to false.
            v = cr.getStr(i, index++).Split('|');
            int temp;
            if(int.TryParse(v[0],out temp))
            {
                info.battleType = (RoleBattleTeam.BattleType)temp;
            }
            if(v.Length>1)
            {
                if(int.TryParse(v[1],out temp))
                {
                    info.friendBattleType = (MapLevelInfo.FriendBattleType)temp;
                }
            }

            if (v.Length > 2 && int.TryParse(v[2], out temp))
            {
                info.autoPlay = temp == 1 ? true : false;
            }
            else
            {
                info.autoPlay = false;
            }

            // Skips one column that is not read.
            index++;

            info.sceneid = cr.getStr(i, index++);
            info.sceneDynid = cr.getStr(i, index++);
            info.standardCapacity = cr.getInt(i, index++);
            info.capacityLimit = cr.getInt(i, index++);
            info._maxCompleteCount = cr.getInt(i, index++);
            info.attribute = cr.getStr(i, index++);
            info.energyNeed = cr.getInt(i, index++);
            info.timeLimit = cr.getInt(i, index++);
            if (info.timeLimit == -1)
            {
                info.timeLimit = int.MaxValue;
            }
            info.timePerfect = cr.getInt(i, index++);

            RolePrototype.GetDropList(cr.getStr(i, index++), ref info.m_dropList);

            info.dropNormal = cr.getStr(i, index++);
            // Hard only when the cell is exactly "1".
            info.isHard = cr.getStr(i, index++) == "1";

            info.dropPerfect = cr.getStr(i, index++);
            // Skips one unused column.
            index++;
            info.rewardExp = cr.getInt(i, index++);
            info.rewardMoney = cr.getInt(i, index++);
            info.revive = cr.getInt(i, index++);
            info.reviveMoney = cr.getInt(i, index++);
            info.describe = cr.getStr(i, index++);

            info.bgSoundID = cr.getStr(i, index++);
            info.ambSoundID = cr.getStr(i, index++);
            info.bossBgSoundID = cr.getStr(i, index++);

            // An empty or non-integer cell gives -1.
            string levelNumberStr = cr.getStr(i, index++);
            if (string.IsNullOrEmpty(levelNumberStr))
            {
                info.levelNumber = -1;
            }
            else if (int.TryParse(levelNumberStr, out info.levelNumber) == false)
            {
                info.levelNumber = -1;
            }

            info.bountyRewardID = cr.getStr(i, index++);
            // Falls back to a zoom of 1.0 when the cell is not a float.
            if (float.TryParse(cr.getStr(i, index++), out info.m_roleZoom) == false)
            {
                info.m_roleZoom = 1.0f;
            }

            info.bossBloodCount = cr.getInt(i, index++);
            info.mapLevel = cr.getInt(i, index++);

            // Only normal Duplicate levels with a positive recommended level enter the
            // recommendation index.
            if (info.sceneType == SceneType.Duplicate && info.levelType == LevelType.Normal && info.mapLevel > 0)
            {
                if (MapRecommendLevelDict.ContainsKey(info.mapLevel))
                {
                    if (!MapRecommendLevelDict[info.mapLevel].Contains(info.levelId))
                        MapRecommendLevelDict[info.mapLevel].Add(info.levelId);
                }
                else
                    MapRecommendLevelDict.Add(info.mapLevel, new List<string>() { info.levelId });
            }

            // Cleared first so that a reused object does not keep buffs from an earlier row. For
            // example, "b1|2,b2|2" puts both ids under type 2. Entries without exactly one '|' are
            // logged and skipped, and a type that does not parse goes through Util.IntParse with
            // -1 passed as its fallback.
            info.roomBuffDict.Clear();
            var buffStrs = cr.getStr(i, index++).Split(',');
            if (buffStrs != null && buffStrs.Length > 0)
            {
                foreach (var str in buffStrs)
                {
                    if (string.IsNullOrEmpty(str))
                        continue;
                    var buffInfo = str.Split('|');
                    if (buffInfo != null && buffInfo.Length == 2)
                    {
                        var type = Util.IntParse(buffInfo[1], -1);
                        var buffId = buffInfo[0];
                        if (info.roomBuffDict.ContainsKey(type))
                            info.roomBuffDict[type].Add(buffId);
                        else
                            info.roomBuffDict.Add(type, new List<string>() { buffId });
                    }
                    else
                    {
                        Debuger.LogError("room.csv房间状态参数出错, 参数：" + str);
                    }
                }
            }

            // Reset to 1.0 and replaced only by a non-empty cell that parses as a float.
            info.m_levelHpMul = 1.0f;
            float levelHpMul = 1.0f;
            string strMul = cr.getStr(i, index++);
            if (string.IsNullOrEmpty(strMul) == false && float.TryParse(strMul, out levelHpMul))
            {
                info.m_levelHpMul = levelHpMul;
            }


            if (!bool.TryParse(cr.getStr(i, index++), out info.lastLevelInNode))
            {
                info.lastLevelInNode = true;
            }
            info.hardBossRoleId = cr.getStr(i, index++);
            // Skips three columns that are not read.
            index++;
            index++;
            index++;

            // The boss drop cell is "rate|count", with the rate given as a fraction. "0.35|2"
            // gives 35 percent and a count of 2. A count that does not parse becomes 1, and -1
            // becomes int.MaxValue with 100 percent. A bad rate keeps the previous percent.
            var temps = cr.getStr(i, index++).Split('|');
            if (temps.Length == 2 )
            {
                float temprate;
                if (float.TryParse(temps[0], out temprate))
                {
                    info.bossDropRatePercent = (int)(temprate * 100);
                }
                if (!int.TryParse(temps[1], out info.bossDropRateCnt))
                {
                    info.bossDropRateCnt = 1;
                }
                if (info.bossDropRateCnt == -1)
                {
                    info.bossDropRateCnt = int.MaxValue;
                    info.bossDropRatePercent = 100;
                }
            }

            // The NPC drop cell follows the same "rate|count" rules as the boss drop.
            temps = cr.getStr(i, index++).Split('|');
            if (temps.Length == 2)
            {
                float temprate;
                if (float.TryParse(temps[0], out temprate))
                {
                    info.npcDropRatePercent = (int)(temprate * 100);
                }
                if (!int.TryParse(temps[1], out info.npcDropRateCnt))
                {
                    info.npcDropRateCnt = 1;
                }
                if (info.npcDropRateCnt == -1)
                {
                    info.npcDropRateCnt = int.MaxValue;
                    info.npcDropRatePercent = 100;
                }
            }

            // The extra drop cell follows the same "rate|count" rules as well.
            temps = cr.getStr(i, index++).Split('|');
            if (temps.Length == 2)
            {
                float temprate;
                if (float.TryParse(temps[0], out temprate))
                {
                    info.extraDropRatePercent = (int)(temprate * 100);
                }
                if (!int.TryParse(temps[1], out info.extraDropRateCnt))
                {
                    info.extraDropRateCnt = 1;
                }
                if (info.extraDropRateCnt == -1)
                {
                    info.extraDropRateCnt = int.MaxValue;
                    info.extraDropRatePercent = 100;
                }
            }
            // A comma list of ids to display; empty entries are dropped.
            info.showDrop.Clear();
            foreach (var id in cr.getStr(i, index++).Split(','))
            {
                if (!string.IsNullOrEmpty(id))
                    info.showDrop.Add(id);
            }

            // A test row is skipped here only after it has already been registered and filled in,
            // so Get still finds it. It gets no reset cost, though, and is not attached to a node.
            if (int.TryParse(cr.getStr(i, index++), out info.isTestLevel) && !s_testLevel && info.isTestLevel == 1)
            {
                continue;
            }

            info.resetCost = CostMaterial.Parse(cr.getStr(i, index++));
            info.resetMax = cr.getInt(i, index++, 10);

            // Normal levels go to the node's nodes list and hard levels to hardNodes. A parentId
            // with no loaded node leaves the level only in the registry.
            node = MapNodePrototype.Get(info.parentId);
            if(node != null)
            {
                if(info.isHard == false)
                {
                    node.nodes.Add(info);
                }
                else
                {
                    node.hardNodes.Add(info);
                }
            }
        }
    }

    /// <summary>
    /// The registry keyed by level id, rebuilt by Init.
    /// </summary>
    static Dictionary<string, MapLevelInfo> MapLevelInfoList = new Dictionary<string, MapLevelInfo>();


    /// <summary>
    /// Must be set before Init for test rows to be fully loaded and attached.
    /// </summary>
    public static bool s_testLevel = false;

    /// <summary>
    /// HP multiplier for the level, set by Init from its own column.
    /// </summary>
    public float m_levelHpMul = 1.0f;
    /// <summary>
    /// Returns null for an unknown id; a null id throws, because Dictionary rejects null keys.
    /// </summary>
    public static MapLevelInfo Get(string id)
    {
        MapLevelInfo value = null;
        if (MapLevelInfo.MapLevelInfoList.TryGetValue(id, out value))
        {
            return value;
        }
        return null;
    }

    /// <summary>
    /// Steps down from roleLevel to 1 and returns the last id listed under the first recommended
    /// level that has entries. With entries at 10 and 5, a role level of 12 returns the last id
    /// under 10. Returns an empty string when nothing matches or roleLevel is 0 or less.
    /// </summary>
    public static string GetMapLevelByLv(int roleLevel)
    {
        var tempLv = roleLevel;
        var mapLevel = string.Empty;
        for (; tempLv > 0; tempLv--)
        {
            if (MapRecommendLevelDict.ContainsKey(tempLv) && MapRecommendLevelDict[tempLv].Count > 0)
            {
                var list = MapRecommendLevelDict[tempLv];
                mapLevel = list[list.Count-1];
                break;
            }
        }
        return mapLevel;
    }

    /// <summary>
    /// Returns the registry itself, so changes made by callers are seen by Get.
    /// </summary>
    public static Dictionary<string, MapLevelInfo> GetAll()
    {
        return MapLevelInfoList;
    }
    
    /// <summary>
    /// Auto-play takes precedence over everything. The player's own role gets its name from
    /// ControllerAgent, and other roles use the current level's friendBattleType. Values outside
    /// the three members get the same name as auto-play.
    /// </summary>
    public static string GetStateNameByFriendBattleType(bool isme)
    {
        if (LevelLogicRodeo.IsAutoPlay())
        {
            return "仇恨寻路";
        }
        else if (isme)
        {
            return ControllerAgent.GetMeDaijiController();
        }
        else
        {
            MapLevelInfo.FriendBattleType friendBattleType = LevelLogicManage.instance.GetMapLevelInfo().friendBattleType;
            if (friendBattleType == MapLevelInfo.FriendBattleType.AutoBattle)
            {
                return "友军待机";
            }
            else if (friendBattleType == MapLevelInfo.FriendBattleType.Follow)
            {
                return "跟随主人";
            }
            else if (friendBattleType == MapLevelInfo.FriendBattleType.Moba)
            {
                return "Moba_Hero";
            }
            else
            {
                return "仇恨寻路";
            }
        }
    }

    /// <summary>
    /// Time of the last sliding-skill hint, shared by all three refusal branches so that at most
    /// one hint appears every 2.5 seconds.
    /// </summary>
    float hintTime = 0.0f;

    /// <summary>
    /// Team skills are allowed only in UpDown battles inside Duplicate scenes.
    /// </summary>
    public bool IsValidTeamSkill
    {
        get { return ((this.battleType == RoleBattleTeam.BattleType.UpDown) && (this.sceneType == SceneType.Duplicate)); }
    }

    /// <summary>
    /// Depends on the current level logic and the current room rather than on this object's fields.
    /// Reading it can show a hint as a side effect, whenever it returns false and 2.5 seconds have
    /// passed since the last hint.
    /// </summary>
    public bool IsValidSlidingSkill
    {
        get
        {
            if (LevelLogicManage.instance.m_curlogic is LevelLogicRing)
            {
                if (Time.realtimeSinceStartup - hintTime > 2.5f)
                {
                    hintTime = Time.realtimeSinceStartup;
                    NGUIManager.instance.hintPanel.ShowHint(StrUtil.GetStr("擂台赛中不能使用重击"), 0f);
                }
                return false;
            }
            else if (LevelLogicManage.instance.IsMobaLevel() == true)
            {
                if (Time.realtimeSinceStartup - hintTime > 2.5f)
                {
                    hintTime = Time.realtimeSinceStartup;
                    NGUIManager.instance.hintPanel.ShowHint(StrUtil.GetStr("大乱斗中不能使用重击"), 0f);
                }
                return false;
            }
            else if (MainThread.instance.roomManager.GetCurrentRoom().mMapLevelInfo.levelId == "jingjichang_taem")
            {
                if (Time.realtimeSinceStartup - hintTime > 2.5f)
                {
                    hintTime = Time.realtimeSinceStartup;
                    NGUIManager.instance.hintPanel.ShowHint(StrUtil.GetStr("符文争夺时不能使用重击"), 0f);
                }
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Sweeping needs a record for this level, plus either 3 stars or a VIP level at or above the
    /// configured threshold.
    /// </summary>
    public bool IsSaoDangOpen
    {
        get
        {
            BattleRecord.Record record = GameData.instance.summoner.battleRecord.GetRecord(this.levelId);

            if (record == null)
            {
                return false;
            }
            else
            {
                int vip = GameData.instance.summoner.VipLevel;
                int saodangVip = VipConfig.CanSaodangNotPerfectLv;
                if (record.star >= 3 || vip >= saodangVip)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
    }

    /// <summary>
    /// Returns the smallest of five limits: energy, enterCount from the record, remaining hard
    /// attempts (hard levels only), saodangAgent.Num, and 5. For example, 50 energy at 6 per run
    /// gives 8, and with enterCount 3 and Num 10 the result is 3. An energyNeed of 0 counts as 10.
    /// The record is dereferenced only after IsSaoDangOpen has confirmed that it exists.
    /// </summary>
    public int SaoDangCount
    {
        get
        {
            if (!IsSaoDangOpen)
            {
                return 0;
            }

            int energyNumber = this.energyNeed == 0 ? 10 : RoleEnergyAgent.CurValue / this.energyNeed;
            int resetNumber = (int)GameData.instance.summoner.battleRecord.GetRecord(this.levelId).enterCount;
            int hardNumber = isHard ? NGUIManager.instance.levelAgent.hardTotalCount - NGUIManager.instance.levelAgent.hardCount : int.MaxValue;
            int numberCached = NGUIManager.instance.saodangAgent.Num;
            return Mathf.Min(Mathf.Min(hardNumber, Mathf.Min(energyNumber, Mathf.Min(resetNumber, numberCached))), 5);
        }
    }
}
