/*
 * Random-timed extra actions for roles: a double-click skill near a danger point, and switching to
 * another team member. Reset stamps both timers with the current logic time and rolls each
 * interval from the arena config range. It enables the AI only for Role instances in levels where
 * IsUseRdoeoAI is true. Whenever an interval check passes, its interval is rerolled and its timer
 * restarts. The action then happens only if a random draw falls under the configured rate, so a
 * failed draw still uses up the interval.
 */
using UnityEngine;

public class RoleExtraLogicAI
{
    float m_duosanLastTime;
    float m_changePlayerLastTime;

    /// <summary>
    /// These stay -1 until Reset, but m_isEnable is also false until then, so both Play methods
    /// return before reading them.
    /// </summary>
    float m_duoshanInterval = -1;
    float m_changePlayerInterval = -1;

    CheckInterval m_intervalChangePlayer = new CheckInterval(1.0f);
    BaseRole m_role;

    bool m_isEnable = false;

    public RoleExtraLogicAI(BaseRole role)
    {
        m_role = role;
    }

    public void Reset()
    {
        m_duosanLastTime = MainTime.instance.logicTimePass;
        m_changePlayerLastTime = MainTime.instance.logicTimePass;

        m_duoshanInterval = Random.Range(ConfigBattleLocal.instance.ArenaDuosanTimeMinInterval, ConfigBattleLocal.instance.ArenaDuosanTimeMaxInterval);
        m_changePlayerInterval = Random.Range(ConfigBattleLocal.instance.ArenaChangeRoleMinInterval, ConfigBattleLocal.instance.ArenaChangeRoleMaxInterval);

        // Only Role instances qualify, so the AI stays disabled for any other BaseRole.
        if (m_role is Role && LevelLogicManage.instance.IsUseRdoeoAI())
        {
            m_isEnable = true;
        }
        else
        {
            m_isEnable = false;
        }
    }

    bool IsCanUseAI()
    { return m_isEnable; }

    public bool PlayDuosan(bool useInterval, Vector3 dangerPoint)
    {
        if (!IsCanUseAI())
        {
            return false;
        }

        if (m_role.baseController.CtrlCanSkill())
        {
            if (useInterval)
            {
                // Example: with an interval of 3 and the last action at 10, a call at 12.5 returns
                // false. A call at 13.1 rerolls the interval, restamps the time and goes on.
                if (MainTime.instance.logicTimePass - m_duosanLastTime > m_duoshanInterval)
                {
                    m_duoshanInterval = Random.Range(ConfigBattleLocal.instance.ArenaDuosanTimeMinInterval, ConfigBattleLocal.instance.ArenaDuosanTimeMaxInterval);
                    m_duosanLastTime = MainTime.instance.logicTimePass;
                }
                else
                {
                    return false;
                }
            }
            Vector3 randomPoint = Vector3.zero;
            // Random.Range with ints excludes the maximum, so each axis offset is an integer from
            // -10 to 9.
            randomPoint.x = Random.Range(-10, 10);
            randomPoint.z = Random.Range(-10, 10);
            dangerPoint += randomPoint;

            // Of the 400 possible offsets, only (0,0) blocks the double click, even when the rate
            // draw succeeds.
            if (Random.Range(0.0f, 1.0f) < ConfigBattleLocal.instance.ArenaDuosanRate && randomPoint != Vector3.zero)
            {
                if (m_role.skillAgent.extraSkillImpl.PlayDoubleClick(dangerPoint))
                {
                    return true;
                }
            }
        }
        return false;
    }

    public bool PlayChangePlayer()
    {
        if (!IsCanUseAI())
        {
            return false;
        }

        if (MainTime.instance.logicTimePass - m_changePlayerLastTime > m_changePlayerInterval)
        {
            if (m_role.baseController.CtrlCanSlave())
            {
                // Switching is allowed only with no current skill or during a normal skill.
                if (m_role.skillAgent.GetCurSkill() == null
                    || m_role.skillAgent.GetCurSkill().m_isNormalSkill)
                {
                    m_changePlayerInterval = Random.Range(ConfigBattleLocal.instance.ArenaChangeRoleMinInterval, ConfigBattleLocal.instance.ArenaChangeRoleMaxInterval);
                    m_changePlayerLastTime = MainTime.instance.logicTimePass;

                    if (Random.Range(0.0f, 1.0f) < ConfigBattleLocal.instance.ArenaChangeRoleRate)
                    {
                        BaseRole newrole = null;
                        if (m_role.m_battleTeam != null)
                        {
                            if ((newrole = m_role.m_battleTeam.battleLogic.ChangeRandomRole()) != null)
                            {
                                // The newly selected role's AI is reset so its timers and enable
                                // flag start fresh.
                                newrole.m_extraLogicAi.Reset();
                                return true;
                            }
                        }
                    }
                }
            }
        }

        return false;
    }

    public void Update()
    {

    }
}
