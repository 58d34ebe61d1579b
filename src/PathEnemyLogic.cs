/*
 * Drives one role toward a hostile target each frame through a shared PathBaseController, then
 * decides whether to keep pathing, turn in place or wander near the target. UpdateMoveToEnemy is
 * the entry point: it checks the target with HandelTarget and computes the stop distance with
 * GetTargetCloseToDistance. It then hands off to UpdateSkill while a skill is effecting, or to
 * UpdatePath otherwise. UpdatePath runs a two-state machine, Walk and Wander, whose timer and
 * rotate flag are reset by SetState. InitState must run before any update so the state, timer and
 * path are started, and ExiState stops the path.
 */
using UnityEngine;
/// <summary>
/// Paths the enemy logic.
/// 怪物寻路通用逻辑
/// 1、寻路找对象
/// 2、在怪物攻击范围内
///     怪物站在原地待机
/// 3、AI逻辑,远程怪物需要主动攻击，近战有走位逻辑
///     远程怪物在技能射程内且已经施放技能结束 AI逻辑随机0到1秒，
///         AI逻辑到了，则施放远程技能
///     近战怪物，当移动到技能攻击范围后，走位1到2秒，然后结束后站立等待此时AI逻辑也随机此时逻辑不管远近游走
/// 
/// </summary>
public class PathEnemyLogic  
{
    /// <summary>
    /// Only consulted by UpdatePath, for roles whose prototype allows wandering outside MOBA
    /// levels.
    /// </summary>
    enum State
    {
        //移动
        Walk = 0,
        //待机游走
        Wander = 1,
    }
    // 距离目标1秒内算已经距离到对象
    private float m_lastMoveTime;
    /// <summary>
    /// Seconds that must pass after the last in-range frame before MoveToTarget resumes pathing;
    /// fixed at 0.5 by the constructor.
    /// </summary>
    private float m_moveTimeCD;

    private bool m_doAI = false;

    private State m_state;
    /// <summary>
    /// Time of the last SetState call; Wander re-rolls or ends once 1.5 seconds have passed since
    /// it.
    /// </summary>
    private float m_stateTime;
    //游走方式  0 待机旋转 1 顺时针绕圆 2 逆时针绕圆
    private int m_moveWay;

    /// <summary>
    /// Hysteresis flag for DaijiRotate: true while turning toward the target, cleared once facing
    /// it closely, set again when the facing drifts past the configured threshold.
    /// </summary>
    private bool m_isRotate;
    /// <summary>
    /// The character.
    /// </summary>
    protected RoleController m_baseController;
    private PathBaseController m_path;

    public PathEnemyLogic(BaseRole role, PathBaseController path)
    {
        m_moveTimeCD = 0.5f;
        m_baseController = role.baseController;
        m_path = path;
    }

    public void InitState()
    {
        SetState(State.Walk);
        m_path.BeginPath();
        m_baseController.movectrl.SetDaiJi();
    }
    public void ExiState()
    {
        m_path.StopPath();
    }

    public void UpdateMoveToEnemy(BaseRole target)
    {
        //攻击中禁止玩家操作

        if (!m_baseController.CtrlCanMove())
        {
            m_path.PausePath();
            return;
        }

        // HandelTarget returns null whenever it has just retargeted or stopped the path, so
        // nothing else runs this frame; on the next frame the path target matches and the update
        // proceeds.
        target = HandelTarget(target);
        if (target == null)
        {
            return;
        }

        float closeToDistance = GetTargetCloseToDistance(target);


        Vector3 targetPos = target.transform.position;
        // Height is flattened so only horizontal distance is compared with the stop distance.
        targetPos.y = this.m_baseController.transform.position.y;
        float tDistance = Vector3.Distance(m_baseController.transform.position, targetPos);
        if (tDistance <= closeToDistance)
        {
            // Refreshed on every in-range frame, so MoveToTarget's half-second cooldown counts
            // from the moment the target was last within reach.
            m_lastMoveTime = MainTime.instance.timePass;
            if (m_doAI && m_baseController.debugAI)
            {
                m_doAI = false;
                m_baseController.character.skillAgent.ResetAIInterval();
            }
        }
        else
        {
            // Set while out of range, so the AI interval reset above fires only on the first
            // in-range frame after this flag was cleared.
            m_doAI = true;
        }

        // While a skill is effecting only the plain approach runs, so there is no turning in place
        // or wandering mid-skill.
        if (m_baseController.character.skillAgent.SkillEffecting())
        {
            UpdateSkill(target, tDistance, closeToDistance);
        }
        else
        {
            UpdatePath(target, tDistance, closeToDistance);
        }
    }

