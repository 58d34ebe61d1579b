/*
 * Builds a MOBA-style side from the summoner's main role plus every other role in its battle list.
 * Each role starts with level-1 MOBA attribute fixes and a blood bar. Clicking a slave icon hands
 * control to another role on my team. When that role is the player's, the click also rebinds the
 * camera, input, slave icons, skill UI and HUD to it. OnUpdate refreshes slave HP for my team and
 * ticks the team's MOBA camp data every frame, using the stored m_battleTeam.
 */
using System.Collections.Generic;
using UnityEngine;

public class BattleLogicMoba : BattleLogicBase
{
    /// <summary>
    /// Kept from the constructor so OnUpdate can reach the team's camp data.
    /// </summary>
    private RoleBattleTeam m_battleTeam;
    public BattleLogicMoba(RoleBattleTeam battleTeam, long dbid, SummonerData data, Vector3 bornPos, IObject.Team team, bool isMe)
    {
        m_battleTeam = battleTeam;

        Role role = AddRole(battleTeam, dbid, data.roleData, bornPos, team, isMe, true);
        role.m_createTitleName = true;
        role.m_createBloodBar = true;
        SetActiveRole(role, isMe);

        List<string> battleRoleList = data.GetBattleList();
        foreach (string roleId in battleRoleList)
        {
            RoleData roleData = data.GetBattleRoleData(roleId);
            // Skips null data and the main role's own data, which was already added as the main
            // role.
            if (roleData == null || roleData == data.roleData)
                continue;
            Role extraRole = AddRole(battleTeam, dbid, roleData, bornPos, team, isMe, false);
            extraRole.m_createTitleName = false;
            extraRole.m_createBloodBar = true;
            extraRole.m_hartred.SetFov(-1.0f);
        }
    }

    protected Role AddRole(RoleBattleTeam battleTeam, long dbid, RoleData roledata, Vector3 bornPos, IObject.Team team, bool isMe, bool isMain)
    {
        // Only the main role can be created as the player-controlled role; extras always get
        // false.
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

        // Every role starts at level 1. If the config has no level-1 entry, no attribute fix is
        // applied.
        MobaRuleConfig.HeroLevelPrototype info = MobaRuleConfig.GetLevelInfo(1);
        if (info != null)
        {
            role.m_attriAgent.SetMobaLevelAttributeFix(info.m_attriFixData);
        }

        // The main role on my side gets the state for true; my side's extra roles and every role
        // on the other side get the state for false.
        if (isMe)
            role.m_defaultController = MapLevelInfo.GetStateNameByFriendBattleType(isMain);
        else
            role.m_defaultController = MapLevelInfo.GetStateNameByFriendBattleType(false);
        return role;
    }

    /// <summary>
    /// Role deaths trigger nothing in this mode, so no win or loss is decided here.
    /// </summary>
    public override void OnDeadOneRole(BaseRole role)
    {
    }

    public override void OnClickSlaveUI(int uiindex, BaseRole fromrole, BaseRole toRole)
    {
        if (!toRole.m_battleTeam.m_isMeTeam)
            return;

        //切换队长
        BaseRole fromRole = GetCurRole();     //将原来角色切换为非控制状态
        // OnModelExit runs on the target only while SkillEffecting() is false.
        if (!toRole.skillAgent.SkillEffecting())
            toRole.baseController.OnModelExit();

        // Both casts assume Role; if either is not a Role, the SwitchMe calls below throw a
        // NullReferenceException.
        Role mainRole = fromRole as Role;
        Role toMainRole = toRole as Role;

        // The old role gives up control before the new one takes it, each with the matching state
        // name.
        mainRole.SwitchMe(false, MapLevelInfo.GetStateNameByFriendBattleType(false));
        toMainRole.SwitchMe(true, MapLevelInfo.GetStateNameByFriendBattleType(true));
        if (toRole.m_mobaData != null)
            toRole.m_mobaData.ChangeRole();

        toRole.ChangeTitleName(fromRole);

        // The active role is assigned directly here. OnChangeRole sets it through SetActiveRole
        // instead.
        m_activeRole = toRole;
        if (!toRole.m_isMe) return; //不让ai去移动相机
        // Everything from here rebinds systems that only the player's own role drives: the battle
        // player, follow camera, camera controller, input, slave icons, skill UI and the HUD head,
        // HP and MP.
        MainThread.instance.roleManager.SetBattlePlayer(toMainRole);
        SndFollowCamera.instance.m_role = toRole;

        MainThread.instance.m_cameraCtrl.SetMe(toRole, true);
        RoleInput.SetInputRole(toRole);
        UISlaveManage.instance.ChangeSlaveIcon(toRole, fromRole);
        UISkillManage.SetRole(toRole);

        MainThread.instance.nguiManager.battleAgent.SetHead(toRole.prototype.iconCircle);
        MainThread.instance.nguiManager.battleAgent.SetHp(toRole.hp, toRole.max_hp);
        MainThread.instance.nguiManager.battleAgent.SetMp(toRole.m_mp, toRole.max_mp, true);
    }

    /// <summary>
    /// Does the same control hand-over as OnClickSlaveUI, but without the MOBA data, title and UI
    /// rebinding.
    /// </summary>
    public override void OnChangeRole(BaseRole toRole, bool isInit)
    {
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
    }

    public override void OnUpdate()
    {
        // Slave HP bars are refreshed only for my team, while camp data is ticked for either side.
        if (m_battleTeam.m_isMeTeam)
            UISlaveManage.instance.UpdateSlaveHP();

        if (m_battleTeam != null)
            m_battleTeam.m_mobaCampData.Update();
    }
}
