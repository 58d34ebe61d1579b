/*
 * Keeps one team's side of a MOBA match. It builds a MobaRoleData for each hero of a
 * RoleBattleTeam, gives kill experience to the camp's heroes, counts hero kills and a camp-wide
 * streak of three distinct victims, and pushes kill counts and announcements to the battle UI
 * panel. SetCampTeam has to run first, because it resets the counters and fills the dictionary and
 * list that the other methods read; before that, hero lookups find nothing and the loops do
 * nothing. Update forwards to each hero's OnUpdate, which handles the death countdown and revival.
 */
using System.Collections.Generic;
using System;

public class MobaCampData
{
    /// <summary>
    /// Camp-wide hero kill count, also raised for kills by roles outside this camp's hero list;
    /// reset only by SetCampTeam.
    /// </summary>
    public int m_heroTotalKillingCnt;
    public int m_killHeroContinueCnt;
    /// <summary>
    /// Logic time of the camp's last hero kill by one of its own heroes, compared with
    /// KillContinueClampTime to decide whether m_killingRoleIds keeps growing.
    /// </summary>
    float m_lastKillingTime = 0f;

    /// <summary>
    /// Distinct prototype ids of heroes killed inside the chaining window; a repeated id is not
    /// added, so killing the same prototype twice does not count toward the three needed for Ace.
    /// </summary>
    List<string> m_killingRoleIds = new List<string>();
    /// <summary>
    /// Doubles as the membership test for "is this role one of our heroes"; m_heroDataList holds
    /// the same objects in insertion order for loops and index-based stats.
    /// </summary>
    Dictionary<BaseRole, MobaRoleData> m_heroDatasDict = new Dictionary<BaseRole, MobaRoleData>();
    List<MobaRoleData> m_heroDataList = new List<MobaRoleData>();
    RoleBattleTeam m_campTeam;
    bool m_isMeCamp = false;
    UIGameMoba m_mobaUI; //算是个缓存

    public MobaCampData(){ }

    /// <summary>
    /// Roles not in this camp are ignored, and the death countdown UI is only set for the local
    /// player's camp.
    /// </summary>
    public void SetHeroDead(BaseRole role)
    {
        MobaRoleData roleData = null;
        if (m_heroDatasDict.TryGetValue(role, out roleData))
        {
            roleData.SetDead();
            if (m_isMeCamp)
            {
                UISlaveManage.instance.SetMobaDeathCD(role);
            }
        }
    }

    public void AddEnemyKilling(BaseRole source, BaseRole killedRole)
    {
        // 击杀非英雄，加经验
        int addExp = MobaRuleConfig.GetRoleExp(killedRole.prototype.id, source.m_battleTeam == null ? false : true, 0);
        // The isHeroKill flag is true when the killer has a battle team, which selects the first
        // experience column; the amount goes to every hero in the camp, not just the killer.
        AddCampHerosExp(addExp);

        // 因为会频繁触发，性能上已经处理过不会频繁刷新UI了，之后不要限制型触发效果
        if (MobaUI != null && (killedRole is SceneAgumentation))
        {
            // Only SceneAgumentation kills reach the UI and trigger the title.
            MobaUI.AddEnemyKilling(source, killedRole, m_isMeCamp);
            //触发一些柴塔之类的称号
            MobaRuleConfig.TriggerTitleBuffs("ChaiTa", source, m_isMeCamp);
        }
    }

    // 添加英雄击杀
    public bool AddHeroKilling(BaseRole role, BaseRole killedHero, bool hasFristBlood)
    {
        // Counted before the membership check, so kills by roles outside this camp's hero list
        // still raise the camp total.
        m_heroTotalKillingCnt++;
        MobaRoleData roleData = null;

        // 击杀英雄，加杀人者阵营英雄经验
        int levelGap = 0;
        // The level gap is the victim's level minus the killer's, for example 5 - 3 = 2; it stays
        // 0 when the killer has no moba data, and only gaps of 1 or more scale the experience.
        if (role.m_mobaData != null)
        {
            levelGap = killedHero.m_mobaData.m_level - role.m_mobaData.m_level;
        }
        // Hero kills use the configured "-1" row instead of the victim's prototype id.
        int addExp = MobaRuleConfig.GetRoleExp("-1", role.m_battleTeam == null ? false : true, levelGap);
        AddCampHerosExp(addExp);

        // A killer that is not one of this camp's heroes only updates the count and the generic
        // kill feed. It gets no personal stats and no Ace streak, and the incoming flag is
        // returned unchanged.
        if (!m_heroDatasDict.TryGetValue(role, out roleData))
        {
            // 这种非己方英雄不用加收割和连击统计了
            if (MobaUI != null)
            {
                if (m_isMeCamp)
                    MobaUI.SetMyTeamKillingNum(m_heroTotalKillingCnt);
                else
                    MobaUI.SetEnemyTeamKillingNum(m_heroTotalKillingCnt);
                MobaUI.AddEnemyKilling(role, killedHero, m_isMeCamp);
            }
            return hasFristBlood;
        }

        // A true hasFristBlood selects the regular kill message and a false one selects the
        // first-blood message; after any kill by this camp's own hero the method returns true.
        if (MobaUI != null)
        {
            if (m_isMeCamp)
            {
                MobaUI.SetMyTeamKillingNum(m_heroTotalKillingCnt);
                if (hasFristBlood)
                {
                    MobaUI.AddMeKillEnemy(role, killedHero);
                }
                else
                {
                    MobaUI.AddFristBlood(role, killedHero);
                }
            }
            else
            {
                MobaUI.SetEnemyTeamKillingNum(m_heroTotalKillingCnt);
                if (hasFristBlood)
                {
                    MobaUI.AddEnemyKillMe(role, killedHero);
                }
                else
                {
                    MobaUI.AddFristBlood(role, killedHero);
                }
            }
        }

        // Per-hero spree and multi-kill titles are handled inside the hero's own data.
        roleData.AddHeroKilling(killedHero);

        // With a clamp of 10, a previous kill at 30 and this kill at 38, the kill chains; at 41
        // the list restarts with just this victim. The field starts at 0, so kills in the first
        // clamp seconds also chain.
        if (MainTime.instance.logicTimePass <= (m_lastKillingTime + MobaRuleConfig.KillContinueClampTime))
        {
            if (!m_killingRoleIds.Contains(killedHero.prototype.id))
            {
                m_killingRoleIds.Add(killedHero.prototype.id);
            }
            // The list is cleared when it reaches three, so each further Ace needs three new
            // distinct victims.
            if (m_killingRoleIds.Count == 3)
            {
                m_killingRoleIds.Clear();
                MobaRuleConfig.TitleProtatype titleData = MobaRuleConfig.TriggerTitleBuffs("Ace", role, m_isMeCamp);
                if (MobaUI != null)
                {
                    MobaUI.AddHeroKillContinue(role, titleData);
                }
            }
        }
        else
        {
            m_killingRoleIds.Clear();
            m_killingRoleIds.Add(killedHero.prototype.id);
        }
        // Refreshed on every own-hero kill, whether or not it chained.
        m_lastKillingTime = MainTime.instance.logicTimePass;
        return true;
    }

