/*
 * Builds one side of a battle from the summoner's main role plus one role for each teammate
 * returned by TeamAgent, then tracks deaths, camera switching and slave HP for that side. The
 * constructor adds the main role first, so it sits at m_roles[0], which OnFinishCreateAllRole
 * passes to BattleLogicUpAll.SetFriendBattleType as the main role. OnDeadOneRole declares a loss
 * once every role returned by GetRoles is dead. OnClickSlaveUI only moves the camera after the
 * main role has died.
 */
using System.Collections.Generic;
using UnityEngine;

//双方出2个角色，开始默认调换场战斗逻辑
public class BattleLogicFriendTeam : BattleLogicBase
{
    public BattleLogicFriendTeam(RoleBattleTeam battleTeam, long dbid, SummonerData data, Vector3 bornPos, IObject.Team team, bool isMe)
    {
        //两个角色都加进去
        SetActiveRole(AddRole(battleTeam, dbid, data.roleData, bornPos, team, isMe, true), isMe);

        //逻辑上的所有角色
        List<SummonerData> mList = TeamAgent.getTeammateList();
        // Holds the dbids already added. It starts with the summoner's own id so the summoner's
        // entry in the teammate list is not added a second time.
        List<long> tempList = new List<long>();
        tempList.Add(data.id.dbid);
        if (mList != null)
        {
            for (int i = 0; i < mList.Count; ++i)
            {
                SummonerData playerData = mList[i];

                RoleData roleData = playerData.roleData;
                // Skips teammates with no role data, and any whose dbid matches the passed dbid or
                // was already seen, so a repeated dbid in mList yields only one role.
                if (roleData == null || playerData.id.dbid == dbid || tempList.Contains(playerData.id.dbid))
                    continue;
                tempList.Add(playerData.id.dbid);

                // Teammate roles are created under the owner's dbid with isMe false, so they are
                // flagged Other; the owner's isMe is passed as isMain, which only decides whether
                // a default controller is set.
                Role roleInfo = AddRole(battleTeam, dbid, roleData, bornPos, team, false, isMe);
                roleInfo.m_hartred.SetFov(-1.0f);		//友方仇恨半径设置为无穷大
            }
        }
    }

    protected Role AddRole(RoleBattleTeam battleTeam, long dbid, RoleData roledata, Vector3 bornPos, IObject.Team team, bool isMe, bool isMain)
    {
        // Only a main role can become the player-controlled role; every non-main role gets false
        // here.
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
        // Only main roles get a default controller state, chosen by isMe.
        if (isMain)
            role.m_defaultController = MapLevelInfo.GetStateNameByFriendBattleType(isMe);
        return role;
    }

    public override void OnFinishCreateAllRole()
    {
        // Relies on the constructor having added at least one role; on an empty m_roles the index
        // throws.
        BattleLogicUpAll.SetFriendBattleType(m_roles, m_roles[0], LevelLogicManage.instance.GetMapLevelInfo().friendBattleType);
    }

    public override void OnDeadOneRole(BaseRole role)
    {
        if (role.m_isMe)
        {
            NGUIManager.instance.battleAgent.GLPanel.ClosePlayerSkills(false);
            // The count includes dead roles, so the tip shows whenever the side had more than one
            // role.
            if (GetRoles().Count > 1)
            {
                NGUIManager.instance.battleAgent.GLPanel.SetFriendTeamTipsActive(true);
            }
        }
        // Null entries are not counted as dead. Example: with 3 roles, two deaths give 2 < 3 and
        // play continues; the third gives 3 >= 3 and SetWinLost(false). An empty list gives 0 >=
        // 0, which is also a loss.
        int deathCount = 0;
        List<BaseRole> mlist = GetRoles();
        for (int i = 0; i < mlist.Count; i++)
        {
            if (null != mlist[i] && mlist[i].isdeath)
            {
                ++deathCount;
            }
        }

        //全部角色死亡 输了
        if (deathCount >= mlist.Count)
        {
            LevelLogicManage.instance.SetWinLost(false);
        }
    }

    public override void OnClickSlaveUI(int uiindex, BaseRole fromrole, BaseRole toRole)
    {
        if (!toRole.m_battleTeam.m_isMeTeam)
            return;


        BaseRole mainrole = GetMainRole();
        // The camera only jumps to the clicked role when a main role exists and is already dead.
        if (mainrole == null || !mainrole.isdeath)
            return;

        MainThread.instance.m_cameraCtrl.SetMe(toRole, true);
    }

    public override void OnUpdate()
    {
        UISlaveManage.instance.UpdateSlaveHP();
    }
}
