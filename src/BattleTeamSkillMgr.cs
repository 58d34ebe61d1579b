/*
 * Holds a team reference and a stop time, exposed through StopTime, that starts at -1000 until a
 * caller sets it.
 */
using UnityEngine;

public class BattleTeamSkillMgr
{
    private RoleBattleTeam mTeam;
    public BattleTeamSkillMgr(RoleBattleTeam team)
    {
        mTeam = team;
    }

    private float m_stopTime = -1000f;
    public float StopTime
    {
        get
        {
            return m_stopTime;
        }
        set
        {
            m_stopTime = value;
        }
    }
}  
