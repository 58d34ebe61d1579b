/*
 * Collects each hero's attack value for the player's battle team and for up to three enemy slots,
 * then scales every value against the highest one found on either side. AddAboutOverData must run
 * first: it rebuilds both static arrays and the shared maximum, and the two getters only sort and
 * return what it stored. Because the maximum spans both teams, the strongest hero overall gets
 * rate 1 and every other rate is relative to that hero.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class OverDateDeal
{
    private static OverHeroInfo[] m_OwnData = new OverHeroInfo[0];

    private static OverHeroInfo[] m_EnemyData = new OverHeroInfo[0];

    /// <summary>
    /// Reset to int.MinValue at the start of each rebuild so that the first value compared always
    /// replaces it.
    /// </summary>
    private static int m_MaxFight = int.MinValue;

    public static void AddAboutOverData()
    {
        m_MaxFight = int.MinValue;
        Role ownPlayer =MainThread.instance.roleManager.battlePlayer;
        RoleBattleTeam ownBattle=ownPlayer.m_battleTeam;
        // Every role the battle logic returns is counted, so the own array has exactly one entry
        // per role, in the same order.
        List<BaseRole> OwnBaseRoles = ownBattle.battleLogic.GetRoles();
        BaseRole tempBase = null;
        int aliveCount=OwnBaseRoles.Count;
        m_OwnData = new OverHeroInfo[aliveCount];
        OverHeroInfo tempInfo = null;
        for (int i = 0; i <aliveCount; i++)
        {
            tempBase = OwnBaseRoles[i];
            tempInfo = new OverHeroInfo();
            tempInfo.hero_icon_name = tempBase.prototype.icon;
            tempInfo.hero_fight_value = tempBase.m_battleRecord.GetValue(RoleBattlerRecord.Record.AttackValue);
            if(m_MaxFight<tempInfo.hero_fight_value)
            {
                m_MaxFight = tempInfo.hero_fight_value;
            }
            m_OwnData[i] = tempInfo;
        }
        SummonerData _enemySum = SummonerDataParse.GetEnemy();
        // When there is no enemy data, m_EnemyData is emptied and only the own rates are computed
        // before the method returns.
        if(_enemySum==null)
        {
            m_EnemyData = new OverHeroInfo[0];
            for (int m = 0; m < aliveCount; m++)
            {
                // Example: own values 300 and 600 give a maximum of 600 and rates of 0.5 and 1.
                m_OwnData[m].hero_fight_rate = (float)m_OwnData[m].hero_fight_value / (float)m_MaxFight;
            }
            return;
        }
        List<RoleData> arrs = new List<RoleData>();
        RoleData _tempRoleData = null;
        // Enemy slots 0 to 2 are probed. Empty slots return null and are skipped, so m_EnemyData
        // has no gaps and holds between zero and three entries.
        for(int j=0;j<3;j++)
        {
            _tempRoleData = _enemySum.GetBattleRoleDataByID(j);
            if(_tempRoleData!=null)
            {
                arrs.Add(_tempRoleData);
            }
        }
        m_EnemyData = new OverHeroInfo[arrs.Count];
        int aliveEnemyCount=arrs.Count;
        RolePrototype _tempRolePro =null;
        for(int k=0;k<aliveEnemyCount;k++)
        {
            tempInfo = new OverHeroInfo();
            _tempRolePro = RolePrototype.Get(arrs[k].roleid);
            tempInfo.hero_icon_name = _tempRolePro.icon;
            tempInfo.hero_fight_value = arrs[k].role.m_battleRecord.GetValue(RoleBattlerRecord.Record.AttackValue);
            if (m_MaxFight < tempInfo.hero_fight_value)
            {
                m_MaxFight = tempInfo.hero_fight_value;
            }
            m_EnemyData[k] = tempInfo;
        }
        // Rates are computed only after the enemy loop so that the maximum covers both sides. For
        // example, own 200 and 400 with enemy 800 give 0.25, 0.5 and 1. Because tempInfo refers to
        // the array element, setting its rate updates the stored entry.
        for (int m = 0; m < aliveCount; m++)
        {
            tempInfo = m_OwnData[m];
            tempInfo.hero_fight_rate = (float)tempInfo.hero_fight_value / (float)m_MaxFight;
        }
        for (int n = 0; n < aliveEnemyCount;n++)
        {
            tempInfo =m_EnemyData[n];
            tempInfo.hero_fight_rate = (float)tempInfo.hero_fight_value / (float)m_MaxFight;
        }
    }

    public static OverHeroInfo[] GetCurrentMyHeroFightData() 
    {
        // Sorts the stored array in place, so later reads also see the descending order. The same
        // array is returned, not a copy.
        Array.Sort(m_OwnData, CompareInfo);
        return m_OwnData; 
    }

    public static OverHeroInfo[] GetCurrentEnemyFightData()
    {
        Array.Sort(m_EnemyData,CompareInfo);
        return m_EnemyData; 
    }

    /// <summary>
    /// Orders entries by hero_fight_value, highest first. A larger value returns -1 so it sorts
    /// ahead, and equal values compare as 0.
    /// </summary>
    private static int CompareInfo(OverHeroInfo one,OverHeroInfo two)
    {
        if(one.hero_fight_value>two.hero_fight_value)
        {
            return -1;
        }
        else if(one.hero_fight_value<two.hero_fight_value)
        {
            return 1;
        }
        else
        {
            return 0;
        }
    }
}
