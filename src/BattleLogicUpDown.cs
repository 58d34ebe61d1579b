/*
 * Runs a substitution mode. Every battle-list role is created, but once loaded, each role other
 * than the summoner's main role is hidden, stripped of temporary buffs and removed from the role
 * manager, so one role is on the field at a time. ChangePlayer records the chosen prototype id and
 * forces the outgoing role into the "换人退场" controller with the incoming role. OnChangeRole does
 * the actual swap when called. ChangeRandomRole picks a random living bench role.
 */
using System.Collections.Generic;
using UnityEngine;

//副将出战逻辑
public class BattleLogicUpDown : BattleLogicBase
{
    /// <summary>
    /// Kept so RoleLoadEnd can tell the main role from the bench roles.
    /// </summary>
    protected SummonerData m_summonerData;
    /// <summary>
    /// Static, so it outlives this instance; BattleLogicSelectOne reads it to spawn the last chosen
    /// role.
    /// </summary>
    public static string m_lastChooseRoleid;

    public BattleLogicUpDown()
    {
    }

    public BattleLogicUpDown(RoleBattleTeam battleTeam, long dbid, SummonerData data, Vector3 bornPos, IObject.Team team, bool isMe)
    {
        m_summonerData = data;

        //第一个角色
        SetActiveRole(AddRole(battleTeam, dbid, data.roleData, bornPos, team, isMe, true), isMe);

        List<string> battleRoleList = data.GetBattleList();
        foreach (string roleId in battleRoleList)
        {
            RoleData roleData = data.GetBattleRoleData(roleId);
            if (roleData == null || roleData == data.roleData)
                continue;
            Role role = AddRole(battleTeam, dbid, roleData, bornPos, team, isMe, false);
            role.m_createTitleName = false;
        }
    }

    protected Role AddRole(RoleBattleTeam battleTeam, long dbid, RoleData roledata, Vector3 bornPos, IObject.Team team, bool isMe, bool addToRoleManage)
    {
        // Unlike the other logics, isMe is passed straight through for every role, bench roles
        // included.
        Role role = Role.Create(dbid, roledata, bornPos, Quaternion.identity, team, isMe, true);
        role.m_battleTeam = battleTeam;
        if (isMe)
        {
            role.m_teamFlg = BaseRole.TeamFlg.MeTeam;
        }
        else
        {
            role.m_teamFlg = BaseRole.TeamFlg.Other;
        }
        m_roles.Add(role);
        // Hiding bench roles waits for this load callback, because the transform only exists once
        // loading ends.
        role.SetLoadEnd(RoleLoadEnd, null);
        return role;
    }

    protected virtual void RoleLoadEnd(IObject obj, object p)
    {
        Role role = obj as Role;
        if (role == null)
            return;

        // A reference comparison against the summoner's main role data, so only the main role
        // stays visible and registered.
        if (role.m_roledata != m_summonerData.roleData)
        {
            role.buffAgent.RemoveAllTempBuff();
            role.transform.gameObject.SetActive(false);
            MainThread.instance.roleManager.RemoveNoDestroy(role);
        }
    }

    public override void OnChangeRole(BaseRole toRole, bool isInit)
    {
        BaseRole oldrole = GetCurRole();
        Transform fromRoleTransform = oldrole.transform;
        Transform toroletransform = toRole.transform;
        // If the new role has no loaded transform, the switch is abandoned and the old role stays
        // in the role manager.
        if (toroletransform == null || toroletransform.gameObject == null)
        {
            Debuger.LogError("OnChangeRoleError " + oldrole.m_initPrototypeId + " " + toRole.m_initPrototypeId + " isInit:" + isInit);
            return;
        }
        // The old role leaves the manager before the new one is added, and the new role takes the
        // old role's position and rotation.
        MainThread.instance.roleManager.RemoveNoDestroy(oldrole);
        toroletransform.gameObject.SetActive(true);
        if (fromRoleTransform != null)
        {
            toRole.transform.position = fromRoleTransform.position;
            toRole.transform.rotation = fromRoleTransform.rotation;
        }
        // A dead target only logs an error; the switch continues.
        if (toRole.isdeath)
        {
            Debuger.LogError("角色已经死亡了还切换");
        }

        toRole.baseController.controller.Reset();
        if (!toroletransform.gameObject.activeSelf)
        {
            toroletransform.gameObject.SetActive(true);
        }
        MainThread.instance.roleManager.AddRole(toRole);
        RoleHatred.ChangeRoleHarted(oldrole, toRole);

        SetActiveRole(toRole, toRole.m_isMe);

        if (toRole.m_battleTeam.m_isMeTeam)
        {
            toRole.baseController.controller.ChangeDefaultCtrl(MapLevelInfo.GetStateNameByFriendBattleType(true));
        }

        // Adds buff "100_1" unless the target already carries "100_1" or "3013".
        if (!toRole.buffAgent.HasContainBuffId("100_1") && !toRole.buffAgent.HasContainBuffId("3013"))
        {
            BuffPrototype proto = MainThread.instance.buffManager.GetBuffPrototype("100_1");
            toRole.buffAgent.AddBuffBattle(MainThread.instance.buffManager.Create(proto, null));
        }

        // Only switches after the initial one force the role's change-in skill, and only when the
        // role defines one.
        if (isInit == false)
        {
            Skill forceSkill = toRole.skillAgent.extraSkillImpl.m_changeIn;
            if (forceSkill != null)
            {
                toRole.skillAgent.ForceSkill(forceSkill);
            }
        }
    }

    public override void OnClickSlaveUI(int uiindex, BaseRole fromrole, BaseRole torole)
    {
        ChangePlayer(fromrole, torole);
    }

    public static void ChangePlayer(BaseRole fromrole, BaseRole torole)
    {
        // Stores the prototype id so a later BattleLogicSelectOne spawn picks this role.
        m_lastChooseRoleid = torole.m_initPrototypeId;
        fromrole.baseController.controller.ForceChangeController("换人退场", torole);

        // Spawns the change-role effect where the outgoing role stands.
        ObjectPool.LoadPrefab(RoleBattleRes.effectChangeRole, null, null, fromrole.transform.position, Quaternion.identity, true);
    }

    public override BaseRole ChangeRandomRole()
    {
        List<BaseRole> mlist = m_roles;
        if (mlist.Count == 0)
            return null;
        // Starts at a random index and wraps with the modulo. Example: with 4 roles and start 2 it
        // checks 2, 3, 0, 1, skipping dead roles and the current one. It returns null when none
        // qualifies.
        int enemyIndex = UnityEngine.Random.Range(0, mlist.Count);
        for (int i = 0; i < mlist.Count; ++i)
        {
            int index = (enemyIndex + i) % mlist.Count;
            if (mlist[index].isdeath || mlist[index] == GetCurRole())
                continue;
            ChangePlayer(GetCurRole(), mlist[index]);
            return mlist[index];
        }
        return null;
    }

    public override int GetFirstRoleIndex()
    {
        // The first role is always at index 0, the main role added first in the constructor.
        return 0;
    }
}
