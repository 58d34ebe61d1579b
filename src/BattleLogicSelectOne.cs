/*
 * Spawns one role and makes it active. For the local player it prefers the role last picked
 * through BattleLogicUpDown.ChangePlayer; otherwise it falls back to the summoner's main role
 * data, and it creates nothing when both are null.
 */
using UnityEngine;

//只出一个角色，没有副战逻辑
public class BattleLogicSelectOne : BattleLogicBase
{
    public BattleLogicSelectOne(RoleBattleTeam battleTeam, long dbid, SummonerData data, Vector3 bornPos, IObject.Team team, bool isMe)
    {
        //选择区域过来的
        RoleData roleData = null;
        if (isMe && !string.IsNullOrEmpty(BattleLogicUpDown.m_lastChooseRoleid))
        {
            roleData = data.GetBattleRoleData(BattleLogicUpDown.m_lastChooseRoleid);
        }
        // The fallback applies when this is not the player, when no choice was recorded, or when
        // the recorded id has no battle role data.
        if (roleData == null)
            roleData = data.roleData;

        if (roleData != null)
        {
            Role role = Role.Create(dbid, roleData, bornPos, Quaternion.identity, team, isMe, true);
            role.m_createTitleName = true;
            if (isMe)
            {
                role.m_teamFlg = BaseRole.TeamFlg.MeTeam;
            }
            else
            {
                role.m_teamFlg = BaseRole.TeamFlg.Other;
            }
            role.m_battleTeam = battleTeam;
            m_roles.Add(role);
            SetActiveRole(role, isMe);
        }
    }
}
