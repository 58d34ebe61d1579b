/*
 * Makes a role follow a master role by handing all per-frame, attack and state work to a
 * PathFriendLogic created in ResetController, which must therefore run before any other member.
 * OnInitState sets the master and the distances, starts the logic, then clamps the auto-battle
 * distance.
 */
using UnityEngine;

public class FriendController : PathBaseController
{
    public const string ST_NAME = "跟随主人";

    PathFriendLogic m_pathLogic;

    public override void ResetController(BaseRole role)
    {
        Init(role);
        m_pathLogic = new PathFriendLogic(role, this);
    }

    public void SetKeepDistanceRole(BaseRole role)
    {
        m_pathLogic.m_keepDistanceRole = role;
    }

    override public void OnInitState(string preCtrl, object[] para)
    {
        // With parameters the master is reset and only set again, with both follow distances, when
        // at least three entries exist; without them the battle team's current role becomes
        // master.
        if (para != null)
        {
            m_pathLogic.m_master = null;
            if (para.Length >= 3)
            {
                m_pathLogic.m_master = (BaseRole)para[0];
                m_pathLogic.m_minFollowDistance = (float)para[1];
                m_pathLogic.m_maxFollowDistance = (float)para[2];
            }
            m_pathLogic.m_findEnemyDistance = -1;

            m_pathLogic.m_autoBattleDistance = m_pathLogic.m_maxBattleDistance = 20f;
        }
        else
        {
            if (m_role.m_battleTeam != null)
            {
                m_pathLogic.m_master = m_role.m_battleTeam.GetCurRole();
            }
        }

        m_pathLogic.InitState();

        // Keeps the auto-battle distance at least one below the maximum; with both set to 20
        // above, it ends at 19.
        if (m_pathLogic.m_autoBattleDistance > m_pathLogic.m_maxBattleDistance - 1)
        {
            m_pathLogic.m_autoBattleDistance = m_pathLogic.m_maxBattleDistance - 1;
        }
    }

    override public void OnExitState(string nextCtrl)
    {
        m_pathLogic.ExitState();
    }

    override public void Update()
    {
        m_pathLogic.Update();
    }

    override public bool CanAttack()
    {
        return m_pathLogic.IsCanAttack();
    }

    override public bool CanSkill()
    {
        return m_pathLogic.IsCanAttack();
    }

    override public bool CanChangeMove() { return true; }


    override public void OnGamePause(bool isPause)
    {
        if (isPause)
        {
            PausePath();
            baseController.AniPlayDaijiLoop();
        }
    }
}