    protected virtual BaseRole GetTarget()
    {
        BaseRole target = m_baseController.character.m_hartred.GetTarget();
        if (target == null || !target.afterCreateAndAlive)
        {
            target = m_baseController.character.m_hartred.FindTarget();
        }

        return target;
    }

    private void UpdateSkill(BaseRole target, float distance, float closeToDistance)
    {
        MoveToTarget(target, closeToDistance);
    }

    private void UpdatePath(BaseRole target, float distance, float closeToDistance)
    {
        //摇杆寻路以及，不会游走的怪物
        if (m_baseController.character.prototype.autoWander == 0 || LevelLogicManage.instance.IsMobaLevel())
        {
            
            // Within the stop distance the role only turns to face the target; otherwise it paths
            // toward it.
            if (distance - closeToDistance <= 0)
            {
                DaijiRotate(target);
            }
            else
            {
                MoveToTarget(target, closeToDistance);
            }
            return;
        }
        // The wander band: inside the stop distance, yet at least MinWanderDistance beyond the
        // target's hit radius. Roles closer than that stay in Walk and only turn to face.
        bool isInFightDis = distance - closeToDistance <= 0 && distance - target.m_beHitDistance >= ConfigBattleLocal.instance.MinWanderDistance; 

        //状态机逻辑
        if (m_state == State.Walk)
        {
            if (isInFightDis)
            {

                //开始待机游走
                this.m_path.PausePath();
                // Pausing first keeps the path from moving the role while the wander movement
                // takes over.
                ChangeToWander();
            }
            else
            {
                if (distance - closeToDistance <= 0)
                {
                    DaijiRotate(target);
                }
                else
                {
                    MoveToTarget(target, closeToDistance);
                }
            }
        }
        else
        {
            // After 1.5 seconds in Wander the role returns to Walk if it has left the band;
            // otherwise it re-rolls a wander mode, which restarts the timer.
            if ((MainTime.instance.timePass - m_stateTime) > 1.5)
            {
                if (!isInFightDis)
                {
                    SetState(State.Walk);
                }
                else
                {
                    ChangeToWander();
                }
            }
            else
            {
                if (m_moveWay == 0)
                {
                    DaijiRotate(target);
                }
                else
                {
                    bool isShunShiZhen = m_moveWay == 1 ? true : false;
                    // Circling runs at half the role's true move speed; m_moveWay 1 passes true
                    // and 2 passes false.
                    MoveCircleController.CircleMove(m_baseController, target, isShunShiZhen, 1000, m_baseController.character.m_attriAgent.GetRoleTrueMoveSpeed() / 2);
                }
            }
        }
    }

    private void DaijiRotate(BaseRole target)
    {
        m_path.PausePath();
        Vector3 forward = this.m_baseController.transform.forward;
        Vector3 dir = (target.transform.position - m_baseController.transform.position).normalized;

        // Cosine of the angle between the facing and the direction to the target: 1 means facing
        // straight at it.
        float rad = Vector3.Dot(forward, dir);

        if (this.m_isRotate)
        {
            PathBaseController.UpdateSmoothRotation(this.m_baseController, target.baseController.transform.position);
            // Turning stops once the angle is within about 8 degrees (cosine above 0.99).
            if (rad > 0.99f)
            {
                m_isRotate = false;
            }
        }
        else
        {
            // Turning starts again only when the cosine drops below the configured value, so small
            // drifts do not trigger a turn every frame.
            if (Vector3.Dot(forward, dir) < ConfigBattleLocal.instance.NeedRotateAngle)
            {
                m_isRotate = true;
            }
        }
    }

