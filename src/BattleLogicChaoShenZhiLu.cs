/*
 * Builds a team from the current hard-level record of the CSZL agent and keeps each hero's blood
 * in that record in step with battle. Heroes with zero blood are skipped unless every hero has
 * zero, in which case all are revived with blood 1. The first hero with role data becomes the
 * active role, and the rest are added without title names. Stored blood and buffs are applied on a
 * role's first Born message and again when the player switches to it, and the outgoing or dying
 * hero's hp is written back.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 超神之路英雄交替战斗逻辑
/// </summary>
public class BattleLogicChaoShenZhiLu : BattleLogicUpDown
{
    CSZLAgentNew m_agent = null;
    public BattleLogicChaoShenZhiLu(RoleBattleTeam battleTeam, long dbid, SummonerData data, Vector3 bornPos, IObject.Team team, bool isMe, System.Object para)
    {
        List<string> chosedRoleNames = new List<string>();

        m_agent = NGUIManager.instance.cszlAgentNew;
        CSZLHardInfo curInfo = m_agent.GetCur();

        data.roleData = null;
        bool noHeroBlood = true;
        for (int i = 0; i < curInfo.GetHerosCount(); i++)
        {
            CSZLHeroInfo heroInfo = curInfo.FindHeroByIdx(i);
            if (heroInfo != null && heroInfo.blood != 0)
            {
                noHeroBlood = false;
            }
        }
        // Example: blood values [0, 40, 0] add only the second hero; [0, 0] sets both to 1 and
        // adds both.
        for (int i = 0; i < curInfo.GetHerosCount(); i++)
        {
            CSZLHeroInfo heroInfo = curInfo.FindHeroByIdx(i);
            if (heroInfo == null 
                || (heroInfo.blood == 0 && !noHeroBlood))
            {
                continue;
            }
            if (heroInfo.blood == 0 && noHeroBlood)
            {
                heroInfo.blood = 1;
            }
            RoleData roleData = data.GetRoleData(heroInfo.heroId);

            if (roleData == null)
            {
                continue;
            }
            chosedRoleNames.Add(heroInfo.heroId);

            // The first hero with role data becomes the active role. If none is found, the error
            // below is logged and construction continues with null role data.
            if (data.roleData == null)
            {
                data.roleData = roleData;
            }
        }

        data.SetBattleList(chosedRoleNames);
        if (data.roleData == null)
        {
            Debuger.LogError("超神之路没有队伍可以创建");
        }

        m_summonerData = data;
        SetActiveRole(AddRole(battleTeam, dbid, data.roleData, bornPos, team, isMe, true), isMe);

        foreach (string name in data.GetBattleList())
        {
            RoleData defaultData = data.GetBattleRoleData(name);
            if (defaultData != null
                && defaultData != data.roleData)
            {
                Role role = AddRole(battleTeam, dbid, defaultData, bornPos, team, isMe, false);
                role.m_createTitleName = false;
            }
        }
    }
    protected override void RoleLoadEnd(IObject obj, object p)
    {
        BaseRole role = obj as BaseRole;
        if (role != null)
        {
            // This flag is captured per role, so each role's handler applies blood and buffs only
            // on its first Born message.
            bool isFirst = true;
            role.m_message.AddMessageCall(RoleMessageDefine.Type.Born, delegate (System.Object para)
            {
                if (!isFirst)
                {
                    return;
                }
                // 先设置血量
                m_agent.SetHeroBloodAndBuffs(role);
                isFirst = false;
            });
        }
        base.RoleLoadEnd(obj, p);
    }
    public override void OnLeaveScene()
    {
    }
    public override void OnChangeRole(BaseRole toRole, bool isInit)
    {
        // 保存血量
        BaseRole curRole = GetCurRole();
        CSZLHardInfo curInfo = m_agent.GetCur();
        if (curRole != null && !isInit)
        {
            // The outgoing hero's hp is written back, or 0 if it is dead, before the base switches
            // roles. This is skipped on the initial switch.
            if (curRole.isdeath)
            {
                curInfo.SetHero(curRole.m_initPrototypeId, 0);
            }
            else
            {
                curInfo.SetHero(curRole.m_initPrototypeId, curRole.hp);
            }
        }
        base.OnChangeRole(toRole, isInit);

        // The initial switch relies on the Born handler instead of applying blood here.
        if (isInit)
        {
            return;
        }

        // 切换英雄的时候马上设置血量
        m_agent.SetHeroBloodAndBuffs(toRole);
    }
    public override void OnDeadOneRole(BaseRole role)
    {
        base.OnDeadOneRole(role);

        // 被杀死的时候保存血量数据
        CSZLHardInfo curInfo = m_agent.GetCur();
        curInfo.SetHero(role.m_initPrototypeId, 0);
    }
}
