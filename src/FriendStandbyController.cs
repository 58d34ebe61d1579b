/*
 * Idle state for friendly roles that stay near the spot where they first entered it. Update stops
 * during a win, a pause or when movement is not allowed, and runs at most every 0.2 s of real
 * time. It hands roles that are not the player's own to AutoPlayManage's team standby logic.
 */
using UnityEngine;

// 友军待机状态
public class FriendStandbyController : Controller
{
    public const string ST_NAME = "友军待机";

    private float m_maxBattleDistance = 15;
    private float m_intervalTime;
    private Vector3 m_pos;
    private bool m_init;
    public FriendStandbyController()
    {

    }
    public override void OnInitState(string preCtrl, object[] para)
    {
        baseController.AniPlayDaijiLoop(false);
        if (!m_init)
        {
            m_init = true;
            // Captured only on the first entry, so later entries keep the original anchor.
            m_pos = m_baseController.transform.position;
        }
    }

    public override void OnExitState(string nextCtrl = null)
    {
        // Stamping the exit time makes the first Update after re-entry wait 0.2 s as well.
        m_intervalTime = Time.realtimeSinceStartup;
    }

    public override void Update()
    {
        if (LevelLogicManage.instance != null && LevelLogicManage.instance.GetState() == LevelLogicManage.State.Win)
        {
            return;
        }
        if (MainTime.instance.IsGamePause())
        {
            return;
        }
        if (!m_baseController.CtrlCanMove())
        {
            return;
        }
        // 间隔0.2s
        if (Time.realtimeSinceStartup - m_intervalTime < 0.2f)
        {
            return;
        }
        m_intervalTime = Time.realtimeSinceStartup;
        if (!this.baseController.character.m_isMe)
        {
            AutoPlayManage.instance.UpdateTeamStandbyLogic(this.baseController.character);
        }
    }
    // 在待机范围内自动跟随
    private void UpdateStandbyFollow()
    {
        // Beyond 15 units the role path-finds back to the anchor. Within that range, an enemy
        // within 13 units triggers "仇恨寻路"; with no enemy, the role returns home only when 3 or
        // more units away.
        float dis = ObjectHelp.GetRoleDistance(m_baseController.character.transform.position, m_pos);
        if (dis >= m_maxBattleDistance)
        {
            m_baseController.controller.SetController("寻路", new object[] { PathTargetController.MoveType.Point, m_pos, 1.0f, string.Empty });
        }
        else
        {
            BaseRole target = ObjectHelp.GetClosestEnemyByCircle(m_baseController.character, m_maxBattleDistance-2);
            if (target != null)
            {
                m_baseController.controller.ForceChangeController("仇恨寻路", null);
            }
            else
            {
                if (dis >= 3f)
                {
                    m_baseController.controller.SetController("寻路", new object[] { PathTargetController.MoveType.Point, m_pos, 1.0f, string.Empty });
                }
            }
        }
    }
}
