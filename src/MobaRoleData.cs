/*
 * Holds one hero's MOBA state: level and experience, streak counters for titles, death time and
 * revival countdown, and a health-recovery skill. Init binds it to a BaseRole and resets level,
 * kill counters and the skill. MobaCampData then drives it through AddExp, SetLevel,
 * AddHeroKilling, SetDead and OnUpdate. SetDead records the death time and takes the revival delay
 * for the current level. While the hero is dead, OnUpdate either refreshes the countdown shown for
 * the local player's hero or, once the delay has passed, revives the hero at its birth point.
 */
using UnityEngine;

public class MobaRoleData
{
    public int m_level = 1;		//等级
    public int m_curExp;		//当前经验
    public int m_levelExp = 1;      //当前升级所需经验
    /// <summary>
    /// Max HP and MP recorded at the last level change, so SetLevel can add the growth in max as
    /// extra current HP and MP.
    /// </summary>
    public int m_curMaxHp;
    public int m_curMaxMp;
    /// <summary>
    /// Revival delay in logic seconds, refreshed from the current level's row at each death.
    /// </summary>
    public float m_levelResurgenceTime = 1.0f;

    public int m_killHeroTotalCnt;
    /// <summary>
    /// Kills since the last death, which drive the spree titles; SetDead zeroes it.
    /// </summary>
    public int m_killHeroWithoutDeadCnt;
    /// <summary>
    /// Kills chained within KillContinueClampTime of each other, which drive the double and triple
    /// kill titles.
    /// </summary>
    public int m_killHeroContinueCnt;
    public int m_totalDeathCnt;
    float m_lastKillHeroTime;

    Skill m_hpRecoverSkill;
    public BaseRole m_hero;

    UIGameMoba m_mobaUI; //算是个缓存
    /// <summary>
    /// Logic time of the latest death, the base for the countdown and IsOnDeath.
    /// </summary>
    float m_roleDeadTime;
    bool m_hasDead = false;

    /// <summary>
    /// 初始化等级
    /// </summary>
    void InitLevel()
    {
        // Max HP and MP are read from the role before any level attribute fix is applied.
        m_level = 1;
        m_curExp = 0;
        m_curMaxHp = m_hero.max_hp;
        m_curMaxMp = m_hero.max_mp;

        // Threshold falls back to 1 when the table has no level-1 row; the revival delay then
        // keeps its field default.
        m_levelExp = 1;
        MobaRuleConfig.HeroLevelPrototype heroLvl = MobaRuleConfig.GetLevelInfo(m_level);
        if (heroLvl != null)
        {
            m_levelExp = heroLvl.m_needExp;
            m_levelResurgenceTime = heroLvl.m_levelResurgenceTime;
        }
    }

    /// <summary>
    /// At most one level-up per call: with a threshold of 100, 90 plus 30 gives 120, which leaves
    /// 20 and moves to the next level. Any leftover above the new threshold is only checked on the
    /// next call.
    /// </summary>
    public void AddExp(int exp)
    {
        m_curExp += exp;

        if (m_curExp >= m_levelExp)
        {
            // At the maximum level, experience is pinned to the threshold, so the bar shows full.
            if (m_level >= MobaRuleConfig.MaxHeroLevel)
            {
                m_level = MobaRuleConfig.MaxHeroLevel;
                m_curExp = m_levelExp;
            }
            else
            {
                m_curExp -= m_levelExp;
                SetLevel(m_level + 1);
            }
        }

        if (m_hero.m_isMe && MobaUI != null)
        {
            // The bar is only updated for the local player's hero.
            float percent = (float)m_curExp / (float)m_levelExp;
            MobaUI.SetHeroExpPercent(percent);
        }
    }

