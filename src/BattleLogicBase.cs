/*
 * Base battle-team logic: keeps the team's roles in m_roles and tracks which one is active, with
 * empty virtual hooks that derived logics override for switching, updates, deaths and scene exit.
 * SetActiveRole changes the active role and, for the local player's team only, rebinds the battle
 * player, camera, input and battle UI to it.
 */
using System.Collections.Generic;
using UnityEngine;

public class BattleLogicBase
{
    protected BaseRole m_activeRole;
    public RoleBattleTeam.BattleType m_battletype;

    protected List<BaseRole> m_roles = new List<BaseRole>();

	public virtual void OnChangeRole(BaseRole toRole, bool isInit = false)
    {

    }
    public virtual void OnClickSlaveUI(int uiindex, BaseRole fromrole, BaseRole torole)
    {

    }
    public virtual int GetFirstRoleIndex()
    {
        return 0;
    }
    public void SetActiveRole(BaseRole toRole, bool isMe)
    {
        // Runs before m_activeRole is replaced, so ChangeTitleName receives the previous active
        // role, which is null on the first call. oldRole is kept for ChangeSlaveIcon.
        toRole.ChangeTitleName(m_activeRole);
        BaseRole oldRole = m_activeRole;
        m_activeRole = toRole;

        if (toRole.transform != null)
        {
            toRole.SetGroundPosition(toRole.transform.position);
        }
        if (!isMe)
        {
            return;
        }

        // The cast requires the active role to be a Role whenever isMe is true.
        MainThread.instance.roleManager.SetBattlePlayer((Role)toRole);
        SndFollowCamera.instance.m_role = toRole;

        MainThread.instance.m_cameraCtrl.SetMe(toRole, true);
        RoleInput.SetInputRole(toRole);

        UISlaveManage.instance.ChangeSlaveIcon(toRole, oldRole);

        UISkillManage.SetRole(toRole);
        MainThread.instance.nguiManager.battleAgent.SetHead(toRole.prototype.iconCircle);

        MainThread.instance.nguiManager.battleAgent.SetHp(toRole.hp, toRole.max_hp);
        MainThread.instance.nguiManager.battleAgent.SetMp(toRole.m_mp, toRole.max_mp, true);
    }

    public virtual void OnUpdate()
    {

    }

    public virtual void OnDeadOneRole(BaseRole role)
    {
    }
    public virtual void OnFinishCreateAllRole()
    {
    }

    public Role GetMainRole()
    {
        // Index 0 is treated as the main role; an empty list makes the indexer throw.
        return (Role)m_roles[0];
    }

    public BaseRole GetCurRole()
    {
        return m_activeRole;
    }

    public List<BaseRole> GetRoles()
    {
        return m_roles;
    }
    protected int GetIndexByRoleId(string roleid)
    {
        for (int i = 0; i < m_roles.Count; i++)
        {
            if (m_roles[i].m_initPrototypeId == roleid)
            {
                return i;
            }
        }
        // Returns 0 both for a match at index 0 and for no match, so an unknown ID yields the
        // first role.
        return 0;
    }

    /// <summary>
    /// 都死了返回true
    /// </summary>
    public bool IsBattleTeamDead()
    {
        // Dead and Destroy both count as dead; an empty team returns true.
        foreach (BaseRole role in m_roles)
        {
            if (role.m_state != IObject.State.Dead && role.m_state != IObject.State.Destroy)
            {
                return false;
            }
        }
        return true;
    }

    public int GetDeadCount()
    {
        int sum = 0;
        foreach (BaseRole role in m_roles)
        {
            if (role.m_state == IObject.State.Dead || role.m_state == IObject.State.Destroy)
            {
                sum++;
            }
        }
        return sum;
    }

    public virtual void OnLeaveScene()
    {

    }

    public virtual BaseRole ChangeRandomRole()
    {
        return null;
    }
}
