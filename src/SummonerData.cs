/*
 * Holds one player's profile: a numeric ID with helpers for display IDs, level, VIP, economy parts
 * and a dictionary of owned roles keyed by role ID. An ordered battle list of role IDs picks which
 * owned roles make up the team. Lookups go from the battle list into that dictionary, and roleData
 * marks the currently selected role. Attribute refreshes walk the roles and then sum the battle
 * roles into a cached team capacity and a combined team attribute, which UpdateLevel triggers
 * after every level or exp change.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// DBID规则:
/// DBID: 玩家：long->int64，不会出现负数，0和负数为系统预留
/// 负数（-1 ~ -99亿）：系统/机器人，当前机器人已经是-10000开始，小于预留值，不会跟正式ID冲突
/// 0：OGRE号，特殊类型处理，或特殊枚举值处理
/// </summary>
public class SummonerDBID
{
    private long m_dbid;
    /// <summary>
    /// Always equal to dbid, because GetDbidForShow returns its argument unchanged.
    /// </summary>
    public long idForShow;// 编辑器显示真实id用
    public long serverId;
    public long channelid;
    public SummonerDBID(long dbid)
    {
        m_dbid = dbid;
        idForShow = GetDbidForShow(dbid);
    }
    public long dbid
    {
        get
        {
            return m_dbid;
        }
    }
    /// <summary>
    /// 机器人显示
    /// </summary>
    public static long GetRobotDBIDForShow(long dbid)
    {
        // Takes the absolute value first. For example, -10000 becomes 10000, which is 5 digits
        // long, so 100000000000 is added to give 100000010000. An 11-digit magnitude gets
        // 200000000000 added instead.
        long result = dbid;
        if (result < 0)
        {
            result = -result;
        }
        // 用于在UI界面上显示
        if (result.ToString().Length == 11)
        {
            result += 200000000000;
        }
        else
        {
            result += 100000000000;
        }
        return result;
    }
    public static bool GetRobotDBIDByShow(long showId, out long dbid)
    {
        long result = showId;
        // Both ranges are exclusive. 100000010000 falls in the first range and maps back to
        // -10000. A value of exactly 200000000000 matches neither range and is returned as a
        // normal dbid with false.
        if (result > 100000000000 && result < 200000000000)
        {
            result -= 100000000000;
            dbid = -result;
            return true;
        }
        if (result > 200000000000 && result < 300000000000)
        {
            result -= 200000000000;
            dbid = -result;
            return true;
        }
        if (result < 0)
        {
            // 表示系统
            dbid = 1;
            return true;
        }
        else
        {
            // 正式DBID
            dbid = result;
            return false;
        }
    }
    public static long GetDbidForShow(long dbid)
    {
        return dbid;
    }
    public static long GetDbidByShow(long idForShow)
    {
        return idForShow;
    }
    public static bool TryPraseShowId(string idText, out long showId)
    {
        showId = 0;
        if (string.IsNullOrEmpty(idText))
        {
            return false;
        }

        long szId = 0;
        // Accepts only 4 to 11 characters that parse as a long. A text like "-123" has 4
        // characters and parses, but the check below rejects it because the value is not positive.
        if (idText.Length >= 4 && idText.Length <= 11 && long.TryParse(idText, out szId))
        {
            if (szId <= 0)
            {
                return false;
            }
            showId = szId;
            return true;
        }
        return false;
    }
}

public class SummonerData
{
    public SummonerDBID id;
    public string firstHeroId;
    public string name;

    public bool m_isRobot;
    public string iconId;
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredLong exp;
    public int expBeforeReward;
    public int lvBeforeReward;
    public enum FactionType
    {
        Demacia,
        Noxus,
        NeedGuide = -1
    }
    public FactionType faction;
    public VipConfig.VipConfigItem vipConfigData;
    public int arenaLevel;
    public int rmb;
    public int arenaHonour;
    public string arenaHonourStrValue;

    public bool isMyFriend;
    #region econ
    public RuneNewData runeNewData = new RuneNewData();
    public TitileNameData titleData = new TitileNameData();
    public UIRuneChainData runeChainData = new UIRuneChainData();
    #endregion
    #region inner
    public RoleData roleData;
    /// <summary>
    /// Stored obscured. Write it through VipLevel so that vipConfigData stays in step with it.
    /// </summary>
    private CodeStage.AntiCheat.ObscuredTypes.ObscuredInt m_vipLevel = 0;
    public string maxLevelId = string.Empty;
    public string guildName = string.Empty;
    #endregion

    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt level = 1;
    public SummonerBag bag = new SummonerBag();
    public SummonerEquip equip = new SummonerEquip();
    public SummonerSoulChain soulChain = new SummonerSoulChain();
    public SummonerArenaData arenaData = new SummonerArenaData();

    /// <summary>
    /// Holds the battle team as role IDs in order, with no duplicates when set through
    /// SetBattleList. Entries may name roles that are missing from roleDataList. Lookups skip those
    /// and log an error.
    /// </summary>
    protected List<string> chooseRoleList = new List<string>();
    public Dictionary<string, RoleData> roleDataList = new Dictionary<string, RoleData>();  // 未开启的角色都需要检查加载
    public int VipLevel
    {
        get
        {
            return m_vipLevel;
        }
        set
        {
            m_vipLevel = value;
            // Re-reads the config on every assignment, so vipConfigData always matches the level
            // last set here.
            vipConfigData = VipConfig.Get(m_vipLevel);
        }
    }

    public IObject.Team m_team;
    private ComAttribute m_teamAttribute = new ComAttribute();
    private int m_capacity;


    public SummonerData(long dbid, IObject.Team team = IObject.Team.Friend, bool isMe = false)
    {
        this.Init(dbid, team, isMe);
    }


    public SummonerData()
    {
    }

    /// <summary>
    /// Refreshes every owned role, not just the battle roles, and then recomputes the team totals.
    /// The tip is built from a clone taken before the refresh, so it can compare the old and new
    /// attribute and capacity values. It is shown only for the global summoner.
    /// </summary>
    public void InitRoleAttribute(bool showAttributeHint = false)
    {
        AttributeChangeUITip attributeTip = null;
        if (showAttributeHint)
        {
            attributeTip = new AttributeChangeUITip(m_teamAttribute.Clone(), m_capacity);
        }
        foreach (var role in roleDataList.Values)
        {
            role.m_attriAgent.ImplRefreshRoleAttribute();
        }
        RefreshTeamCapacity();
        if (showAttributeHint)
        {
            if (this == GameData.instance.summoner)
            {
                attributeTip.TipShow(m_teamAttribute.Clone(), m_capacity);
            }
        }
    }

    public static int s_testCapacity = 0;
    /// <summary>
    /// 返回英雄在上阵队伍中的index
    /// </summary>
    public int GetRoleIndex(string roleid)
    {
        // A linear scan. It returns -1 when the role is not in the battle list.
        for (int i = 0; i < chooseRoleList.Count; i++)
        {
            if (chooseRoleList[i] == roleid)
            {
                return i;
            }
        }
        return -1;
    }

    public void AddActiveRole(RoleData data)
    {
        // Roles without a hero prototype are ignored.
        if (MainThread.instance.roleManager.GetHeroPrototype(data.roleid) == null)
        {
            return;
        }
        // Dictionary.Add throws on an existing key, so any older entry is removed first and the
        // new data replaces it.
        if (roleDataList.ContainsKey(data.roleid))
        {
            roleDataList.Remove(data.roleid);
        }
        roleDataList.Add(data.roleid, data);
        data.m_isLock = false;
        data.m_attriAgent.ImplRefreshRoleAttribute();
    }
    /// <summary>
    /// Id 0 is the selected role. Higher ids count battle-list entries in order while skipping the
    /// selected role's ID. With list [A,B,C] and A selected, 1 gives B and 2 gives C. With B
    /// selected, 1 gives A and 2 gives C. Any id above zero needs roleData to be non-null.
    /// </summary>
    public RoleData GetBattleRoleDataByID(int id)
    {
        if (id == 0)
        {
            return roleData;
        }
        int i = 0;
        foreach (string k in chooseRoleList)
        {
            if (k == roleData.roleid)
            {
                continue;
            }
            ++i;
            if (id == i)
            {
                return GetBattleRoleData(k);
            }
        }
        return null;
    }
    public int GetBattleRoleCnt()
    {
        return chooseRoleList.Count;
    }
    public List<string> GetBattleList()
    {
        // Returns the live list, so changes to it alter the team directly.
        return chooseRoleList;
    }
    public List<RoleData> GetBattleRoleData()
    {
        List<RoleData> output = new List<RoleData>();
        foreach (string id in chooseRoleList)
        {
            var role = GetBattleRoleData(id);
            if (role != null)
            {
                output.Add(role);
            }
        }
        return output;
    }

    public void SetBattleList(List<string> battlelist)
    {
        // Replaces the list rather than clearing it. Only the first occurrence of each ID is kept,
        // in input order. Team capacity is not recomputed here.
        this.chooseRoleList = new List<string>();
        foreach (string t in battlelist)
        {
            if (!this.chooseRoleList.Contains(t))
            {
                this.chooseRoleList.Add(t);
            }
            else
            {
                Debuger.LogError("设置战斗队伍英雄重复 :" + t);
            }
        }
    }
    /// <summary>
    /// Succeeds only if the role is both owned and in the battle list. Otherwise it logs an error
    /// and returns null.
    /// </summary>
    public RoleData GetBattleRoleData(string roleid)
    {
        RoleData data = GetRoleData(roleid);
        if (data != null)
        {
            foreach (string id in chooseRoleList)
            {
                if (id == roleid)
                {
                    return data;
                }
            }
        }
        Debuger.LogError("上阵英雄没有上阵 id=" + roleid);
        return null;
    }

    public int GetRoleMaxHp(string roleid)
    {
        RoleData data = GetRoleData(roleid);
        if (data == null)
        {
            return 0;
        }
        // Reads attribute slot 0. The method returns 0 when the role is not owned.
        return data.m_attriAgent.GetRoleAttributInt(0);
    }

    public RoleData GetRoleData(string roleid)
    {
        RoleData data = null;
        if (roleDataList.TryGetValue(roleid, out data))
        {
            return data;
        }
        Debuger.LogError("没有选择这个角色上阵 " + roleid);
        return null;
    }

    /// <summary>
    /// Same lookup as GetRoleData, but it does not log when the role is missing.
    /// </summary>
    public RoleData GetRoleDataByRoleID(string id)
    {
        if (roleDataList.ContainsKey(id))
        {
            return roleDataList[id];
        }
        return null;
    }

    public void Init(long dbid, IObject.Team team = IObject.Team.Friend, bool isMe = false)
    {
        // Each call replaces roleData with a fresh placeholder that is not in roleDataList. It
        // stays that way until SelectRole runs.
        roleData = new RoleData(this);
        id = new SummonerDBID(dbid);
        m_team = team;
        if (isMe)
        {
            // Creates a role for every hero prototype. Because Add throws on a duplicate key, this
            // path expects roleDataList to hold none of those keys yet.
            foreach (string role in MainThread.instance.roleManager.heroPrototypes.Keys)
            {
                // 生成ROLE
                RoleData tmp_data = new RoleData(this);
                tmp_data.SetRoleId(role);
                tmp_data.skillLevelAgent.skilldata.InitSkillFromXml();
                roleDataList.Add(role, tmp_data);
            }
        }
    }

    public void SelectRole(string roleId)
    {
        // An unknown ID leaves the current selection unchanged.
        if (!roleDataList.ContainsKey(roleId))
        {
            Debuger.LogError("创建召唤师角色出错 id=" + roleId);
            return;
        }
        roleData = roleDataList[roleId];
    }
    public void SetFaction(FactionType type)
    {
        faction = type;
    }
    public void SetUserName(string name)
    {
        this.name = name;
        if (roleData != null && roleData.role != null)
        {
            roleData.role.name = name;
        }
    }

    public void UpdateLevel(int exp, int level)
    {
        bool isLevelUp = false;
        // Compares against the level before assignment, so going from 5 to 6 counts as a level-up
        // but 6 to 6 does not. The effect is skipped while rooms are changing or inside a
        // Duplicate scene.
        if (level > this.level)
        {
            isLevelUp = true;
            if (!MainThread.instance.roomManager.isChangeing && MainThread.instance.roomManager.GetCurrentRoom().mMapLevelInfo.sceneType != MapLevelInfo.SceneType.Duplicate)
                UILevelUpEffect.instance.ShowLevelUpEffect();
        }
        this.level = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)level;
        this.exp = (CodeStage.AntiCheat.ObscuredTypes.ObscuredLong)exp;
        // Runs after the assignment, so the SDK and analytics receive the new level.
        if (isLevelUp)
        {
            UniSDKU3DManager.Instance.UpdateUserInfo(LMSdkChannelConst.USERINFO_DATATYPE_upgrade);
            T1TalkingData.SetAccountLevel(this.level);
        }
        InitRoleAttribute(true);
    }
    /// <summary>
    /// 刷新战斗组中的英雄战力，并返回英雄总战力
    /// </summary>
    /// <returns></returns>
    public int RefreshTeamCapacity(bool showAttributeHint = false)
    {
        AttributeChangeUITip attributeTip = null;
        if (showAttributeHint)
        {
            attributeTip = new AttributeChangeUITip(m_teamAttribute, m_capacity);
        }

        // Totals are rebuilt from zero each time. Battle roles that fail to resolve add nothing.
        // For example, capacities of 1200 and 800 give 2000.
        m_capacity = 0;
        m_teamAttribute.Reset();
        foreach (var id in chooseRoleList)
        {
            var role = GetBattleRoleData(id);
            if (role != null)
            {
                role.m_attriAgent.ImplRefreshRoleAttribute();
                m_capacity += role.m_attriAgent.GetRoleCapacity();
                m_teamAttribute.AddAttribute(role.m_attriAgent.RoleAttributeFinalClone(true));
            }
        }
        if (showAttributeHint)
        {
            if (this == GameData.instance.summoner)
            {
                attributeTip.TipShow(m_teamAttribute, m_capacity);
            }
        }
        return m_capacity;
    }

    public int GetTeamCapacity()
    {
        // Returns the cached total from the last refresh without recomputing it.
        return m_capacity;
    }

}
