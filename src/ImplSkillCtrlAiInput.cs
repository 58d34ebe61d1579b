/*
 * Drives a skill's input on behalf of AI. Play stores the skill controller, role controller and
 * skill, and UpdateAIInput is then called repeatedly. Depending on the skill prototype's move
 * type, it keeps a path-target controller added, turns toward the current skill target, or sends a
 * forward drag throttled by m_interval.
 */
using UnityEngine;

/// <summary>
/// 这个类是技能控制器处理AI自动释放技能的逻辑
/// </summary>
public class ImplSkillCtrlAiInput
{
    SkillController m_skillCtrl;
    RoleController m_baseController;
    Skill m_skill;

    /// <summary>
    /// Limits how often the simulated drag below is sent; it is constructed with 0.2 seconds.
    /// </summary>
    CheckInterval m_interval = new CheckInterval(0.2f);

    public void Play(SkillController skillCtrl, Skill skill,RoleController basecontroller)
    {
        m_skillCtrl = skillCtrl;
        m_baseController = basecontroller;
        m_skill = skill;
    }

    /// <summary>
    /// 技能AI逻辑
    /// </summary>
    public void UpdateAIInput()
    {
        //如果是我自己并且有挖矿模式输入时，则不再进行移动操作
        if (m_baseController.character.IsMeAddNoAutoPlay())
        {
            return;
        }
        //AI释放的输入模拟
        if (m_skill.skillPrototype.m_moveType == SkillPrototype.MoveType.MOVE)          //指向前方的移动技能，比如滑行伸手
        {
            //召唤物强制往前走 ，不在状态中则加，不检查是否被阻挡
            SummonFollow follow = m_baseController.character as SummonFollow;
            if (follow!=null && follow.IsCopyMasterSkill)
            {
                return;
            }
            // Switches only when neither the path-target nor the point-target controller is the
            // added state, so a move already in progress is not restarted on every update.
            if (m_baseController.controller.GetAddStateName() != PathTargetController.ST_NAME && m_baseController.controller.GetAddStateName() != PointTargetController.ST_NAME)
            m_baseController.controller.SetController(PathTargetController.ST_NAME);
        }
        else if (m_skill.skillPrototype.m_moveType == SkillPrototype.MoveType.ROTATE)//转向技能
        {
            BaseRole target = m_baseController.character.skillAgent.GetCurSkillTarget();
            if (target != null && target.transform!=null && (!target.isdeath))
            {
                Vector3 tarpos = target.transform.position;
                // The target position is flattened to the role's own height so LookRotation gives
                // a yaw-only turn. Slerp by deltaTime times the rotate speed turns gradually: with
                // speed 10 and 0.02 s frames it covers a fifth of the remaining angle each frame.
                Quaternion rotation = Quaternion.LookRotation(new Vector3(tarpos.x, m_baseController.transform.position.y, tarpos.z) - m_baseController.transform.position);
                m_baseController.transform.rotation = Quaternion.Slerp(m_baseController.transform.rotation, rotation, Time.deltaTime * m_skill.skillPrototype.skillRotateSpeed);
            }
        }
        else if (m_skill.skillPrototype.inputPrototype != null)         //技能有输入
        {
            if (m_interval.Check())
            {
                // Simulates a drag from the role's position to one unit in front of it, so the
                // input resolves along the current facing.
                m_skill.m_input.OnDragEnd(m_baseController.transform.position, m_baseController.transform.position + m_baseController.transform.forward);
            }
        }
    }
}
