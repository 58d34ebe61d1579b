/*
 * Chases the role's hatred target by wrapping a PathEnemyLogic that uses this controller as its
 * path. ResetController must run before OnInitState, which otherwise logs an error and leaves the
 * logic unstarted. Each Update fetches the current hatred target, or a newly found one, and passes
 * it to the shared logic.
 */
using UnityEngine;

/// <summary>
/// 寻找玩家自动攻击怪物的工具
/// </summary>
public class PathHartedController : PathBaseController
{
    public const string ST_NAME = "仇恨寻路";

    private PathEnemyLogic m_pathlogic;

    public override void ResetController(BaseRole role)
    {
        Init(role);
        // A fresh logic is built on every reset, so wander state does not carry over.
        m_pathlogic = new PathEnemyLogic(role, this);
    }

    public override void OnInitState(string preCtrl, object[] para)
    {
        if (m_pathlogic == null)
        {
            Debuger.LogError("仇恨寻路初始化空指针");
            return;
        }
        m_pathlogic.InitState();
    }

    public override void OnExitState(string nextCtrl)
    {
        m_pathlogic.ExiState();
    }

    public override bool CanChangeMove()
    {
        return true;
    }

    //暂停时，取消状态机的攻击循环
    public override void OnGamePause(bool isPause)
    {
        if (isPause)
        {
            // Pausing halts movement but keeps this controller active.
            PausePath();
            baseController.AniPlayDaijiLoop(false);
        }
    }
    public override void Update()
    {
        // For the player's own role in auto-play, with the joystick held and a moving skill in
        // use, pathing is paused and the chase is skipped for this frame.
        if (m_role.m_isMe && AutoPlayManage.instance.IsAutoPlay() && RoleInputJoyStick.IsMoveHold())
        {
            Skill mainSkill = m_role.skillAgent.GetCurSkill();
            if (mainSkill != null && mainSkill.skillPrototype.m_moveType == SkillPrototype.MoveType.MOVE)
            {
                baseController.m_pathPause = true;
                return;
            }
        }

        m_pathlogic.UpdateMoveToEnemy(GetTarget());
    }
    private BaseRole GetTarget()
    {
        BaseRole target = m_baseController.character.m_hartred.GetTarget();
        if (target == null || !target.afterCreateAndAlive)
        {
            target = m_baseController.character.m_hartred.FindTarget();
        }

        return target;
    }
}
