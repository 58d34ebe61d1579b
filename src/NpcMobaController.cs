/*
 * Walks an NPC once through a list of patrol points, breaking off whenever GetHartTarget finds a
 * target. The points arrive as a Vector3[] in para[0] and are followed through a pooled target
 * object; after the last one the index stays past the end and patrol stops. Re-entering without
 * parameters keeps the points and resumes from the current index, clamped to the last point.
 */
using UnityEngine;

//巡逻 = 巡回点 + 自动攻击 + 寻路
public class NpcMobaController : PathBaseController
{
    public const string ST_NAME = "Moba_Npc";

    PathEnemyLogic m_pathlogic;
    GameObject m_patrolTargetGo;
    Vector3[] m_patrolPoints;
    int m_curPointIndex = 0;
    bool m_onPatrol;

    BaseRole GetHartTarget()
    {
        BaseRole target = m_role.m_hartred.GetTarget();

        if (target == null || !target.afterCreateAndAlive)
        {
            target = m_role.m_hartred.FindTarget();
        }

        return target;
    }

    public override void ResetController(BaseRole role)
    {
        m_curPointIndex = 0;
        Init(role);
        m_pathlogic = new PathEnemyLogic(role, this);
    }

    override public void OnInitState(string preCtrl, object[] para)
    {
        if (m_patrolTargetGo == null)
        {
            m_patrolTargetGo = ObjectPool.CreateEmptyGO();
            m_patrolTargetGo.transform.position = Vector3.zero;
        }
        BeginPath();
        m_pathlogic.InitState();

        if (para != null)
        {
            // Fewer than two points disable patrol with an error log; an empty parameter array
            // keeps any earlier points, and either way the index restarts at 0.
            if (para.Length >= 1)
            {
                m_patrolPoints = (Vector3[])para[0];
                if (m_patrolPoints != null && m_patrolPoints.Length < 2)
                {
                    m_patrolPoints = null;
                    Debuger.LogError("巡逻初始化参数错误，路径点需要两个或两个点以上才有效！");
                }
            }

            m_curPointIndex = 0;
            if (m_patrolPoints != null)
            {
                m_patrolTargetGo.transform.position = m_patrolPoints[m_curPointIndex];
                SetTarget(m_patrolTargetGo, false);
            }
        }
        else
        {
            // 优先找敌人
            BaseRole role = GetHartTarget();
            // With an enemy present no patrol target is set; Update chases it on the next frame.
            if (role != null)
            {
                return;
            }

            if (m_patrolTargetGo == null || m_patrolPoints == null)
            {
                baseController.AniPlayDaijiLoop();
                return;
            }
            // A finished patrol re-entered without parameters walks back to the last point.
            if (m_curPointIndex >= m_patrolPoints.Length)
            {
                m_curPointIndex = m_patrolPoints.Length - 1;
            }

            m_patrolTargetGo.transform.position = m_patrolPoints[m_curPointIndex];
            SetTarget(m_patrolTargetGo, false);
        }
    }

    public override void OnExitState(string nextCtrl)
    {
        StopPath();
        m_pathlogic.ExiState();
        baseController.AniPlayDaijiLoop();

        if (m_patrolTargetGo != null)
        {
            ObjectPool.DestroyEmptyGO(m_patrolTargetGo);
            m_patrolTargetGo = null;
        }
    }

    /// <summary>
    /// Chasing an enemy is handed to the path logic without the CtrlCanMove check used for
    /// patrolling. Arrival within 1 unit advances the index: with three points it goes 0, 1, 2 and
    /// then 3, where Update stops moving until patrol is re-initialised.
    /// </summary>
    override public void Update()
    {
        // 优先找敌人
        BaseRole target = GetHartTarget();
        if (target != null)
        {
            m_pathlogic.UpdateMoveToEnemy(target);

        }
        else
        {
            if (m_patrolTargetGo == null || m_patrolPoints == null)
            {
                return;
            }

            if (m_curPointIndex >= m_patrolPoints.Length)
            {
                return;
            }

            if (!baseController.CtrlCanMove())
            {
                return;
            }

            if (!UpdateMove(1.0f))
            {
                m_curPointIndex++;
                if (m_curPointIndex >= m_patrolPoints.Length)
                {
                    //到最后一个目标巡逻状态完成。
                    return;
                }

                m_patrolTargetGo.transform.position = m_patrolPoints[m_curPointIndex];
                SetTarget(m_patrolTargetGo, false);
            }
        }
    }

    public override bool CanChangeMove() { return true; }
}
