/*
 * Keeps the call-teammate buttons for the battle player's team. It holds a static list of
 * call-skill objects, one for each teammate present, up to two. Init builds the list, and
 * SetSlaveIcon pushes each role's icon, hp and cooldown to the battle panel. UICallSlave checks
 * pause, level type, controller and cooldown before passing a click to the team's UIClickRole.
 * UpdateSlaveHP refreshes the hp bars once Init has stored the team.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class UISlaveManage
{
    public static UISlaveManage instance = new UISlaveManage();

    public static List<UICallSlaveSkill> slaveSkills = new List<UICallSlaveSkill>();

    private RoleBattleTeam m_battleTeam;

    public void Init(List<BaseRole> roles)
    {
        BaseRole player = MainThread.instance.roleManager.battlePlayer;
        m_battleTeam = player.m_battleTeam;
        slaveSkills.Clear();
        // roles[0] is skipped and the next two entries fill the slots. For example, with two
        // roles, slot 0 gets roles[1] and slot 1 is cleared with a null role. In that case the
        // list ends with one entry.
        for (int i = 0; i < 2; i++)
        {
            BaseRole role = null;
            if (i < roles.Count - 1)
            {
                role = roles[i + 1];
                slaveSkills.Add(new UICallSlaveSkill());
            }
            SetSlaveIcon(i, role, false);
        }
    }

    public static bool IsCanCallSlave(int id)
    {
        if (id < slaveSkills.Count && slaveSkills[id].Available() && slaveSkills[id].m_role != null && slaveSkills[id].m_role.afterCreateAndAlive && slaveSkills[id].m_role.baseController.CtrlCanSlave())
        {
            return true;
        }
        return false;
    }


    /// <summary>
    /// 处理ui点击切换的的消息
    /// </summary>
    /// <param name="id">id的队友在队形中所处的位置</param>
    /// <returns></returns>
    public bool UICallSlave(int id)
    {
        var playerRole = MainThread.instance.roleManager.battlePlayer;
        if (id < 0 || id >= slaveSkills.Count)
        {
            return false;
        }

        // Clicks during a pause are refused unless the current guide step is one of the two
        // listed.
        if (MainTime.instance.IsGamePause() && HudManager.GetGuideStepId() != "1013" && HudManager.GetGuideStepId() != "520")
        {
            return false;
        }

        var slave = slaveSkills[id];
        if (LevelLogicManage.instance.IsMobaLevel())
        {
            //正在施放技能 失败
            if (!playerRole.baseController.CtrlCanSlave() && playerRole.afterCreateAndAlive)
            {
                return false;
            }

            if (slave != null)
            {
                string roleId = slave.m_roleid;
                if (playerRole.m_battleTeam.UIClickRole(id, slave.m_roleid))
                {
                    return true;
                }
            }
            return false;
        }

        if (LevelLogicManage.instance.GetLevelType() == MapLevelInfo.LevelType.FriendTeam)
        {
            //死亡，cd没好
            if (!playerRole.afterCreateAndAlive && slave != null)
            {
                string roleId = slave.m_roleid;
                if (playerRole.m_battleTeam.UIClickRole(id, slave.m_roleid))
                {
                    return false;
                }
            }
            return false;
        }

        //正在施放技能 失败
        if (!playerRole.baseController.CtrlCanSlave())
        {
            return false;
        }

        //CD没好 失败
        if (slave != null && slave.Available())
        {
            string roleId = slave.m_roleid;
            if (playerRole.m_battleTeam.UIClickRole(id, slave.m_roleid))
            {
                return true;
            }
        }
        return false;
    }

    public void ChangeSlaveIcon(BaseRole upRole, BaseRole downRole)
    {
        for (int i = 0; i < slaveSkills.Count; i++)
        {
            // The slot is matched by prototype id. The incoming role then takes that slot with its
            // cooldown restarted.
            if (upRole.m_initPrototypeId == slaveSkills[i].m_roleid)
            {
                SetSlaveIcon(i, downRole);
                break;
            }
        }
    }

    public void SetMobaDeathCD(BaseRole role)
    {
        for (int i = 0; i < slaveSkills.Count; i++)
        {
            if (role.m_initPrototypeId == slaveSkills[i].m_roleid)
            {
                SetRoleCD(i, role);
                break;
            }
        }
    }

    private void SetRoleCD(int id, BaseRole role)
    {
        string iconCircle = string.Empty;
        float now = 0;
        if (role != null)
        {
            iconCircle = role.prototype.iconCircle;
            // The countdown is shown only while the moba role is dead. Otherwise it is 0.
            if (role.m_mobaData != null && role.m_mobaData.IsOnDeath())
            {
                now = role.m_mobaData.GetCountDownTime();
            }
        }
        MainThread.instance.nguiManager.battleAgent.SetSlaveIcon(id, iconCircle, now);
    }

    private void SetSlaveIcon(int id, BaseRole role, bool setChooseRole = true)
    {
        string iconCircle = string.Empty;
        float percent = 1f;

        if (role != null)
        {
            iconCircle = role.prototype.iconCircle;
            float max = role.max_hp;
            // A maximum hp of 0 leaves the bar full instead of dividing by zero. For example, 300
            // out of 1200 gives 0.25.
            if (max != 0)
            {
                percent = role.hp / max;
            }

            if (slaveSkills.Count > id)
            {
                slaveSkills[id].SetRole(role);
            }
        }

        float now = 0;
        // Init passes false here, so the first fill starts no cooldown.
        if (setChooseRole)
        {
            if (LevelLogicManage.instance.IsMobaLevel())
            {
                if (role != null && role.m_mobaData != null && role.m_mobaData.IsOnDeath())
                {
                    now = role.m_mobaData.GetCountDownTime();
                }
            }
            else
            {
                BaseRole player = MainThread.instance.roleManager.battlePlayer;
                if (percent != 0 && player != null && player.m_battleTeam.battleLogic != null)
                {
                    // In UpAll battles a token cooldown of 0.01 is shown. Otherwise the slot's
                    // call skill is started and its full cooldown shown.
                    if (player.m_battleTeam.battleLogic.m_battletype == RoleBattleTeam.BattleType.UpAll)
                    {
                        now = 0.01f;
                    }
                    else
                    {
                        slaveSkills[id].Play();
                        now = slaveSkills[id].GetCD();
                    }
                }
                else if (role != null && LevelLogicManage.instance.GetLevelType() == MapLevelInfo.LevelType.FriendTeam)
                {
                    var tmp = LevelLogicManage.instance.GetTimeProgressAdd();
                    if (tmp > 0)
                    {
                        now = tmp;
                    }
                }
            }
        }
        MainThread.instance.nguiManager.battleAgent.SetSlaveIcon(id, iconCircle, now);
        MainThread.instance.nguiManager.battleAgent.SetSlaveHp(id, percent);
    }

    public void UpdateSlaveHP()
    {
        // Stays idle until Init has stored the team.
        if (m_battleTeam == null)
        {
            return;
        }
        for (int i = 0; i < slaveSkills.Count; i++)
        {
            var role = slaveSkills[i].m_role;
            if (role != null)
            {
                float percent = 1f;
                float max = role.max_hp;
                if (max != 0)
                {
                    percent = role.hp / max;
                }
                MainThread.instance.nguiManager.battleAgent.SetSlaveHp(i, percent);
            }
        }
    }
}
