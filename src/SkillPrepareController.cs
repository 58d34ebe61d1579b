/*
 * The aiming phase before a skill. On entry it zooms the camera, slows the game by the ratio of
 * the skill's prepare time to the configured one, shows the range tip, and places the aim point
 * according to the tip type. Touches move the point, which SetTouchWorldPoint clamps between
 * minLimit and tipDistance from the role. A release, a message or a timeout triggers the skill
 * once by forcing SkillController with the skill and the point. Exit restores the camera and a
 * time scale of 1 and hides the tips. StaticController, also defined here, lets only the skill
 * state replace it.
 */
using System;
using UnityEngine;

public class SkillPrepareController : Controller
{
	public const string ST_NAME="技能准备";

	
	private bool 		m_triggered;
	public Skill		m_skill;
	private float 		m_time;
	private BaseRole    m_role;
	private EffectSkillRangeTip m_tip;
	private EffectSkillRangeTip m_tip2;
	
	private Vector3 	m_touchPoint;

	public SkillPrepareController()
	{
	}
	
	// 适合施法距离内，距离最近目标(定位为null)
	public static BaseRole GetAutoTarget(BaseRole role, Skill skill)
	{
		BaseRole target = null;

		float angle;
		float distance;
		
		if(!role.m_isMe)
		{
			angle = skill.skillPrototype.attackAngle;
			distance = skill.skillPrototype.tipDistance;
		}
		else
		{
            JoyStickController.GetNormalAttackRange(skill, out angle, out distance);
		}
		
		if(skill.skillPrototype.m_rangetip.pointType == SkillRangeTip.PointType.Target || skill.skillPrototype.m_rangetip.pointType == SkillRangeTip.PointType.Round)
        {
            //角度判断 只锁定最近目标
            target = GetFirstJudgeAngleTarget(role, skill);
		}
		
		if(target == null)
		{
            target = role.skillAgent.FindTargetByAuto(angle, distance);
		}

		if(target == null || target.IsProp())
		{
			return null;
		}
		
		return target;
	}

	public static BaseRole GetFirstJudgeAngleTarget(BaseRole role, Skill skill)
	{
		// The narrow search runs only with touch input or while the joystick is held; otherwise it
		// returns null.
		if(!RoleInput.IsTouchInput && !Joystick.instance.IsHolding)
		{
			return null;
        }
        BaseRole target = role.skillAgent.FindTargetByAuto(ConfigBattleLocal.instance.FirstJudgeAngle, skill.skillPrototype.tipDistance);

        if (target == null || target.IsProp())
		{
			return null;
		}
		
		return target;
	}

	private void HandelSkill()
	{
        //镜头拉近
        float fov = MainThread.instance.m_cameraCtrl.m_fov.m_defaultFov * ConfigBattleLocal.instance.SkillPrepareCameraDistanceMul;

        MainThread.instance.m_cameraCtrl.FovChange(
            m_baseController.transform,
            fov, ConfigBattleLocal.instance.SkillPrepareCameraSpeed,
            ConfigBattleLocal.instance.SkillPrepareTime,
            1,
            false);
        
        m_skill.PlayAnimation();
        
        // Example: a skill prepare time of 0.3 with a configured time of 1.5 gives a time scale of
        // 0.2.
        float ts = m_skill.skillPrototype.skillPrepareTime / ConfigBattleLocal.instance.SkillPrepareTime;
        MainTime.instance.SetTimeScale(ts);
    }

    public override void OnInitState(string preCtrl, object[] para)
    {
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_skill);
        
        m_role = m_baseController.character;

			m_skill = (Skill)para[0];
			m_triggered = false;

			m_time = MainTime.instance.realTimePassNoScale;
			
			HandelSkill();

			Transform trans = m_role.transform;
			
			Vector3 initpos = Vector3.zero;
			
