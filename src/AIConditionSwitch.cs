/*
 * Meets when the owning role is a SwitchRole whose state matches the parsed parameter: -2 for
 * Null, 0 for Close, 1 for Open. A role that is not a SwitchRole never meets, and the target
 * argument is ignored.
 */
using UnityEngine;

public class AIConditionSwitch : AIConditionBase
{
    public const string TYPE = "陷阱开关";

    int m_state = -1;
    public override bool OnCreate(string para)
    {

        // An unparsable parameter logs an error and keeps -1, which matches no state, yet OnCreate
        // still returns true.
        if (!int.TryParse(para, out m_state))
        {
            m_state = -1;
            Debug.LogError("AI条件出错：陷阱开关条件参数出错：" + para);
        }

        return true;
    }

    public override bool IsMeet(BaseRole target)
    {
        if (m_role is SwitchRole)
        {
            var role = ((SwitchRole)m_role);
            switch (role.m_switchState)
            {
                case SwitchRole.SwitchState.Null:
                    if (m_state == -2)
                        return true;
                    break;
                case SwitchRole.SwitchState.Close:
                    if (m_state == 0)
                        return true;
                    break;
                case SwitchRole.SwitchState.Open:
                    if(m_state == 1)
                        return true;
                    break;
            }
        }
        return false;
    }
}