    #region camp

    /// <summary>
    /// Zero or negative amounts are dropped; every hero gets the same amount.
    /// </summary>
    private void AddCampHerosExp(int exp)
    {
        if (exp <= 0 || m_heroDataList.Count == 0)
        {
            return;
        }
        for (int i = 0; i < m_heroDataList.Count; ++i)
        {
            m_heroDataList[i].AddExp(exp);
        }
    }

    /// <summary>
    /// Both stat lists follow the role order returned by battleLogic.GetRoles at SetCampTeam time,
    /// so index i refers to the same hero in each.
    /// </summary>
    public List<int> GetCampHeroKillingNumList() {
        List<int> results = new List<int>();
        for (int i = 0; i < m_heroDataList.Count; ++i)
        {
            results.Add(m_heroDataList[i].m_killHeroTotalCnt);
        }
        return results;
    }
    public List<int> GetCampHeroDeathNumList() {
        List<int> results = new List<int>();
        for (int i = 0; i < m_heroDataList.Count; ++i)
        {
            results.Add(m_heroDataList[i].m_totalDeathCnt);
        }
        return results;
    }

    /// <summary>
    /// The first hero's level stands for the camp; an empty camp reports 1.
    /// </summary>
    public int GetCampLevel()
    {
        if (m_heroDataList.Count > 0)
        {
            return m_heroDataList[0].m_level;
        }
        return 1;
    }

    /// <summary>
    /// SetLevel raises values below 1 to 1 and leaves the hero unchanged for values above the
    /// maximum level.
    /// </summary>
    public void SetCampLevel(int level)
    {
        if (m_heroDataList.Count > 0)
        {
            for (int i = 0; i < m_heroDataList.Count; ++i) m_heroDataList[i].SetLevel(level);
        }
    }

    #endregion

    /// <summary>
    /// Lazily cached; while the panel does not exist this stays null and is retried on each access,
    /// and SetCampTeam drops the cache.
    /// </summary>
    private UIGameMoba MobaUI
    {
        get
        {
            if (m_mobaUI == null && NGUIManager.instance.battleAgent.GLPanel != null)
            {
                m_mobaUI = NGUIManager.instance.battleAgent.GLPanel.m_moba;
            }
            return m_mobaUI;
        }
    }

    /// <summary>
    /// Resets all battle state and rebuilds the hero data, also writing it back to each role's
    /// m_mobaData, which AddHeroKilling reads for level gaps. Dictionary.Add throws if GetRoles
    /// returns the same role twice.
    /// </summary>
    public void SetCampTeam(RoleBattleTeam roleTeam)
    {
        //情况战斗数据
        m_heroTotalKillingCnt = 0;
        m_killingRoleIds.Clear();
        m_lastKillingTime = 0;
        m_mobaUI = null;

        m_campTeam = roleTeam;
        m_isMeCamp = roleTeam.m_isMeTeam;

        m_heroDatasDict.Clear();
        m_heroDataList.Clear();
        List<BaseRole> heroList = m_campTeam.battleLogic.GetRoles();
        for (int i = 0; i < heroList.Count; ++i)
        {
            MobaRoleData newData = new MobaRoleData();
            newData.Init(heroList[i]);
            heroList[i].m_mobaData = newData;
            m_heroDatasDict.Add(heroList[i], newData);
            m_heroDataList.Add(newData);
        }
    }

    /// <summary>
    /// Forwards to each hero's OnUpdate in list order.
    /// </summary>
    public void Update()
    {
        if (m_heroDataList.Count == 0)
        {
            return;
        }
        for (int i = 0; i < m_heroDataList.Count; ++i)
        {
            m_heroDataList[i].OnUpdate();
        }
    }
}