			// Sector and Line tips start tipDistance ahead of the role. A Target tip starts on the
			// auto target, or with no target on the role or minLimit ahead of it, and also shows a
			// tip-distance circle. Any other type plays the skill at once with no point.
			if(m_skill.skillPrototype.m_rangetip.pointType == SkillRangeTip.PointType.Sector)
			{
				Vector3 touchpos = m_role.transform.position + m_role.transform.forward*m_skill.skillPrototype.tipDistance;
				SetTouchWorldPoint(touchpos);
			}
			else if(m_skill.skillPrototype.m_rangetip.pointType == SkillRangeTip.PointType.Line)
			{
				Vector3 touchpos = m_role.transform.position + m_role.transform.forward*m_skill.skillPrototype.tipDistance;
				SetTouchWorldPoint(touchpos);
			}
			else if(m_skill.skillPrototype.m_rangetip.pointType == SkillRangeTip.PointType.Target)
			{
				Vector3 targetpos = Vector3.zero;

				BaseRole target = GetAutoTarget(m_role,m_skill);
				
				if(target == null)
				{
					if(m_skill.skillPrototype.m_rangetip.minLimit == 0)
					{
						targetpos = m_role.transform.position;
					}
					else
					{
						targetpos = m_role.transform.position + m_role.transform.forward*m_skill.skillPrototype.m_rangetip.minLimit;
					}
				}
				else
				{
					targetpos = target.transform.position;
				}
				
				SetTouchWorldPoint(targetpos);
				
				// Only Target tips pass the clamped aim point to the tip as its starting position;
				// the other types show it at the zero vector.
				initpos = m_touchPoint;

				m_tip2 = EffectSkillRangeTip.ShowCircle(m_role.transform,m_role.transform.position,m_skill.skillPrototype.tipDistance,false);
			}
			else
			{
				m_skill.Play(Controller.nullV3);
			}
			
			m_tip = m_skill.skillPrototype.m_rangetip.Show(trans,initpos,m_skill);