    private void ChangeToWander()
    {
        // The value runs from 0 to 99: 0 to 49 give idle turning (50 percent), 50 to 74 give mode
        // 1 and 75 to 99 give mode 2 (25 percent each).
        int temp = UnityEngine.Random.Range(0, 100);
        if (temp < 50)
        {
            m_moveWay = 0;
        }
        else if (temp < 75)
        {
            m_moveWay = 1;
        }
        else
        {
            m_moveWay = 2;
        }
        SetState(State.Wander);
    }

    private void SetState(State state)
    {
        m_state = state;
        m_stateTime = MainTime.instance.timePass;
        // Forces a facing check on entering any state, so DaijiRotate first turns toward the
        // target.
        m_isRotate = true;
    }
    //处理目标是否有效，如果不对则修正,并返回目标
    private BaseRole HandelTarget(BaseRole target)
    {
        // When this role is the auto-play follow role with a stored point and no target, control
        // goes to PathTargetController in Point mode at that point, and null is returned so this
        // frame does nothing else.
        if (AutoPlayLogicFollow.m_followRole == m_baseController.character && AutoPlayLogicFollow.m_isSetPos && target == null)
        {
            //强制拿到地牢炸弹
            m_baseController.character.baseController.controller.ForceChangeController(PathTargetController.ST_NAME, new object[] { PathTargetController.MoveType.Point, AutoPlayLogicFollow.m_pos });
            return null;
        }

        // A missing, not-yet-alive or dead target, or one that differs from the path's current
        // target, resets the path instead of moving this frame.
        if (target == null || !target.afterCreateAndAlive || m_path.GetTarget() != target.transform.gameObject)
        {
            if (target != null && target.transform != null)
            {
                m_path.SetTarget(target.transform.gameObject);
                // The role is reset to idle whenever the path target is switched.
                m_baseController.movectrl.SetDaiJi();
            }
            else
            {
                m_path.StopPath();
            }
            return null;
        }
        return target;
    }
    //怪物按照技能或者是aoe技能的最远距离寻找范围
    private float GetTargetCloseToDistance(BaseRole target)
    {
        float closeToDistance;
        if (m_baseController.character.prototype.category == RoleManager.RoleCategory.MONSTER)
        {
            // Monsters stop just inside their first attack range, measured beyond the target's hit
            // radius; for example, attack distance 2 and target radius 0.5 give 2.49.
            closeToDistance = m_baseController.character.skillAgent.firstAttackDistance + target.m_beHitDistance - 0.01f;
        }
        else
        {
            if (m_baseController.character.prototype.keepdistance == -1)
            {
                // A keepdistance of -1 means both hit radii plus a margin, so radii of 0.5 and 0.5
                // give 1.1; any other value is used directly minus 0.01, so 3 gives 2.99.
                closeToDistance = m_baseController.character.m_beHitDistance + target.m_beHitDistance + 0.1f;
            }
            else
            {
                closeToDistance = m_baseController.character.prototype.keepdistance - 0.01f;
            }
        }
        return closeToDistance;
    }

    private bool MoveToTarget(BaseRole target, float closeDistance)
    {
        Vector3 targetPos = target.transform.position;
        targetPos.y = this.m_baseController.character.transform.position.y;

        // Example: the last in-range frame is at 10.0 and the target steps away at 10.1; the path
        // stays paused until 10.5.
        if ((MainTime.instance.timePass - this.m_lastMoveTime) < m_moveTimeCD)
        {
            m_path.PausePath();
            return false;
        }

        //目标死了则暂停
        if (!target.baseController.CtrlCanBeEvent())
        {
            // When the target cannot receive events, the role halts and keeps turning toward it
            // instead of pathing.
            m_path.PausePath();
            PathBaseController.UpdateSmoothRotation(this.m_baseController, targetPos);
            return false;
        }
        // Returns UpdateMove's result; both callers in this class ignore it.
        if (!m_path.UpdateMove(closeDistance,false))
        {
            return false;
        }
        return true;
    }
}
