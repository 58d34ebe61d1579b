/*
 * Checks whether the owning role's hatred component has a target, against a required flag. The
 * target argument is ignored.
 */
using UnityEngine;
public class AIConditionHart : AIConditionBase
{
    public const string TYPE = "仇恨";

    public bool m_withHart =true;

    public override bool OnCreate(string para)
    {
        // Any parameter other than "0", including an empty one, requires a target to be present.
        // "0" requires that there is none.
        m_withHart = true;
        if (para == "0")
            m_withHart = false;
        return true;
    }

    public override bool IsMeet(BaseRole target)
    {
        if(m_role.m_hartred.GetTarget() == null && !m_withHart)
        {
            return true;
        }
        if (m_role.m_hartred.GetTarget() != null && m_withHart)
            return true;

        return false;
    }
}
