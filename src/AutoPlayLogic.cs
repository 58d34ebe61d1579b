/*
 * Runs a role's automatic play. On each tick the manager's current strategy object chooses between
 * three actions: picking up loot, engaging the hatred target, or a mode-specific idle action such
 * as walking a path, following an escort, holding an area or heading to a room area. The shared
 * base supplies the movement helpers, which all switch the role's controller by name. It also
 * supplies dodge reactions that either walk ten units away from a threat or fire a double-click
 * skill toward that spot. AutoPlayManage builds one strategy for the player and one for teammates
 * per room, and falls back to the default strategy when setup fails. It also runs the test-robot
 * loop that walks the main city and clicks through end-of-level panels, spaced out by one shared
 * timer.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class AutoPlayLogic
{
    /// <summary>
    /// Each UpdateStandby sets this from its argument before any helper runs. Every helper below
    /// dereferences it, so they are only usable after that assignment.
    /// </summary>
    public BaseRole m_role = null;
    protected SceneLogicConfig.AutoPlayData m_hangingData;

    /// <summary>
    /// 向一个角色靠近
    /// </summary>
    protected void MoveToTargetRole(BaseRole target)
    {
        // Buff reactions come first: an AutoHedge buff fires a double-click skill away from the
        // buff's releaser, and an AutoFlee buff walks away from it. If the count is positive but
        // the buff lookup returns null, the later else-if branches are skipped and the role goes
        // straight to approaching the target.
        if (m_role.buffAgent.GetBuffType(BuffBaseAgent.Type.AutoHedge) > 0)
        {
            Buff buff = m_role.buffAgent.GetAutoHedgeBuff();
            if (buff != null)
            {
                // This vector points from the threat to the role; normalized and scaled by 10 it
                // gives a spot ten units further away. Example: role at (0,0,0) and releaser at
                // (3,0,4) give direction (-0.6,0,-0.8) and target (-6,0,-8). If both stand on the
                // same spot, the normalized vector is zero and the target is the role's own
                // position.
                Vector3 dic = m_role.transform.position - buff.GetRoleRelease().transform.position;
                Vector3 targetPos = m_role.transform.position + dic.normalized * 10;
                m_role.skillAgent.extraSkillImpl.PlayDoubleClick(targetPos);

                return;
            }
        }
        else if (m_role.buffAgent.GetBuffType(BuffBaseAgent.Type.AutoFlee) > 0)
        {
            Buff buff = m_role.buffAgent.GetAutoFleeBuff();
            if (buff != null)
            {
                Vector3 dic = m_role.transform.position - buff.GetRoleRelease().transform.position;
                Vector3 targetPos = m_role.transform.position + dic.normalized * 10;
                MoveToTargetPos(targetPos, 0.1f);

                return;
            }
        }
        else if (m_role.m_isMe )
        {
            // Without a buff, the locally controlled role dodges by walking away, while any other
            // role uses the hedge skill. Each returns early only when the dodge actually fired.
            if (IsAutoFlee(target))
            {
                return;
            }
        }
        else
        {
            if (IsAutoHedge(target))
            {
                return;
            }
        }

        // The role stops just inside attack range: its own first attack distance plus the target's
        // hit radius, less 0.01 so the stop point lies strictly within that sum. Example: 3 + 1 -
        // 0.01 = 3.99.
        float closeDistane = m_role.skillAgent.firstAttackDistance + target.m_beHitDistance - 0.01f;
        // HartedRole mode is handed the target role object itself rather than a fixed point.
        m_role.baseController.controller.ForceChangeController("寻路", PathTargetController.MoveType.HartedRole, target, closeDistane, string.Empty);
    }

    /// <summary>
    /// 启动角色自动闪
    /// </summary>
    public bool IsAutoFlee(BaseRole target)
    {
        // Only bosses and Role instances are dodged. The next gates require three things: the
        // target's last hatred role is this role, HedgeFleeClampTime has passed since this
        // instance's last flee, and the target's current controller is a SkillController.
        if (target.prototype.IsBossType() || target is Role)
        {
            if (target.m_hartred.GetLastHartRole() == m_role
                && MainTime.instance.logicTimePass > m_lastFleeLogicTime + ConfigBattleLocal.instance.HedgeFleeClampTime
                && target.baseController.controller.GetCurController() is SkillController)
            {
                Skill skill = target.skillAgent.GetCurSkill();
                // Because && binds tighter than ||, this reads (active skill and random roll
                // passes and long-range role closer than HedgeFleeClosedDistance) or (short-range
                // role below CloseAttackRoleTriggerHp). The second half needs neither the skill
                // nor the roll. Example: with rate 0.3 and Random.value 0.5 the first half fails,
                // yet a melee role under the HP threshold still flees. A role whose attack
                // distance equals RoleLongAttackDistance exactly matches neither half.
                if (skill != null && skill.m_isActiveSkill 
                    &&  // 检查技能是否是主动技能
                    (UnityEngine.Random.value < ConfigBattleLocal.instance.HedgeFleeTriggerRate
                    && // 检查是不是达到了触发闪避的概率
                    ((m_role.skillAgent.firstAttackDistance > ConfigBattleLocal.instance.RoleLongAttackDistance // 检查是不是远距离攻击
                    && ObjectHelp.GetRoleDistance(m_role, target) < ConfigBattleLocal.instance.HedgeFleeClosedDistance))
                    )
                    // 检查是不是达到了很近被可能打死的距离(远程攻击的角色血量比较健康的时候，站的太近被单杀的危险)
                    ||
                    (
                    m_role.skillAgent.firstAttackDistance < ConfigBattleLocal.instance.RoleLongAttackDistance
                    && m_role.getHpMul() < ConfigBattleLocal.instance.CloseAttackRoleTriggerHp  // 检查是不是近身攻击并且血量低到了一定程度
                    ))
                {
                    // Stamping the time starts the cooldown; without it the dodge would retrigger
                    // on every tick while the target keeps casting.
                    m_lastFleeLogicTime = MainTime.instance.logicTimePass;
                    Vector3 dic = m_role.transform.position - target.transform.position;
                    Vector3 targetPos = m_role.transform.position + dic.normalized * 10;
                    MoveToTargetPos(targetPos, 0.1f);
                    return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Logic time of the last flee. It starts at 0, so the first flee only needs logicTimePass to
    /// exceed HedgeFleeClampTime.
    /// </summary>
    private float m_lastFleeLogicTime = 0;
    /// <summary>
    /// 启动角色自动片反
    /// </summary>
    public bool IsAutoHedge(BaseRole target)
    {
        // 如果目标是boss或角色，而且仇恨是自己 && 距上次片反超过间隔时间 && 目标正在放技能
        if (target.prototype.IsBossType() || target is Role)
        {
            // The gates and condition grouping match IsAutoFlee, but the cooldown uses
            // m_lastHedgeLogicTime and the response is a double-click skill aimed at the point ten
            // units away instead of a walk.
            if (target.m_hartred.GetLastHartRole() == m_role
                && MainTime.instance.logicTimePass > m_lastHedgeLogicTime + ConfigBattleLocal.instance.HedgeFleeClampTime
                && target.baseController.controller.GetCurController() is SkillController)
            {
                Skill skill = target.skillAgent.GetCurSkill();
                if (skill != null && skill.m_isActiveSkill 
                    &&  // 检查技能是不是主动技能
                        (UnityEngine.Random.value < ConfigBattleLocal.instance.HedgeFleeTriggerRate 
                    && // 检查是不是达到了触发片反的概率
                    ((m_role.skillAgent.firstAttackDistance > ConfigBattleLocal.instance.RoleLongAttackDistance // 检查是不是远距离攻击
                    && ObjectHelp.GetRoleDistance(m_role, target) < ConfigBattleLocal.instance.HedgeFleeClosedDistance))
                    )
                    // 检查是不是达到了很近被可能打死的距离(远程角色血量比较健康时，站的太近被单杀的危险)
                    ||
                    (
                    m_role.skillAgent.firstAttackDistance < ConfigBattleLocal.instance.RoleLongAttackDistance
                    && m_role.getHpMul() < ConfigBattleLocal.instance.CloseAttackRoleTriggerHp  // 检查是不是近身攻击并且血量低到了一定程度
                    ))  
                {
                    m_lastHedgeLogicTime = MainTime.instance.logicTimePass;
                    Vector3 dic = m_role.transform.position - target.transform.position;
                    Vector3 targetPos = m_role.transform.position + dic.normalized * 10;
                    m_role.skillAgent.extraSkillImpl.PlayDoubleClick(targetPos);
                    return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Hedge cooldown stamp, tracked apart from m_lastFleeLogicTime.
    /// </summary>
    private float m_lastHedgeLogicTime = 0;

    /// <summary>
    /// 向指定位置移动
    /// </summary>
    protected void MoveToTargetPos(Vector3 position, float closeDistance)
    {
        // Passes closeDistance on as the stopping distance; callers use 0.1 for dodges, 1 for
        // waypoints and 2 for the guard centre.
        m_role.baseController.controller.ForceChangeController("寻路", PathTargetController.MoveType.Point, position, closeDistance, string.Empty);
    }

    /// <summary>
    /// 向指定区域移动
    /// </summary>
    protected void MoveToRoomArea(SceneLogic.RoomArea roomArea, bool checkOnCenter)
    {
        // Uses a fixed distance of 1 and forwards checkOnCenter, which AutoPlayManage carries over
        // from SetGoArea.
        m_role.baseController.controller.ForceChangeController("寻路", PathTargetController.MoveType.RoomArea, roomArea, 1f, string.Empty, checkOnCenter);
    }

    /// <summary>
    /// 拾取附近物品
    /// </summary>
    protected bool PickUpItem(BaseRole target)
    {
        // A target closer than 30 units blocks looting so combat comes first; a null target, or
        // one at 30 or more, lets the role loot.
        if (target != null)
        {
            if (Vector3.Distance(m_role.transform.position, target.transform.position) < 30f)
            {
                return false;
            }
        }

        // Only the locally controlled role loots; teammates never do.
        if (m_role.m_isMe == false)
        {
            return false;
        }

        GameObject obj = RoleDropItemCanSee.GetClosestItem();
        if (obj != null)
        {
            // Within 0.2 units the role counts as standing on the item and no new move is issued.
            // True is still returned, so the caller skips its other actions this tick.
            if (Vector3.Distance(m_role.transform.position, obj.transform.position) > 0.2f)
            {
                m_role.baseController.controller.ForceChangeController("寻路", PathTargetController.MoveType.PickupPoint, obj, 0.1f, string.Empty);
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Horizontal distance on the XZ plane, ignoring height. Example: (0,5,0) to (3,0,4) gives
    /// sqrt(9+16) = 5, where Vector3.Distance would give about 7.07.
    /// </summary>
    protected float GetDistance(Vector3 a, Vector3 b)
    {
        return Mathf.Sqrt((a.x - b.x) * (a.x - b.x) + (a.z - b.z) * (a.z - b.z));
    }

    /// <summary>
    /// 初始化，先检查一下这种挂机是否有问题(比如，巡逻的路程不存在)，如果有问题，转为一种不会出错的挂机方式
    /// </summary>
    public virtual bool InitLogic(SceneLogicConfig.AutoPlayData data)
    {
        // Base strategies need no setup and accept. Subclasses return false to make AutoPlayManage
        // swap in AutoPlayLogicDefault.
        return true;
    }

    /// <summary>
    /// 每逻辑周期需要做的逻辑
    /// </summary>
    public virtual void UpdateStandby(BaseRole role)
    {

    }

    /// <summary>
    /// 获取当前挂机锁定的目标
    /// </summary>
    protected BaseRole GetTarget()
    {
        // The hatred component picks the target; null means there is nothing to fight.
        BaseRole target = m_role.m_hartred.GetTarget();
        return target;
    }

    /// <summary>
    /// 闪现，逃跑的逻辑
    /// </summary>
    public static bool IsCanFleeOrHedge(BaseRole source, BaseRole target)
    {
        // Static counterpart of the buff branches in MoveToTargetRole, usable for any source role.
        // It returns true once a hedge skill or flee move has been issued, and false when neither
        // buff is active or its lookup returns null. The flee calls ForceChangeController directly
        // because no instance m_role is available here.
        if (source.buffAgent.GetBuffType(BuffBaseAgent.Type.AutoHedge) > 0)
        {
            Buff buff = source.buffAgent.GetAutoHedgeBuff();
            if (buff != null)
            {
                Vector3 dic = source.transform.position - buff.GetRoleRelease().transform.position;
                Vector3 targetPos = source.transform.position + dic.normalized * 10;
                source.skillAgent.extraSkillImpl.PlayDoubleClick(targetPos);

                return true;
            }
        }
        else if (source.buffAgent.GetBuffType(BuffBaseAgent.Type.AutoFlee) > 0)
        {
            Buff buff = source.buffAgent.GetAutoFleeBuff();
            if (buff != null)
            {
                Vector3 dic = source.transform.position - buff.GetRoleRelease().transform.position;
                Vector3 targetPos = source.transform.position + dic.normalized * 10;
                source.baseController.controller.ForceChangeController("寻路", PathTargetController.MoveType.Point, targetPos, 0.1f, string.Empty);

                return true;
            }
        }
        return false;
    }
}

/// <summary>
/// 默认挂机逻辑
/// 逻辑包括：拾取附近物品，发现目标攻击，没有目标等待1秒后，再前往指定区域
/// </summary>
public class AutoPlayLogicDefault : AutoPlayLogic
{
    /// <summary>
    /// Logic time of the last pickup or engage. The area walk waits until 1 second after it, so a
    /// role that just lost its target pauses briefly before leaving.
    /// </summary>
    private float m_lastDoingbyTime = 0f;
    public override void UpdateStandby(BaseRole role)
    {
        // The passed role becomes m_role on each tick, so one instance serves whichever role the
        // manager hands it.
        m_role = role;
        if (m_role == null)
        {
            return;
        }

        BaseRole target = role.m_hartred.GetTarget();
        if (PickUpItem(target))
        {
            m_lastDoingbyTime = MainTime.instance.logicTimePass;
            return;
        }

        if (target != null)
        {
            MoveToTargetRole(target);
            m_lastDoingbyTime = MainTime.instance.logicTimePass;
            return;
        }
        else if (MainTime.instance.logicTimePass > m_lastDoingbyTime + 1f)
        {
            SceneLogic.RoomArea area;
            if (AutoPlayManage.instance.GetGoArea(out area))
            {
                // When centring is off, being anywhere inside the area counts as arrived. When it
                // is on, MoveToRoomArea is called on every idle tick regardless of position, with
                // checkOnCenter passed through.
                if (AutoPlayManage.instance.IsCheckOnCenter == false && area.isInArea(m_role.transform.position))
                {
                    return;
                }
                MoveToRoomArea(area, AutoPlayManage.instance.IsCheckOnCenter);
            }
        }
    }
}

/// <summary>
/// Escort strategy: fights when a hatred target exists, and otherwise follows the first NPC of the
/// configured refresh point, keeping 5 to 15 units away.
/// </summary>
public class AutoPlayLogicFollow : AutoPlayLogic
{
    public static Vector3 m_pos;
    public static bool m_isSetPos;

    private SceneLogic.Refresh m_refresh = null;
    private string m_followRefreshID = string.Empty;

    private float m_minDistance = 5;
    private float m_maxDistance = 15;

    /// <summary>
    /// This field is static, so the player and team instances share one escort. InitLogic clears
    /// it, and whichever instance first finds the NPC sets it for both.
    /// </summary>
    public static BaseRole m_followRole = null;
    public override bool InitLogic(SceneLogicConfig.AutoPlayData data)
    {
        m_followRole = null;
        m_isSetPos = false;
        if (data != null)
        {
            Room room = MainThread.instance.roomManager.GetCurrentRoom();
            if (room != null)
            {
                m_refresh = room.mSceneLogic.GetRefreshByID(data.m_refreshID);
                if (m_refresh != null)
                {
                    m_followRefreshID = data.m_refreshID;
                    // The NPC may not exist yet at setup; UpdateStandby repeats this lookup on
                    // every tick until it finds one.
                    if (m_followRole == null && m_refresh.npcList.Count > 0 && m_refresh.npcList[0] is BaseRole)
                    {
                        m_followRole = (BaseRole)m_refresh.npcList[0];
                    }
                    // Success depends only on finding the refresh point, even when no NPC was
                    // found yet.
                    return true;
                }
                else
                {
                    Debuger.LogError("护送挂机模式找不到护送的刷新点，ID:" + data.m_refreshID);
                }
            }
        }
        return false;
    }
    public override void UpdateStandby(BaseRole role)
    {
        m_role = role;
        // Requires the m_refresh set by a successful InitLogic. AutoPlayManage replaces this
        // instance with the default strategy when InitLogic returns false.
        if (m_followRole == null && m_refresh.npcList.Count > 0 && m_refresh.npcList[0] is BaseRole)
        {
            m_followRole = (BaseRole)m_refresh.npcList[0];
        }
        BaseRole target = GetTarget();
        if (PickUpItem(target))
        {
            return;
        }

        if (target != null)
        {
            MoveToTargetRole(target);
        }
        else if(m_followRole != null 
            && m_followRole.afterCreateAndAlive)
        {
            // These distances are reset on every tick before the band is handed to the 跟随主人
            // controller. An escort that is dead or not yet created leaves the role without a new
            // order.
            m_minDistance = 5;
            m_maxDistance = 15;
            m_role.baseController.controller.ForceChangeController("跟随主人", m_followRole, m_minDistance, m_maxDistance);
        }
    }
}

/// <summary>
/// Area-defence strategy: attacks the enemy nearest the centre of a configured area, and walks back
/// to the centre when the area is clear.
/// </summary>
public class AutoPlayLogicGuard : AutoPlayLogic
{
    private BaseRole m_guardRole;

    private SceneLogic.Refresh m_refresh = null;
    private SceneLogic.RoomArea m_guardArea = null;
    private string m_followRefreshID = string.Empty;
    private string m_areaID = string.Empty;
    private float m_guardDistance = 30;

    public override bool InitLogic(SceneLogicConfig.AutoPlayData data)
    {
        if (data != null)
        {
            Room room = MainThread.instance.roomManager.GetCurrentRoom();
            if (room != null)
            {
                m_refresh = room.mSceneLogic.GetRefreshByID(data.m_refreshID);
                m_guardArea = room.mSceneLogic.GetArea(data.m_areaID);
                // Only the area decides success; a missing refresh point does not fail setup.
                if (m_guardArea != null)
                {
                    m_guardRole = null;
                    m_followRefreshID = data.m_refreshID;
                    m_areaID = data.m_areaID;
                    m_guardDistance = data.m_guardDistance; 
                    return true;
                }
                else
                {
                    Debuger.LogError("守护挂机模式找不到守护区域，区域id:" + data.m_areaID);
                }
            }
        }
        return false;
    }

    public override void UpdateStandby(BaseRole role)
    {
        m_role = role;
        if (m_guardArea == null || m_role == null)
        {
            return;
        }

        BaseRole target = null;
        float minDis = float.MaxValue;
        List<BaseRole> roles = MainThread.instance.roleManager.GetRoles();
        for (int i = 0; i < roles.Count; i++)
        {
            BaseRole candidate = roles[i];
            // Candidates must be alive, hostile and currently inside the area; the hatred target
            // is not consulted.
            if (candidate != m_role
                && candidate.afterCreateAndAlive
                && candidate.IsEnemy(m_role)
                && m_guardArea.isInArea(candidate.transform.position))
            {
                // The enemy nearest the area centre wins, measured in 3D with Vector3.Distance. On
                // a tie the earlier role in the roster stays.
                if (target == null)
                {
                    target = candidate;
                    minDis = Vector3.Distance(m_guardArea.Center, candidate.transform.position);
                }
                else
                {
                    float dis = Vector3.Distance(m_guardArea.Center, candidate.transform.position);
                    if (dis < minDis)
                    {
                        target = candidate;
                        minDis = dis;
                    }
                }

                // A best pick under 1 unit from the centre ends the scan early. Example: if the
                // third of ten roles is 0.5 from the centre, the later roles are never checked.
                if(minDis < 1)
                {
                    break;
                }
            }
        }
        // The guard's own pick replaces the hatred target here. PickUpItem then lets looting win
        // when that enemy is 30 or more units away or absent.
        if (PickUpItem(target))
        {
            return;
        }
        if (target != null)
        {
            MoveToTargetRole(target);
        }
        else
        {
            // With no enemy, the role returns toward the centre by horizontal distance. The 2-unit
            // stop radius matches the threshold, so no order is issued once inside it. Example:
            // 2.5 units out triggers a move that stops within 2.
            minDis = GetDistance(m_guardArea.Center, m_role.transform.position);
            if(minDis > 2)
            {
                MoveToTargetPos(m_guardArea.Center, 2f);
            }
        }
    }
}

/// <summary>
/// moba的挂机逻辑交给英雄控制器处理
/// </summary>
public class AutoPlayLogicMoba : AutoPlayLogic
{
    public override void UpdateStandby(BaseRole role)
    {
        m_role = role;
        if (m_role == null)
        {
            return;
        }
        // Re-asserted on every standby tick with a null argument.
        m_role.baseController.controller.ForceChangeController("Moba_Hero", null);
    }
}


/// <summary>
/// Patrol strategy: walks the waypoints of a named scene path in order, fighting or looting
/// whenever possible.
/// </summary>
public class AutoPlayLogicNormal : AutoPlayLogic
{
    /// <summary>
    /// Filled by InitLogic. UpdateStandby indexes it freely because an empty or missing path makes
    /// InitLogic fail and the manager swaps strategies.
    /// </summary>
    List<Vector3> m_wayPoints = null;
    int m_wayIndex = 0;

    Vector3 m_targetPos;

    public override bool InitLogic(SceneLogicConfig.AutoPlayData data)
    {
        m_wayIndex = 0;
        if (data != null)
        {
            Room room = MainThread.instance.roomManager.GetCurrentRoom();
            float length = 0;
            if (room != null)
            {
                m_wayPoints = room.mSceneLogic.GetPathPoints(data.m_pathName, out length);
                if (m_wayPoints != null && m_wayPoints.Count > 0)
                {
                    m_wayIndex = 0;
                    return true;
                }
            }
        }
        return false;
    }

    public override void UpdateStandby(BaseRole role)
    {
        m_role = role;
        if (m_role == null)
        {
            return;
        }

        BaseRole target = GetTarget();
        if (PickUpItem(target))
        {
            return;
        }

        if (target != null)
        {
            MoveToTargetRole(target);
        }
        else
        {
            // The stop radius of 1 matches FindNextPoint's arrival test (<= 1), so reaching a
            // point advances the index on the next tick. Example: with three points and the role
            // 0.8 from point 0, FindNextPoint returns point 1 and a new move starts.
            Vector3 pos = FindNextPoint(m_role.transform.position);
            if (GetDistance(m_role.transform.position, pos) > 1)
            {
                MoveToTargetPos(pos, 1f);
            }
        }
    }

    Vector3 FindNextPoint(Vector3 selfPos)
    {
        // The index advances only on arrival at the current point. Once it reaches the last point
        // it stays there and the patrol does not loop.
        Vector3 desPos = m_wayPoints[m_wayIndex];
        if (GetDistance(selfPos, desPos) <= 1 && m_wayIndex < m_wayPoints.Count - 1)
        {
            m_wayIndex++;
            desPos = m_wayPoints[m_wayIndex];
        }
        return desPos;
    }
}

/// <summary>
/// Single shared instance holding the room strategies, the go-to area read by the default strategy,
/// the auto-play flags and the test-robot routines.
/// </summary>
public class AutoPlayManage
{
    public static AutoPlayManage instance = new AutoPlayManage();
    /// <summary>
    /// The player and teammate strategies are separate instances, so per-instance state such as the
    /// waypoint index and dodge cooldowns is not shared. The follow strategy's static fields are
    /// the exception.
    /// </summary>
    private AutoPlayLogic m_curPlayLogic;
    private AutoPlayLogic m_curTeamPlayLogic;
    private int m_curAutoPlayMode;

    private SceneLogic.RoomArea m_curArea;
    private Vector3 m_areaPos = Vector3.zero;
    private bool m_hasAreaPos = false;
    private bool m_checkOnCenter = true; // 检查挂机信息中是否需要检查地点的中心... 默认都需要检查 //

    public bool m_isAutoPlay = false;
    public bool m_isTestRobot = false;


    #region Room
    /// <summary>
    /// 注册挂机模式
    /// </summary>
    public void SetRoomAutoPlayLogic(SceneLogicConfig.AutoPlayData data)
    {
        // Clears any go-to area from the previous room before the new strategies are built.
        ResetGoArea();
        m_curPlayLogic = null;
        m_curTeamPlayLogic = null;
        if (data == null)
        {
            m_curAutoPlayMode = 0;
        }
        else
        {
            m_curAutoPlayMode = (int)data.m_mode;
        }
        switch (m_curAutoPlayMode)
        {
            // Mode to class: Normal gives patrol, Guard gives AutoPlayLogicFollow, Protect gives
            // AutoPlayLogicGuard, Moba gives Moba, and anything else gives default. Null data sets
            // the mode to 0.
            case (int)SceneLogicConfig.AutoPlayMode.Normal:
                m_curPlayLogic = new AutoPlayLogicNormal();
                m_curTeamPlayLogic = new AutoPlayLogicNormal();
                break;
            case (int)SceneLogicConfig.AutoPlayMode.Guard:
                m_curPlayLogic = new AutoPlayLogicFollow();
                m_curTeamPlayLogic = new AutoPlayLogicFollow();
                break;
            case (int)SceneLogicConfig.AutoPlayMode.Protect:
                m_curPlayLogic = new AutoPlayLogicGuard();
                m_curTeamPlayLogic = new AutoPlayLogicGuard();
                break;
            case (int)SceneLogicConfig.AutoPlayMode.Moba:
                m_curPlayLogic = new AutoPlayLogicMoba();
                m_curTeamPlayLogic = new AutoPlayLogicMoba();
                break;
            default:
                m_curPlayLogic = new AutoPlayLogicDefault();
                m_curTeamPlayLogic = new AutoPlayLogicDefault();
                break;
        }

        // Each instance is initialised separately. Null data makes the Normal, Follow and Guard
        // setups return false, so those end as default.
        if (m_curPlayLogic != null && !m_curPlayLogic.InitLogic(data))
        {
            Debuger.LogError("挂机模式初始化失败，转为默认挂机模式");
            m_curPlayLogic = new AutoPlayLogicDefault();
        }
        if (m_curTeamPlayLogic != null && !m_curTeamPlayLogic.InitLogic(data))
        {
            Debuger.LogError("友军挂机模式初始化失败，转为默认挂机模式");
            m_curTeamPlayLogic = new AutoPlayLogicDefault();
        }
    }

    /// <summary>
    /// Does nothing until SetRoomAutoPlayLogic has run.
    /// </summary>
    public void UpdateStandbyLogic(BaseRole role)
    {
        if (m_curPlayLogic != null)
        {      
            m_curPlayLogic.UpdateStandby(role);
        }
    }

    public void UpdateTeamStandbyLogic(BaseRole role)
    {
        if(m_curTeamPlayLogic != null)
        {
            m_curTeamPlayLogic.UpdateStandby(role);
        }
    }

    /// <summary>
    /// Looks the area up in the current room, so a current room must exist. On a miss the previous
    /// area is cleared and an error is logged, but m_checkOnCenter keeps its last value.
    /// </summary>
    public void SetGoArea(string areaId, bool checkOnCenter)
    {
        SceneLogic.RoomArea area = MainThread.instance.roomManager.GetCurrentRoom().mSceneLogic.GetArea(areaId);
        if (area != null)
        {
            m_curArea = area;
            m_areaPos = area.Center;
            m_checkOnCenter = checkOnCenter;
            m_hasAreaPos = true;
        }
        else
        {
            m_curArea = null;
            m_hasAreaPos = false;
            Debuger.LogError("挂机找不到区域id=" + areaId);
        }
    }

    public bool GetGoArea(out SceneLogic.RoomArea roomArea)
    {
        roomArea = m_curArea;
        return m_hasAreaPos;
    }

    public bool IsCheckOnCenter
    {
        get { return m_checkOnCenter; }
    }

    /// <summary>
    /// Returns the centre captured by SetGoArea. ResetGoArea does not clear m_areaPos, so only the
    /// returned flag says whether it is valid.
    /// </summary>
    public bool GetGoAreaPos(out Vector3 pos)
    {
        pos = m_areaPos;
        return m_hasAreaPos;
    }

    public void ResetGoArea()
    {
        m_curArea = null;
        m_hasAreaPos = false;
    }

    #endregion
    public void SetAutoPlay(bool autoplay)
    {
        m_isAutoPlay = autoplay;
    }
    public bool IsAutoPlay()
    {
        // True when any of the manual switch, the test-robot flag or the level logic's own flag is
        // set.
        return m_isAutoPlay || m_isTestRobot || LevelLogicManage.instance.m_isAutoPlay;
    }

    /// <summary>
    /// Real-time stamp shared by MainCityUpdate and DuplicateEndingUpdate to space out robot
    /// actions.
    /// </summary>
    float lastCheckTime = 0;
    public void MainCityUpdate()
    {
        // While a guide plays the stamp keeps moving forward, so after the guide ends the robot
        // waits out its 1–2 second gaps before acting.
        if (UIGuideMgr.IsGuidePlaying)
        {
            lastCheckTime = MainTime.instance.realTimePassNoScale;
        }

        // The rest runs only for the test robot, with no guide mask or guide playing, and not
        // while LoadingMgr reports a send in progress.
        if(!m_isTestRobot || HudManager.HasGuideMask() || UIGuideMgr.IsGuidePlaying)
        {
            return;
        }
        if (Singleton<LoadingMgr>.Instance.IsSendding())
        {
            return;
        }
        float time = LevelLogicManage.instance.m_curlogic.GetTimePass();
        BaseRole role = MainThread.instance.roleManager.battlePlayer;
        if (role.baseController == null)
        {
            return;
        }
        string controllerName = role.baseController.controller.GetCurStateName();

        UIPanelMapNew worldMap = NGUIManager.instance.GetPanel(UIPanelName.PanelNameType.PANEL_MAP) as UIPanelMapNew;
        UIPanelLevelSelectNew levelmap = NGUIManager.instance.GetPanel(UIPanelName.PanelNameType.PANEL_LEVEL_SELECT_NEW) as UIPanelLevelSelectNew;
        SceneOnTriggerEnter levelDoor = ExtraObjectManage.ExtraObjRoot.GetComponentInChildren<SceneOnTriggerEnter>();
        Transform goLevelTriggerPos = levelDoor == null ? null : levelDoor.transform;
        // Any of these controller states means the player is already travelling, so no new walk is
        // issued.
        bool isMoveNow = controllerName == "强制移动"
            || controllerName == "寻路"
            || controllerName == "移动"
            || controllerName == "巡逻";
        bool isWorldMapOpen = worldMap == null ? false : worldMap.gameObject.activeSelf && !worldMap.IsHandleing();
        bool isLevelMapOpen = levelmap == null ? false : levelmap.gameObject.activeSelf && !levelmap.IsHandleing();
        // Being within 5 units of the level door counts as arrived; the door is the first
        // SceneOnTriggerEnter under ExtraObjRoot.
        bool isArriveGoLevelPos = goLevelTriggerPos == null ? false : ObjectHelp.GetRoleDistance(role, goLevelTriggerPos.position) < 5;
        // The robot walks to the door when four things hold: it is idle, it is away from the door,
        // the current level logic is more than 7 seconds in, and neither map is open. A missing
        // door, or a walk issued under 2 seconds ago, skips the tick.
        if (!isArriveGoLevelPos && !isMoveNow && LevelLogicManage.instance.m_curlogic.GetTimePass() > 7 && !isWorldMapOpen && !isLevelMapOpen)
        {
            if (goLevelTriggerPos == null)
            {
                return;
            }
            if (MainTime.instance.realTimePassNoScale - lastCheckTime < 2)
            {
                return;
            }
            role.baseController.controller.ForceChangeController("寻路", PathTargetController.MoveType.Point, goLevelTriggerPos.transform.position, 0f);
            lastCheckTime = MainTime.instance.realTimePassNoScale;
        }
        else if (MainTime.instance.realTimePassNoScale - lastCheckTime > 1f && isWorldMapOpen && !isLevelMapOpen)
        {
            // With the world map open for over 1 second since the last action, level select opens
            // on the summoner's newest fight level.
            MapLevelInfo info = MapLevelInfo.Get(GameData.instance.summoner.battleRecord.newFightLevel);
            UIPanelLevelSelectNew.Open(info);
            lastCheckTime = MainTime.instance.realTimePassNoScale;
        }
        else if (MainTime.instance.realTimePassNoScale - lastCheckTime > 1f && isLevelMapOpen)
        {
            // The selected level is entered when allowed. Otherwise an error is logged and the
            // robot is switched off, which stops all later robot updates until m_isTestRobot is
            // set again.
            if (levelmap.CanEnterLevel())
            {
                levelmap.SureEnterLevel();
                lastCheckTime = MainTime.instance.realTimePassNoScale;
            }
            else
            {
                Debuger.LogError("不能再挂机了");
                m_isTestRobot = false;
            }
        }
    }

    public void DuplicateUpdate()
    {
        if (!m_isTestRobot
            || MainThread.instance.m_cameraCtrl.IsDisableCamra()
            || HudManager.HasGuideMask()
            || UIGuideMgr.IsGuidePlaying)
        {
            return;
        }
    }

    public void DuplicateEndingUpdate()
    {
        if (!m_isTestRobot
            || MainThread.instance.m_cameraCtrl.IsDisableCamra()
            || HudManager.HasGuideMask()
            || UIGuideMgr.IsGuidePlaying)
        {
            return;
        }
        if (Singleton<LoadingMgr>.Instance.IsSendding())
        {
            return;
        }

        // Panels are checked in a fixed order with at most one action per call: close the score
        // panel, pick a reward card, return to the main city from the reward panel, then close the
        // fail panel. The first two wait 3 seconds since the last action, the others 2.
        UIPanelLevelScoreNew2 panel = NGUIManager.instance.GetPanel("xinTongGuanJieSuan2") as UIPanelLevelScoreNew2;
        UIPanelLevelRewardNew panelReward = NGUIManager.instance.GetPanel(UIPanelName.PanelNameType.PANEL_LEVEL_REWARD_NEW) as UIPanelLevelRewardNew;
        UIPanelLevelFailNew panelFail = NGUIManager.instance.GetPanel("xinTongGuanShiBai") as UIPanelLevelFailNew;
        if (panel != null 
            && panel.gameObject.activeSelf 
            && !panel.IsHandleing() 
            && !panel.IsPlaying 
            && MainTime.instance.realTimePassNoScale - lastCheckTime > 3)
        {
            lastCheckTime = MainTime.instance.realTimePassNoScale;
            panel.OnTouchClose();
        }
        else if (panelReward != null 
            && panelReward.gameObject.activeSelf 
            && !panelReward.IsHandleing() 
            && panelReward.CanChooseCard()
            && MainTime.instance.realTimePassNoScale - lastCheckTime > 3)
        {
            lastCheckTime = MainTime.instance.realTimePassNoScale;
            // Random.Range with int arguments excludes the upper bound, so card 0, 1 or 2 is
            // chosen.
            panelReward.RewardBoxChoose(UnityEngine.Random.Range(0, 3));
        }
        else if (panelReward != null 
            && panelReward.gameObject.activeSelf 
            && !panelReward.IsHandleing() 
            && panelReward.CanTouchClose()
            && MainTime.instance.realTimePassNoScale - lastCheckTime > 2)
        {
            lastCheckTime = MainTime.instance.realTimePassNoScale;
            panelReward.BackMainCity();
        }
        else if (panelFail != null 
            && panelFail.gameObject.activeSelf 
            && !panelFail.IsHandleing() 
            && panelFail.CanTouchClose()
            && MainTime.instance.realTimePassNoScale - lastCheckTime > 2)
        {
            lastCheckTime = MainTime.instance.realTimePassNoScale;
            panelFail.OnTouchClose();
        }
    }
}