    /// <summary>
    /// Values below 1 become 1. Values above the maximum return without any change, and the same
    /// level returns early, so no effect plays and no attributes are refreshed.
    /// </summary>
    public void SetLevel(int level)
    {
        int lvl = level;
        if (lvl < 1)
        {
            lvl = 1;
        }
        else if (lvl > MobaRuleConfig.MaxHeroLevel)
        {
            lvl = MobaRuleConfig.MaxHeroLevel;
            return;
        }

        if (m_level == lvl) return;

        m_level = lvl;

        if (m_hero.m_isMe && !m_hasDead)
        {
            // 刷新升级特效
            string effName = "fx_moba_shengji";
            // The hero is passed as the callback argument; the loaded effect is placed at the hero
            // and set to follow its transform.
            ObjectPool.LoadPrefab(effName, delegate(GameObject effGo, object para)
            {
                if (effGo != null)
                {
                    BaseRole hero = para as BaseRole;
                    if (hero != null && effGo.transform != null)
                    {
                        effGo.transform.position = hero.transform.position;
                        EffectFollowBone.AddFollow(effGo, hero.transform, false);
                    }
                }
            }, m_hero, true);
        }

        // 刷新数据
        m_hero.SetMobaLevel(m_level);
        // Without a table row for the new level, the level number changes but the threshold and
        // attributes stay as before.
        MobaRuleConfig.HeroLevelPrototype heroLvl = MobaRuleConfig.GetLevelInfo(m_level);
        if (heroLvl != null)
        {
            m_levelExp = heroLvl.m_needExp;
            m_hero.m_attriAgent.SetMobaLevelAttributeFix(heroLvl.m_attriFixData);
            m_hero.m_attriAgent.ResetMaxHPMP();
            // A living hero gains the rise in max HP and MP as current HP and MP, capped at the
            // new max; max 1000 to 1100 with 600 HP gives 700. A dead hero skips this.
            if (!m_hasDead)
            {
                int hpAdd = m_hero.max_hp - m_curMaxHp;
                if (hpAdd < 0) hpAdd = 0;
                m_hero.hp = m_hero.hp + hpAdd;
                if (m_hero.hp > m_hero.max_hp) m_hero.hp = m_hero.max_hp;

                int mpAdd = m_hero.max_mp - m_curMaxMp;
                if (mpAdd < 0) mpAdd = 0;
                m_hero.m_mp = m_hero.m_mp + mpAdd;
                if (m_hero.m_mp > m_hero.max_mp) m_hero.m_mp = m_hero.max_mp;
            }

            // Stored even while dead, so the next level-up measures growth from the new max.
            m_curMaxHp = m_hero.max_hp;
            m_curMaxMp = m_hero.max_mp;

            if (m_hero.m_isMe && !m_hasDead)
            {
                MainThread.instance.nguiManager.battleAgent.SetHp(m_hero.hp, m_hero.max_hp);
                MainThread.instance.nguiManager.battleAgent.SetMp(m_hero.m_mp, m_hero.max_mp);
            }
        }
    }

    void InitKilling()
    {
        m_lastKillHeroTime = 0;
        m_killHeroTotalCnt = 0;
        m_killHeroWithoutDeadCnt = 0;
        m_killHeroContinueCnt = 0;
    }

