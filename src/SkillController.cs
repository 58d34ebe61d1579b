/*
 * The attack state. OnInitState expects para [0] Skill and [1] Vector3 point, starts the skill,
 * then starts three helpers that share this controller: AI input, combo and controller-change
 * rules. Update copies the skill's frame into m_curAniFrame before the helpers read it through the
 * IsCanInterrupt* checks. On exit, the end triggers fire only if the skill finished all its
 * events; the skill is then stopped and the movement override speeds are reset to -1.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class SkillController : Controller
{
	public const string ST_NAME="攻击";
	
	private Skill m_skill;
	private bool m_doubleClick;
	/// <summary>
	/// Written once per Update from the skill's timeFrame, and read by the interrupt checks below
	/// and by ImplSkillCtrlCombo.
	/// </summary>
	public Int32 m_curAniFrame;
	
	ImplSkillCtrlAiInput m_aiInput = new ImplSkillCtrlAiInput();
	ImplSkillCtrlCombo m_comboMgr = new ImplSkillCtrlCombo();
	public ImplSkillCtrlChange m_changeMgr = new ImplSkillCtrlChange();

    public SkillController()
    {
	}
	
    public override void OnInitState(string preCtrl, object[] para)
    {
			m_skill = (Skill)para[0];
			
			m_baseController.character.skillAgent.SetCurSkill(m_skill);
			
			if (m_baseController.debugSkill)
			{
				Debuger.LogError("触发技能= " + m_skill.skillPrototype.id);
			}

			m_skill.Play((Vector3)para[1]);

			// The helpers start after m_skill.Play, so they see the skill already playing.
			m_aiInput.Play(this, m_skill, m_baseController);
			m_comboMgr.Play(this, m_skill, m_baseController);
			m_changeMgr.Play(this, m_skill, m_baseController);

			if (m_skill.m_isActiveSkill || m_skill.m_isNormalSkill)
			{
				m_baseController.character.buffAgent.m_skillTriggerMgr.OnStartTrigger(m_baseController.character, m_skill);
				// The argument tells the stamp manager whether this is an active skill rather than
				// a normal one.
				m_baseController.character.buffAgent.m_stampTriggerMgr.AddStamp(m_skill.m_skillType == Skill.SkillType.ActiveSkill);
			}

			m_baseController.movectrl.m_skillRotateSpeed = m_skill.skillPrototype.skillRotateSpeed;
			m_baseController.movectrl.m_skillMoveSpeed = m_skill.skillPrototype.skillMoveSpeed;

			// For an active skill in this AI mode, every enemy within 0 to 5 units of the skill
			// point is told to dodge from that point.
			if (m_skill.m_isActiveSkill && LevelLogicManage.instance.IsUseRdoeoAI())
			{
				Vector3 point = m_skill.m_skillPoint;
				List<BaseRole> list = ObjectHelp.GetEnemyDis(baseController.character, 0f, 5f, point);
				
				foreach (BaseRole role in list)
				{
					role.m_extraLogicAi.PlayDuosan(true, point);
				}
			}
	}
	
	public override bool OnChangeController(string ctrlname, object[] para)
	{
		return m_changeMgr.ChangeController(ctrlname,para);
	}
	
    public override void OnExitState(string nextCtrl)
    {
			if (m_baseController.debugSkill)
			{
				Debuger.LogError("skill exit");
			}

			if (m_skill.isFinishAllEvents)
			{
				if (m_skill.m_isNormalSkill || m_skill.m_isActiveSkill)
				{
					m_baseController.character.buffAgent.m_skillTriggerMgr.OnEndTrigger(m_baseController.character, m_skill);
					m_baseController.character.buffAgent.m_triggerBuffs.DoSelfTriggerBuffs(m_baseController.character, m_skill);
					m_baseController.character.buffAgent.m_stampTriggerMgr.DoSelfTriggerBuffs(m_baseController.character, m_skill);
				}

                if (!baseController.character.m_isMe)
                {
                    m_skill.TriggerIdel();
                }
			}

			m_baseController.character.skillAgent.StopSkill();

			// -1 clears the rotate and move speed overrides that were set on entry.
			m_baseController.movectrl.m_skillRotateSpeed = -1f;
			m_baseController.movectrl.m_skillMoveSpeed = -1f;
	}

    public override void Update()
    {
			// This must come before m_comboMgr.Update, which compares this frame against the
			// skill's rate config.
			m_curAniFrame = m_skill.timeFrame;
			
			if(!RoleInput.IsTouchInput)
			{
				if (m_skill.skillPrototype.m_moveType == SkillPrototype.MoveType.MOVE)
				{
					JoyStickController.JoyStickMove(false,true,true);
				}
				else if (m_skill.skillPrototype.m_moveType == SkillPrototype.MoveType.ROTATE)
				{
					JoyStickController.JoyStickMove(false,false,true);
				}
			}	

			// The exit-to-move check runs first, so after an exit neither the AI input nor the
			// combo logic runs that frame.
			if(m_changeMgr.ChangetoMove())
			{
				ExitController();
				return;
			}
			
			m_aiInput.UpdateAIInput();
			
			if(m_comboMgr.Update())
			{
				return;
			}
	}
	
	/// <summary>
	/// Only ROTATE skills turn while the screen is held, and not while the pointer is over the UI.
	/// The turn eases toward the ground point by deltaTime × skillRotateSpeed per frame. Example: a
	/// speed of 10 at 0.02 s per frame covers 20% of the remaining angle.
	/// </summary>
	public override void OnScreenMouseHold(Vector3 point)
	{
		if(m_skill.skillPrototype.m_moveType != SkillPrototype.MoveType.ROTATE)
		{
			return;
		}
		
		Vector3 hit;
		if(!UICamera.isOverUI && RoleInputTouch.ScreenToGround(point,out hit,false))
		{
			var newRotate = Quaternion.LookRotation((new Vector3(hit.x,baseController.transform.position.y,hit.z))-baseController.transform.position);
			baseController.transform.rotation=Quaternion.Slerp(baseController.transform.rotation,newRotate,Time.deltaTime*m_skill.skillPrototype.skillRotateSpeed);
		}
	}

    public override void OnScreenMouseUp(Vector3 point)
    {
        m_skill.m_input.OnPress(point);
    }

    public override bool IsNeedUpdateWhenPause()
    {
        return true;
    }

	public Boolean IsCanInterruptBeginFrame()
	{
		// Always false, so the combo helper's begin-frame interrupt never applies.
		return false;
	}

    /// <summary>
    /// 当前技能可打断技能
    /// </summary>
    /// <returns></returns>
    public Boolean IsCanInterruptEndFrame()
    {
        // A skill without a rate config is never interruptible here.
        if (m_skill.m_aniConfig.m_rate == null)
        {
            return false;
        }

        // The comparison is strict: with attackEndFrame 12, frame 12 returns false and frame 13
        // returns true.
        if (m_curAniFrame > m_skill.m_aniConfig.m_rate.attackEndFrame)
        {
            return true;
        }
        return false;
    }

    public Boolean IsCanInterruptEndFrameBySkill()
    {
        if (m_skill.m_aniConfig.m_rate == null)
        {
            return false;
        }

        // The same strict test, but against skillEndFrame.
        if (m_curAniFrame > m_skill.m_aniConfig.m_rate.skillEndFrame)
        {
            return true;
        }
        return false;
    }
}
