/*
 * Handles the end of a skill and its combo chaining for SkillController. Play stores the
 * controller, skill and role and clears the one-shot combo flag; SkillController then calls Update
 * each frame. While the skill plays, the attack flag is set once the animation frame reaches the
 * attack start frame, and after the attack end frame the helper either chains the next normal
 * skill or exits on finding an enemy. When the skill stops, a normal skill may chain; otherwise
 * the controller exits. m_playComboAttack limits chaining to one attempt per Play.
 */
using UnityEngine;

public class ImplSkillCtrlCombo
{
	private SkillController m_skillCtrl;
	private Skill m_skill;
	private RoleController m_baseController;
	private bool 		   m_playComboAttack;
	
	public ImplSkillCtrlCombo()
	{
	}

	public void Play(SkillController skillCtrl, Skill skill, RoleController baseController)
	{
		m_skillCtrl = skillCtrl;
		m_skill = skill;
		m_baseController = baseController;
		m_playComboAttack = false;
		
		// Without a frame-rate config, UpdateAttackFrame never gates the attack flag, so it is set
		// straight away.
		if(m_skill.m_aniConfig.m_rate == null)
		{
			skill.m_role.skillAgent.attackImpl.SetAttackFlg();
		}
	}

	/// <summary>
	/// Returns true once the skill has stopped (the combo chained or the controller exited) and
	/// false while it is still playing.
	/// </summary>
	public bool Update()
	{
		if(!m_skill.IsPlaying)
		{
			// The string "null" is the controller's value for "no queued next state". Only normal
			// skills chain, and never during a plot or a pause.
			if(m_skill.m_isNormalSkill
			   && m_baseController.controller.GetNextStateName() == "null"
			   && !IsPlot()
			   && PlayComboAttack())
			{
				return true;
			}

			m_skillCtrl.ExitController();
			return true;
		}

		UpdateAttackFrame();

		return false;
	}
	
	private bool IsPlot()
	{
		return PlotManager.IsPlaying || MainTime.instance.IsGamePause();
	}

    /// <summary>
    /// The default target comes from GetTargetByCombo. For the local player in joystick mode
    /// without auto-play, a held attack button replaces the target check, so the target passed on
    /// may be null. The flag is set before chaining, so a failed attempt still blocks further
    /// attempts.
    /// </summary>
    private bool PlayComboAttack()
    {
        if (m_playComboAttack)
        {
            return false;
        }

        BaseRole role = m_baseController.character;

        //自动寻敌
        BaseRole target = role.skillAgent.GetTargetByCombo();

        //是否接普通攻击
        bool playNormal = target != null;

        // 如果是摇杆模式
        if (role.m_isMe && RoleInput.IsJoyStickAndNotAutoPlay)
        {
            //需要摇杆处于按下状态
            playNormal = RoleInputJoyStick.IsAttackHold();

            JoyStickController.JoyStickMove(false, false, true);
        }

        if (playNormal)
        {
            m_playComboAttack = true;
            return role.skillAgent.EffectNextNormalSkill(m_skill, target);
        }

        return false;
    }

    private void UpdateAttackFrame()
    {
        if (!m_skill.IsPlaying && !m_skill.m_isNormalSkill)
        {
            return;
        }

        if (m_skill.m_aniConfig.m_rate == null)
        {
            return;
        }

        bool isCanInterrupt = m_skillCtrl.IsCanInterruptEndFrame();
        bool beginCanInterrupt = m_skillCtrl.IsCanInterruptBeginFrame();
        BaseRole role = m_baseController.character;
        // The attack flag is set on every frame from attackBeginFrame onward, not only on the
        // first.
        if (m_skillCtrl.m_curAniFrame >= m_skill.m_aniConfig.m_rate.attackBeginFrame)
        {
            role.skillAgent.attackImpl.SetAttackFlg();
        }
        // After attackEndFrame: with no queued next attack, the skill is cut short once an enemy
        // is inside the auto-attack angle and distance; with a queued attack, the combo chains
        // unless a plot or pause is active.
        if (isCanInterrupt)
        {
            if (role.skillAgent.attackImpl.GetNextAttack() == null)
            {
                RolePrototype p = m_baseController.character.prototype;

                BaseRole enemy = m_baseController.character.skillAgent.FindTargetByAuto(p.m_autoattackAngle, m_baseController.character.GetAutoAttackDistance());

                if (enemy != null)
                {
                    m_skillCtrl.ExitController();
                }
            }
            else
            {
                if (!IsPlot())
                {
                    PlayComboAttack();
                }
            }
        }
    }
}