    /// <summary>
    /// With the defaults 4, 5, 6 and 8, the 4th kill without dying gives KillingSpree, the 5th
    /// Dominate, the 6th GodLike, the 7th nothing, and the 8th and every later one Legendary.
    /// </summary>
    public void AddHeroKilling(BaseRole killHero)
    {
        ++m_killHeroTotalCnt;
        ++m_killHeroWithoutDeadCnt;
        MobaRuleConfig.TitleProtatype titleData = null;
        if (m_killHeroWithoutDeadCnt == MobaRuleConfig.HeroKill01Num)
        {
            titleData = MobaRuleConfig.TriggerTitleBuffs("KillingSpree", m_hero, m_hero.m_battleTeam.m_isMeTeam);
        }
        else if (m_killHeroWithoutDeadCnt == MobaRuleConfig.HeroKill02Num)
        {
            titleData = MobaRuleConfig.TriggerTitleBuffs("Dominate", m_hero, m_hero.m_battleTeam.m_isMeTeam);
        }
        else if (m_killHeroWithoutDeadCnt == MobaRuleConfig.HeroKill03Num)
        {
            titleData = MobaRuleConfig.TriggerTitleBuffs("GodLike", m_hero, m_hero.m_battleTeam.m_isMeTeam);
        }
        else if (m_killHeroWithoutDeadCnt >= MobaRuleConfig.HeroKill04Num)
        {
            titleData = MobaRuleConfig.TriggerTitleBuffs("Legendary", m_hero, m_hero.m_battleTeam.m_isMeTeam);
        }
        if (MobaUI != null && titleData != null)
        {
            MobaUI.AddHeroKillWithoutDead(m_hero, titleData);
        }

        // Cleared so a spree title is not announced again as a chain title.
        titleData = null;
        // A kill within the clamp time of the previous one extends the chain. The 2nd and 3rd
        // kills give titles and later ones give none; a kill outside the window restarts the chain
        // at 1.
        if (MainTime.instance.logicTimePass <= (m_lastKillHeroTime + MobaRuleConfig.KillContinueClampTime))
        {
            ++m_killHeroContinueCnt;
            if (m_killHeroContinueCnt == 2)
            {
                titleData = MobaRuleConfig.TriggerTitleBuffs("DoubleKill", m_hero, m_hero.m_battleTeam.m_isMeTeam);
            }
            else if(m_killHeroContinueCnt == 3)
            {
                titleData = MobaRuleConfig.TriggerTitleBuffs("TribleKill", m_hero, m_hero.m_battleTeam.m_isMeTeam);
            }
            if (MobaUI != null && titleData != null)
            {
                MobaUI.AddHeroKillContinue(m_hero, titleData);
            }
        }
        else
        {
            m_killHeroContinueCnt = 1;
        }
        m_lastKillHeroTime = MainTime.instance.logicTimePass;
    }

    /// <summary>
    /// If the skill prototype is missing, the skill stays null; IsOnHpRecoverCD then reports true
    /// and UseHpRecover never fires.
    /// </summary>
    void InitHpRevoverSkill()
    {
        m_hpRecoverSkill = null;
        SkillPrototype skillProto = MainThread.instance.skillManager.GetSkillPrototype("moba_huifu", 1);
        if (skillProto != null)
        {
            m_hpRecoverSkill = new Skill(m_hero, skillProto);
            m_hpRecoverSkill.m_skillType = Skill.SkillType.ActiveSkill;
            m_hpRecoverSkill.m_roleSkillId = 5;
        }
    }

    //上恢复HP技能冷却时间
    public bool IsOnHpRecoverCD()
    {
        if (m_hpRecoverSkill == null)
        {
            return true;
        }
        return !m_hpRecoverSkill.Available;
    }

    public Skill GetHpRecoverSkill()
    {
        return m_hpRecoverSkill;
    }

    /// <summary>
    /// Forces the skill only when it is available, the hero is not already casting, and getHpMul()
    /// is below 1.
    /// </summary>
    public void UseHpRecover() {
        if (IsOnHpRecoverCD()) return;
        if (m_hero == null || m_hero.skillAgent.SkillEffecting()) return;
        if (m_hero.getHpMul() < 1f) {
            m_hero.skillAgent.ForceSkill(m_hpRecoverSkill);
        }
    }

    /// <summary>
    /// 获取战斗界面moba面板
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
    /// 死亡
    /// </summary>
    public void SetDead()
    {
        // Further calls are ignored until revival clears the flag, so one death counts once and
        // resets both streaks.
        if (m_hasDead) return;
        m_killHeroWithoutDeadCnt = 0;
        m_killHeroContinueCnt = 0;
        ++m_totalDeathCnt;
        m_roleDeadTime = MainTime.instance.logicTimePass;
        m_hasDead = true;

        //重置复活时间
        MobaRuleConfig.HeroLevelPrototype heroLvl = MobaRuleConfig.GetLevelInfo(m_level);
        // If the level has no row, the previous revival delay is kept.
        if (heroLvl != null)
        {
            m_levelResurgenceTime = heroLvl.m_levelResurgenceTime;
        }
    }

