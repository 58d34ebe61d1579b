/*
 * Moves a role toward a ground point on each update. The controller exits when movement
 * calculation returns nullV3, or when the player's own role is found stuck. OnInitState takes the
 * point and an optional flag. Unless a skill is taking effect or the flag is false, it calls
 * GetMoveState to face the point and decide whether only rotation is needed and whether attacking
 * is allowed; CanAttack reports that decision. GetMoveState is static and is also called from
 * ImplSkillCtrlChange.
 */
using UnityEngine;

public class PointTargetController : Controller
{
    /// <summary>
    /// 用于角色追踪目标
    /// </summary>
    public const string ST_NAME = "移动";
    /// <summary>
    /// Starts as a far-away sentinel; OnExitState resets it to nullV3.
    /// </summary>
    private Vector3 groundTarget = new Vector3(-10000, -10000, -10000);
	private Vector3	m_lastPosition;

    private bool m_onlyRot = false;
    private bool m_canAttack = false;

    public override void Update()
    {
        if (baseController.character.transform == null)
            return;

        if (!baseController.CtrlCanMove())
            return;
        
        groundTarget = RoleMoveControl.CalculateSpeedAddDirection(baseController, groundTarget, !baseController.character.m_isMe);
        if (groundTarget == nullV3)
        {
            ExitController();
            return;
        }
        //有些技能只是朝向对准目标，但是会中断移动
        bool onlyRot = m_onlyRot;
        // For the player's role, a rotate-only move either drops into idle when IsMeAddNoAutoPlay
        // holds or exits at once, so the character turns without walking.
        if (baseController.character.m_isMe)
        {
            if (onlyRot)
            {
                if (baseController.character.IsMeAddNoAutoPlay())
                {
                    baseController.movectrl.SetDaiJi();
                }
                else
                {
                    ExitController();
                }
            }
			//处理主玩家卡在物体中出不来状调
			if( baseController.movectrl.DealMeCollider(m_lastPosition, 0.05f, 0.08f))
			{
				ExitController();
			}
        }
		// Saved after the stuck check so the next update compares against this frame's position.
		m_lastPosition = baseController.transform.position;

    }
    public override void OnExitState(string nextCtrl)
    {
        groundTarget = nullV3;
    }
    public override void OnInitState(string preCtrl,object[] para)
    {
        Vector3 target;
        bool isCheckSkill = true;
        if (para == null)
        {
            target = nullV3;
        }
        else
        {      
            // Parameter 2, when present, is a bool that can skip GetMoveState.
            if (para.Length > 1)
            {
                isCheckSkill = (bool)para[1];
            }
            target = (Vector3)para[0];
        }
        groundTarget = target;
        m_onlyRot = false;
        m_canAttack = true;

		m_lastPosition = m_baseController.character.transform.position;
        // While a skill is taking effect, the defaults stay: move normally and allow attacks.
        if (!m_baseController.character.skillAgent.SkillEffecting() && isCheckSkill)
            GetMoveState(m_baseController.character,target, out m_onlyRot, out m_canAttack);

        baseController.movectrl.SetDaiJi();

		m_baseController.movectrl.InitDealMeCollider();
    }

    public static void GetMoveState(BaseRole role, Vector3 targetPoint, out  bool onlyRotate,out bool canAttack)
    {
        var ActiveRole = role;
        onlyRotate = false;
        canAttack = false;
        // Any animation other than the run state is stopped first.
        if(ActiveRole.baseController.GetAniCtrl().GetCurAniState()!=ActiveRole.baseController.GetAniCtrl().PAOBU)
            ActiveRole.baseController.GetAniCtrl().Stop();

        if (ActiveRole.m_isMe && targetPoint != nullV3)
        {
            ObjectHelp.LookAt(ActiveRole.transform, targetPoint);
            // The automatic target search uses the next attack's angle and distance, after the
            // role has turned toward the point.
            var target = ActiveRole.skillAgent.FindTargetByAuto(ActiveRole.skillAgent.nextAttackAngle, ActiveRole.skillAgent.nextAttackDistance);
            //只能走过来攻击，所以一定要对准位置
            if (target!=null)
            {
                float targetRro = ObjectHelp.GetRoleDistance(ActiveRole, target);
                float targetToMerro = ObjectHelp.GetRoleDistance(ActiveRole, targetPoint);
                // Rotate-only requires three things: the point plus the target's hit distance must
                // exceed the target distance minus 1; the target must be farther than both
                // collider radii together; and the point must lie nearer the target than the role
                // does. For example, with the target 5 away, the point 4 away and hit distance 1,
                // 4 + 1 > 5 - 1 passes the first test.
                if (targetToMerro + target.m_beHitDistance >targetRro- 1 && targetRro > ActiveRole.baseController.movectrl.GetColliderRadiu() + target.baseController.movectrl.GetColliderRadiu() && ObjectHelp.GetRoleDistance(target, targetPoint) < targetRro)
                {
                    onlyRotate = true;
                    canAttack = true;
                }
                else
                {
                    canAttack = false;
                }
            }
        }
    }

    public override bool CanChangeMove()
    {
        return true;
    }
    public override void OnGamePause(bool isPause)
    {
        if (isPause)
        {
            baseController.AniPlayDaijiLoop(false);
        }
    }

    public override bool CanAttack()
    {
        return m_canAttack;
    }
}
