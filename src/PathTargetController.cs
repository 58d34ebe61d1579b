/*
 * Paths a role to one of five kinds of target chosen by the first parameter: a point, the closest
 * skill target, a hatred role, a room area or a pickup. OnInitState resets per-run fields, reads
 * the parameters and sets the target. Update keeps the target valid, checks room-area arrival and
 * steps the path; on arrival it casts a skill, removes a pickup or exits. For the auto-play follow
 * role, a Point run also records the point in AutoPlayLogicFollow, which PathEnemyLogic reads back
 * to send control here when it has no target.
 */
using UnityEngine;

/// <summary>
/// Navigation controller.
/// 寻路工具用于NavMesh寻路功能
/// </summary>
public class PathTargetController : PathBaseController
{

    public const string ST_NAME = "寻路";

    public enum MoveType
    {
        Point,                  //目标点
        SkillTarget,	 //目标敌人
        HartedRole,        //仇恨目标
        RoomArea,           //房间区域
        PickupPoint,         //收集物
    }

    private GameObject m_targetCreate;

    private MoveType m_targeType;

    /// <summary>
    /// 距离目标的最低距离
    /// </summary>
    private float m_minDistance;

    //房间区域
    private SceneLogic.RoomArea m_roomArea;

    //寻找目标之后所用的技能
    private string m_skillid;
    //是否没有技能
    private bool m_isNoSkill;
    //为skilltarget的情况下会存下目标信息
    private SkillEffectTarget m_targetInfo;

    //在targetSkill情况下，为了找到需要打的目标
    //所添加的额外寻找距离，距离会基于目标身体半径
    private float m_defaultMinDistance;

    //追击的时间 
    private float m_maxTime;

    private BaseRole m_hartedRole;

    /// <summary>
    /// 移动到房间区域时的判据
    /// True为移动到房间区域坐标向量有半径的圆内; False为移动到房间区域本身
    /// </summary>
    private bool m_checkOnCenter = true;

    public override void ResetController(BaseRole role)
    {
        Init(role);
    }

    public override void OnInitState(string preCtrl, object[] para)
    {
        // Cleared first, so every activation creates a new helper object instead of reusing one.
        m_targetCreate = null;
        m_skillid = null;
        m_targetInfo = null;
        m_defaultMinDistance = m_minDistance = 0;
        m_hartedRole = null;
        m_roomArea = null;
        m_checkOnCenter = true;


        BeginPath();
        if (para == null)
        {
            Debuger.LogError("寻路参数出错");
            return;
        }
        GameObject targetObject = null;
        // Parameter layout: 0 is the MoveType, 1 the type-specific target, 2 an optional float
        // distance, 3 an optional skill id and 4 an optional room-area flag.
        m_targeType = (MoveType)para[0];
        if (para.Length > 2)
        {
            // The given distance is also kept in m_defaultMinDistance, so a re-picked skill target
            // can add it to its own hit radius.
            m_defaultMinDistance = m_minDistance = (float)para[2];
        }
        if (para.Length > 3)
        {
            m_skillid = (string)para[3];
        }

        //针对不同方式分别处理
        if (m_targeType == MoveType.Point)
        {
            if (m_targetCreate == null)
            {
                m_targetCreate = ObjectPool.CreateEmptyGO();
            }
            targetObject = m_targetCreate;
            targetObject.transform.position = (Vector3)para[1];
            // Storing the point lets PathEnemyLogic hand control back to this controller while the
            // follow role has no enemy.
            if (AutoPlayLogicFollow.m_followRole == m_baseController.character)
            {
                AutoPlayLogicFollow.m_pos = targetObject.transform.position;
                AutoPlayLogicFollow.m_isSetPos = true;
            }
        }
        else if (m_targeType == MoveType.SkillTarget)
        {
            m_targetInfo = (SkillEffectTarget)para[1];
            targetObject = GetSkillTarget();

        }
        else if (m_targeType == MoveType.HartedRole)
        {
            BaseRole role = (BaseRole)para[1];
            m_hartedRole = role;
            targetObject = role.gameObject;
            m_baseController.character.m_hartred.SetTarget(role);
        }
        else if (m_targeType == MoveType.RoomArea)
        {
            if (m_targetCreate == null)
            {
                m_targetCreate = ObjectPool.CreateEmptyGO();
            }
            targetObject = m_targetCreate;

            m_roomArea = (SceneLogic.RoomArea)para[1];
            // Arrival is judged by distance to the centre, unless parameter 4 sets m_checkOnCenter
            // to false; Update then ends as soon as the role is inside the area.
            targetObject.transform.position = m_roomArea.Center;
            //当区域中心点位置是方格坐标方向平均值，其在区域外时不判断
            if(para.Length > 4)
            {
                m_checkOnCenter = (bool)para[4];
            }
            
        }
        else if (m_targeType == MoveType.PickupPoint)
        {
            targetObject = (GameObject)para[1];
        }
        ImplSetTarget(targetObject);

        // Without a skill the stop distance is raised to at least 0.5; with a skill it keeps the
        // given value or the one set by GetSkillTarget.
        m_isNoSkill = string.IsNullOrEmpty(m_skillid);
        //默认半径0.5
        if (m_isNoSkill && m_minDistance <= 0.5f)
        {
            m_minDistance = 0.5f;
        }   
    }

    private GameObject GetSkillTarget()
    {

        if (m_targetInfo == null)
        {
            Debuger.LogError("m_targetInfo是空");
            return null;
        }
        BaseRole role = ObjectHelp.GetClosestObject(m_role, m_targetInfo);
        if (role != null)
        {
            // Example: a target hit radius of 0.5 plus a given distance of 1 stops the role 1.5
            // from the target's position.
            m_minDistance = role.m_beHitDistance + m_defaultMinDistance;
            return role.gameObject;
        }

        return null;


    }