    /// <summary>
    /// 切换英雄了
    /// </summary>
    public void ChangeRole()
    {
        if (MobaUI != null)
        {
            // Refreshes the experience bar for the hero being switched to; -1 hides the death
            // countdown when that hero is alive and is the local player.
            float percent = (float)m_curExp / (float)m_levelExp;
            MobaUI.SetHeroExpPercent(percent);
            if (!m_hasDead && m_hero.m_isMe)
            {
                // 切换角色了，在界面上表现为复活了
                MobaUI.SetDeadCountdown(-1);
            }
        }
    }

    /// <summary>
    /// 复活
    /// </summary>
    void RecoverToBattle()
    {
        // Clearing the flag first stops OnUpdate from running the countdown or revival again.
        m_hasDead = false;
        // 复活
        m_hero.ResetBattle();
        m_hero.SetGroundPosition(m_hero.bornPoint);
        m_hero.baseController.controller.ForceChangeController("出生");
        // 无敌Debuff
        if (!m_hero.buffAgent.HasContainBuffId("100_1") 
            && !m_hero.buffAgent.HasContainBuffId("3013"))
        {
            // The buff is added only when neither of the two checked buff ids is present, so
            // revival does not stack it.
            BuffPrototype buffProto = MainThread.instance.buffManager.GetBuffPrototype("100_1");
            m_hero.buffAgent.AddBuffBattle(MainThread.instance.buffManager.Create(buffProto));
        }
        //复活显示血条
        m_hero.CreateAndSetHpBar(false);

        if (m_hero.m_isMe)
        {
            // 初始化血蓝
            MainThread.instance.nguiManager.battleAgent.SetHp(m_hero.hp, m_hero.max_hp);
            MainThread.instance.nguiManager.battleAgent.SetMp(m_hero.m_mp, m_hero.max_mp);
            if (MobaUI != null)
            {
                // 关闭复活倒计时
                MobaUI.SetDeadCountdown(-1);
            }
        }
    }

    /// <summary>
    /// 获取复活倒计时
    /// </summary>
    public int RecoverCountDown()
    {
        // Rounds up, so 2.1 seconds left shows as 3; it returns 0 when alive or when the time is
        // up.
        return Mathf.CeilToInt(GetCountDownTime());
    }

    public float GetCountDownTime()
    {
        if (!m_hasDead) //没领死亡直接返回0
        {
            return 0;
        }
        // With a delay of 10, a death at 50 and the time now 57.5, this gives 2.5.
        float countDown = m_levelResurgenceTime - (MainTime.instance.logicTimePass - m_roleDeadTime);
        if (countDown <= 0)
        {
            return 0;
        }
        return countDown;
    }

    /// <summary>
    /// 是否死亡中
    /// </summary>
    public bool IsOnDeath()
    {
        // Compares times only and ignores m_hasDead, so callers check the flag first, as OnUpdate
        // does.
        if (MainTime.instance.logicTimePass < m_roleDeadTime + m_levelResurgenceTime)
        {
            return true;
        }
        return false;
    }

    public void Init(BaseRole role)
    {
        // m_hero is set first because InitLevel and InitHpRevoverSkill both read it.
        m_hero = role;
        m_hasDead = false;
        m_mobaUI = null;
        InitLevel();
        InitKilling();
        InitHpRevoverSkill();
    }

    public void OnUpdate()
    {
        // Nothing happens while alive; during death, only the local player's hero drives the
        // countdown display, but revival runs for every hero.
        if (m_hasDead)
        {
            if (IsOnDeath())
            {
                if (m_hero.m_isMe && MobaUI != null)
                    MobaUI.SetDeadCountdown(RecoverCountDown());
            }
            else
            {
                RecoverToBattle();
            }
        }
    }
}
