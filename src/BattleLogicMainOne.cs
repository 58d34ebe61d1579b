/*
 * Spawns a single role from the summoner's main role data and makes it active; if that data is
 * null, no role is created. OnChangeRole swaps the current role for another in place. It takes the
 * old role out of the role manager without destroying it, moves the new role to the old role's
 * position and rotation, resets and registers it, transfers hatred to it and makes it active.
 */
using UnityEngine;

//只出主人1个角色，没有副战逻辑
public class BattleLogicMainOne : BattleLogicBase
{
    public BattleLogicMainOne(RoleBattleTeam battleTeam, long dbid, SummonerData data, Vector3 bornPos, IObject.Team team, bool isMe)
    {
        RoleData roleData = data.roleData;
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

    public override void OnChangeRole(BaseRole toRole, bool isInit)
    {
        BaseRole oldrole = GetCurRole();
        // The old role is only removed from the manager, not destroyed, so it can be switched back
        // in later.
        MainThread.instance.roleManager.RemoveNoDestroy(oldrole);
        Transform fromRoleTransform = oldrole.transform;
        toRole.transform.gameObject.SetActive(true);
        if (fromRoleTransform != null)
        {
            toRole.transform.position = fromRoleTransform.position;
            toRole.transform.rotation = fromRoleTransform.rotation;
        }
        // A dead target only logs an error; the switch still goes ahead.
        if (toRole.isdeath)
        {
            Debuger.LogError("角色已经死亡了还切换");
        }

        toRole.baseController.controller.Reset();
        if (!toRole.baseController.gameObject.activeSelf)
        {
            toRole.baseController.gameObject.SetActive(true);
        }
        MainThread.instance.roleManager.AddRole(toRole);
        RoleHatred.ChangeRoleHarted(oldrole, toRole);

        SetActiveRole(toRole, toRole.m_isMe);

        // Only a role on my team has its default controller set to the friend-battle state for
        // true.
        if (toRole.m_battleTeam.m_isMeTeam)
        {
            toRole.baseController.controller.ChangeDefaultCtrl(MapLevelInfo.GetStateNameByFriendBattleType(true));
        }
    }
}