			// During a plot, the Target tip is re-aimed through SetSkillTipPoint with a fixed
			// screen position.
			if(m_skill.skillPrototype.m_rangetip.pointType == SkillRangeTip.PointType.Target && PlotManager.IsPlaying)
			{
				//屏蔽剧情下跳点
				SetSkillTipPoint(Vector3.one*10000);
			}
		}

    /// <summary>
    /// All three tip types go through SetTouchScreenPoint, which changes nothing once triggered or
    /// when the ray misses the ground. Only Target also moves the tip object to the new point.
    /// </summary>
    public void SetSkillTipPoint(Vector3 screenPos)
    {
        if (m_skill.skillPrototype.m_rangetip.pointType == SkillRangeTip.PointType.Sector)
        {
            SetTouchScreenPoint(screenPos);
        }
        else if (m_skill.skillPrototype.m_rangetip.pointType == SkillRangeTip.PointType.Line)
        {
            SetTouchScreenPoint(screenPos);
        }
        else if (m_skill.skillPrototype.m_rangetip.pointType == SkillRangeTip.PointType.Target)
        {
            SetTouchScreenPoint(screenPos);

            if (m_tip != null && m_tip.m_go != null)
            {
                m_tip.m_go.transform.position = m_touchPoint;
            }
        }
    }

    public override void OnExitState(string nextCtrl)
    {
        MainThread.instance.m_cameraCtrl.FovReset();
        //scale还原
        MainTime.instance.SetTimeScale(1f);
        
        if(m_tip != null)
        {
            m_tip.Hide();
        }

        if(m_tip2 != null)
        {
            m_tip2.Hide();
        }

        HUDRoot.OpenScreenMask(HUDRoot.ScreenMaskType.game, false);
    }

    public override void Update()
    {
        // The timeout uses unscaled real time, so the slow motion set in HandelSkill does not
        // stretch the prepare window.
        if(!m_triggered && m_time + ConfigBattleLocal.instance.SkillPrepareTime < MainTime.instance.realTimePassNoScale)
        {
            Trigger();
        }

        // The Target tip object follows m_touchPoint every frame, which also catches changes made
        // by drag and down events.
        if(m_skill.skillPrototype.m_rangetip.pointType == SkillRangeTip.PointType.Target)
        {
        	
            	if(m_tip != null && m_tip.m_go != null)
            	{
				m_tip.m_go.transform.position = m_touchPoint;
        		}
        }
	}
	
    public override void OnScreenMouseDrag(Vector3 point)
    {
        SetTouchScreenPoint(point);
	}
	
	public override void OnScreenMouseDown(Vector3 point)
	{
		// Down and up events let the role itself count as a ground hit; drag events do not.
		SetTouchScreenPoint(point,true);
	}
	
    public override void OnScreenMouseUp(Vector3 point)
    {
        // A release in the same instant as entry is ignored, because the elapsed time must be
        // above zero.
        if (!IsCanTrigerSkill())
        {
            return;
        }

        if (SetTouchScreenPoint(point,true))
        {
            Trigger();
        }
	}

    public override bool OnChangeController(string ctrlname, object[] para)
    {
        // Refuses every ordinary change; Trigger leaves this state through ForceChangeController.
        return false;
	}

    public override bool CanAttack()
    {
        return false;
	}

    public override bool CanSkill()
    {
        return false;
    }

    public override bool CanSlave()
    {
        return false;
    }

    private bool IsCanTrigerSkill()
    {
        return GetPassTime() > 0;
    }

    public override void OnMsg(string name, object para)
    {
        if (!IsCanTrigerSkill())
        {
            return;
        }
		
		// Before a message triggers a Sector or Line skill, the role turns toward the auto target
		// when there is one.
		if(m_skill.skillPrototype.m_rangetip.pointType == SkillRangeTip.PointType.Sector || m_skill.skillPrototype.m_rangetip.pointType == SkillRangeTip.PointType.Line)
		{
			BaseRole target = GetAutoTarget(m_role,m_skill);
			if(target != null)
			{
				ObjectHelp.LookAt(m_role.transform, target.transform.position);
			}
		}
			
        Trigger();
	}
	
    private void Trigger()
    {
        // The skill fires only once per entry. m_triggered also freezes the aim point, because
        // SetTouchScreenPoint returns early once it is set.
        if (m_triggered)
        {
            return;
        }

        m_triggered = true;

        Vector3 touch = m_touchPoint;
        ObjectHelp.LookAt(m_baseController.transform, touch);

        m_baseController.controller.ForceChangeController(SkillController.ST_NAME, new object[] { m_skill, touch });
    }
	
	public float GetPassTime()
	{
		return MainTime.instance.realTimePassNoScale - m_time;
	}
	
	private Boolean SetTouchScreenPoint(Vector3 screenPoint,Boolean includeRole = false)
	{
		if(m_triggered)
		{
			return false;
		}

		Vector3 touch;
		
		if(!RoleInputTouch.ScreenToGround(screenPoint,out touch,includeRole))
		{
			return false;
		}
		
		if(SetTouchWorldPoint(touch))
		{
			// The role turns only in the horizontal plane, since the look point takes the role's
			// own height.
			var newRotate = Quaternion.LookRotation((new Vector3(touch.x,m_role.transform.position.y,touch.z))- m_role.transform.position);
			m_role.transform.rotation = newRotate;
			
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// The point is flattened to the role's height and then clamped. Beyond tipDistance it is
	/// pulled back along its direction; closer than minLimit it is pushed out along its direction,
	/// or along the role's forward when forwardIfMinLimit is set. Example: role at the origin,
	/// tipDistance 8, touch at (10,0,0) gives (8,0,0). A touch exactly on the role, without
	/// forwardIfMinLimit, stays on the role because Unity normalizes a zero vector to zero. Always
	/// returns true.
	/// </summary>
	private Boolean SetTouchWorldPoint(Vector3 touch)
	{
		Vector3 pos = m_role.transform.position;	
		touch.y = pos.y;
		
		float distance = Vector3.Distance(touch,pos);

		if(distance > m_skill.skillPrototype.tipDistance)
		{
			touch = pos + (touch - pos).normalized*m_skill.skillPrototype.tipDistance;
		}
		else if(distance < m_skill.skillPrototype.m_rangetip.minLimit)
		{
			if(!m_skill.skillPrototype.m_rangetip.forwardIfMinLimit)
			{
				touch = pos + (touch - pos).normalized*m_skill.skillPrototype.m_rangetip.minLimit;
			}
			else
			{
				touch = pos + m_role.transform.forward*m_skill.skillPrototype.m_rangetip.minLimit;
			}
		}

        // The stored point is 0.2 above the role's height.
        m_touchPoint = touch + new Vector3(0, 0.2f, 0);
		return true;
	}
}

public class StaticController : Controller
{
    public const string ST_NAME = "静止";

    public StaticController() 
    {
	
	}

        /// <summary>
        /// Only a change to the skill state is accepted while static.
        /// </summary>
        public override bool OnChangeController(string ctrlname, object[] para)
        {
            return ctrlname == SkillController.ST_NAME;
        }
}