    public override void OnExitState(string nextCtrl)
    {
        //停止移动
        StopPath();
        if (m_targetCreate != null)
        {
            // Destroying and nulling here pairs with OnInitState, which always creates a new
            // helper.
            ObjectPool.DestroyEmptyGO(m_targetCreate);
            m_targetCreate = null;
        }
        if (m_role.m_isMe)
        {
            CE.GlobalEventSet.FireEvent(CE.eEventType.PLAYER_PATH_FINISH);
        }

        // Hatred is cleared on every exit, including runs that set it for HartedRole.
        m_baseController.character.m_hartred.SetTarget(null);
    }

    private void ImplSetTarget(GameObject target)
    {
        // Only Point runs with a real target are interruptible; the flag is passed on to
        // SetTarget.
        bool isCanBeInterKill;
        //如果是位置类型的寻路允许打断
        if (target != null && m_targeType == MoveType.Point)
        {
            isCanBeInterKill = true;
        }
        else
        {
            isCanBeInterKill = false;
        }

        SetTarget(target, isCanBeInterKill);
    }

    public override void Update()
    {
        if (!m_baseController.CtrlCanMove())
        {
            PausePath();
            return;
        }

        // A lost or hidden target is re-picked for skill runs; any run still without an active
        // target ends.
        if (m_targetGO == null || !m_targetGO.activeSelf)
        {
            if (!m_isNoSkill)
            {
                ImplSetTarget(GetSkillTarget());
            }
            if (m_targetGO == null || !m_targetGO.activeSelf)
            {
                ExitController();
                return;
            }
        }

        //自动寻路到达房间逻辑
        if (m_targeType == MoveType.RoomArea)
        {
            if (m_roomArea == null)
            {
                ExitController();
                return;
            }

            if(!m_checkOnCenter && m_roomArea.isInArea(m_role.transform.position))
            {
                ExitController();
                return;
            }
        }

        // A false result from UpdateMove is treated as arrival.
        if (!UpdateMove(m_minDistance))
        {



            //离目标足够远了没有导航路径则认为target为最终目标 
            if (AutoPlayLogicFollow.m_followRole == m_baseController.character && m_targeType == MoveType.Point) //没下来前先取消赋值
            {
                // Clearing the flag stops PathEnemyLogic from redirecting back to this point.
                AutoPlayLogicFollow.m_isSetPos = false;
            }

            if (m_targeType == MoveType.PickupPoint)
            {
                RoleDropPickUp pickup = m_targetGO.GetComponent<RoleDropPickUp>();
                if (pickup != null)
                {
                    // The reached pickup is removed from the visible drop list.
                    RoleDropItemCanSee.Remove(pickup);
                }
            }
            //对应类型还是可以攻击的
            if (m_targetGO != null && !string.IsNullOrEmpty(m_skillid))
            {
               
                // With a skill id, the skill is cast at the target's position and the controller
                // does not exit here.
                m_role.skillAgent.ForceSkillBySkillPoint(m_skillid, m_targetGO.transform.position, null);
            }
            else
            {

                bool bhartedDeath = false;
                if (m_targeType == MoveType.HartedRole && m_hartedRole != null)
                {
                    bhartedDeath = m_hartedRole.isdeath;
                }
                // HartedRole runs with a live target stay active and keep turning toward it; all
                // other cases exit.
                if (m_targeType != MoveType.HartedRole || m_targetGO == null || bhartedDeath)
                {
                    ExitController();
                }
                else
                {
                    PathBaseController.UpdateSmoothRotation(this.baseController, m_targetGO.transform.position);
                }
            }
        }
        else if (m_baseController.character.m_isMe && !PlotManager.IsPlaying)
        {
            //玩家发任务才需要相应hp触发的血量引导了
            if (m_targeType == MoveType.Point || m_targeType == MoveType.HartedRole)
            {
                // For the player's own Point or HartedRole runs, a started hp guide ends this
                // update early.
                if (UIGuideCheckFinish.StartHpTriggerChangeRoleGuide())
                {
                    return;
                }
            }

            //点击寻路触发摇杆可操作则优先操作摇杆
            if (m_targeType == MoveType.Point && !RoleInput.IsTouchInput
                   && RoleInputJoyStick.IsMoveHold())
            {
                // A held joystick outside touch input takes over from a Point run by switching to
                // JoyStickController.
                m_baseController.controller.SetController(JoyStickController.ST_NAME);
            }
        }
        
    }

    public override bool CanChangeMove()
    {
        return true;
    }

    public override bool CanAttack()
    {
        // Attacks and skills are allowed only when no skill id was given.
        return m_isNoSkill;
    }

    public override bool CanSkill()
    {
        return m_isNoSkill;
    }

    public override bool IsNeedUpdateWhenPause()
    {
        return true;
    }

    //暂停退出状态机事件
    public override void OnGamePause(bool isPause)
    {
        if (isPause)
        {
            ExitController();
        }
    }

	public override bool OnChangeController (string ctrlname, object[] para)
	{
		// On a Point run, the auto-play follow role refuses every controller change except to the
		// one named "死亡"; all other cases accept.
		if(m_targeType == MoveType.Point && !"死亡".Equals(ctrlname) && m_role == AutoPlayLogicFollow.m_followRole)
			return false;
		return true;
	}

    public override bool IsCanJoyStickWhenAutoPlay()
    {
        // Joystick input during auto-play is allowed only for HartedRole and RoomArea runs.
        return m_targeType == MoveType.HartedRole || m_targeType == MoveType.RoomArea;
    }
}
