/*
 * Puts the main role and every other battle-list role on the field at once and lets the player
 * switch which one is controlled. The parameterless constructor creates no roles. A switch calls
 * SwitchMe on the old and new roles, makes the new one active, then reapplies SetFriendBattleType
 * so the uncontrolled roles are paired around the new main role. SetFriendBattleType is static and
 * is also called by BattleLogicFriendTeam.
 */
using System.Collections.Generic;
using UnityEngine;

//直接出N个角色，没有副战逻辑
public class BattleLogicUpAll : BattleLogicBase
{
    public BattleLogicUpAll()
    {
    }

    public BattleLogicUpAll(RoleBattleTeam battleTeam, long dbid, SummonerData data, Vector3 bornPos, IObject.Team team, bool isMe)
    {
        SetActiveRole(AddRole(battleTeam, dbid, data.roleData, bornPos, team, isMe, true), isMe);

        List<string> battleRoleList = data.GetBattleList();
        foreach (string roleId in battleRoleList)
        {
            RoleData roleData = data.GetBattleRoleData(roleId);
            // Skips null data and the main role's own data, which was added just above.
            if (roleData == null || roleData == data.roleData)
                continue;
            Role role = AddRole(battleTeam, dbid, roleData, bornPos, team, isMe, false);
            role.m_createTitleName = false;
            // Extra roles get the same unlimited hatred radius used by the other multi-role
            // logics.
            role.m_hartred.SetFov(-1.0f);
        }
    }

    protected Role AddRole(RoleBattleTeam battleTeam, long dbid, RoleData roledata, Vector3 bornPos, IObject.Team team, bool isMe, bool isMain)
    {
        // Only the main role can be created as the player-controlled role.
        Role role = Role.Create(dbid, roledata, bornPos, Quaternion.identity, team, isMain ? isMe : false, true);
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
        // Only my side sets a default controller; roles on the other side keep whatever
        // Role.Create assigned.
        if (isMe)
            role.m_defaultController = MapLevelInfo.GetStateNameByFriendBattleType(isMain);
        return role;
    }

    public override void OnClickSlaveUI(int uiindex, BaseRole fromrole, BaseRole torole)
    {
        // A slave click switches at once, passing isInit false.
        OnChangeRole(torole, false);
    }

    //设置主副角索敌方式
    public static void SetFriendBattleType(List<BaseRole> roles, BaseRole mainrole, MapLevelInfo.FriendBattleType type)
    {
        // Acts only for the Follow type with more than two roles. It pairs the first two roles
        // other than mainrole so that each keeps its distance from the other. Example: roles
        // [A,B,C,D] with main B pairs A and C and leaves D alone. With two roles nothing changes.
        if (type == MapLevelInfo.FriendBattleType.Follow && roles.Count > 2)
        {
            BaseRole[] mylist = new BaseRole[2];
            int myindex = 0;
            for (int i = 0; i < roles.Count; i++)
            {
                if (roles[i] == mainrole)
                    continue;
                mylist[myindex++] = roles[i];
                // Stops after the first pair. Each cast assumes the "跟随主人" controller is a
                // FriendController.
                if(myindex == 2)
                {
                    ((FriendController)mylist[0].baseController.controller.GetController("跟随主人")).SetKeepDistanceRole(mylist[1]);
                    ((FriendController)mylist[1].baseController.controller.GetController("跟随主人")).SetKeepDistanceRole(mylist[0]);
                    break;
                }
            }
        }
    }

    public override void OnChangeRole(BaseRole toRole, bool isInit)
    {
        // Switching to a role outside my team is ignored.
        if (!toRole.m_battleTeam.m_isMeTeam)
            return;


        //切换队长
        BaseRole fromRole = GetCurRole();     //将原来角色切换为非控制状态

        if (!toRole.skillAgent.SkillEffecting())
            toRole.baseController.OnModelExit();

        Role mainRole = fromRole as Role;
        Role toMainRole = toRole as Role;

        mainRole.SwitchMe(false, MapLevelInfo.GetStateNameByFriendBattleType(false));
        toMainRole.SwitchMe(true, MapLevelInfo.GetStateNameByFriendBattleType(true));

        SetActiveRole(toRole, toRole.m_isMe);

        //切换　刷新友方AI类型
        SetFriendBattleType(m_roles,toRole, LevelLogicManage.instance.GetMapLevelInfo().friendBattleType);
    }

    public override void OnUpdate()
    {
        UISlaveManage.instance.UpdateSlaveHP();
    }
}
