/*
 * Pushes the owning role away from its closest enemy until it stands at least the configured
 * distance away, using a forced-move controller. A zero or unparsable parameter falls back to the
 * first attack distance of the role's skills. IsFinish stays false while the forced move runs,
 * unless no move was needed or the controller refused it.
 */
using UnityEngine;
public class AIActionKeepDistance : AIActionBase
{
    public const string TYPE = "保持距离";
    private float m_keepDistance;
    private bool m_hasAction;

    public override bool Init(string para)
    {
        float.TryParse(para, out m_keepDistance);
        if (m_keepDistance == 0)
        {
            m_keepDistance = m_role.skillAgent.firstAttackDistance;
        }
        m_hasAction = false;
        return true;
    }

    public override bool Action(BaseRole source, BaseRole target)
    {
        BaseRole closest = ObjectHelp.GetClosestEnemy(m_role, false, -1, null);
        if (closest == null)
        {
            m_hasAction = true;
            return true;
        }

        //如果是万佛朝宗，不靠近。
        if (prototype.m_id == "tongyong_jineng_10")
        {
            return true;
        }
        float distance = Vector3.Distance(m_role.transform.position, closest.transform.position);
        if (distance < m_keepDistance)
        {
            Vector3 dir = (m_role.transform.position - closest.transform.position).normalized;
            // Example: with a keep distance of 6 and an enemy 2 away, the destination lies 4
            // further along the line from the enemy through the role.
            Vector3 dst = m_role.transform.position + dir * (m_keepDistance - distance);
            float moveSpeed = m_role.m_attriAgent.GetRoleTrueMoveSpeed();
            // If the controller rejects the forced move, m_hasAction becomes true, so IsFinish
            // ends at once instead of waiting.
            m_hasAction = !m_role.baseController.controller.SetController("强制移动", new object[] { 0, moveSpeed, dst });
        }
        else
        {
            m_hasAction = true;
        }
        
        return true;
    }


    public override bool IsFinish() 
    {
        if (m_hasAction)
        {
            return true;
        }
        Controller ctrl = m_role.baseController.controller.GetCurController();
        if (ctrl is ForceMoveController)
        {
            return false;
        }
        return true;
    }
}
