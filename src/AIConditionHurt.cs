/*
 * Adds up damage from the role's Hurt messages. It meets when the total divided by the target's
 * max HP exceeds a threshold parsed from the parameter. The total resets whenever the owning event
 * fires.
 */
using UnityEngine;

public class AIConditionHurt : AIConditionBase
{
    public const string TYPE = "伤害累积";

    int m_damageValue;
    float m_damageMul;

    public override bool OnCreate(string para)
    {
        float.TryParse(para, out m_damageMul);

        m_role.m_message.AddMessageCall(RoleMessageDefine.Type.Hurt, MessageCall);

        return true;
    }

    public override void OnDestroy()
    {
        m_role.m_message.RemoveMessageCall(RoleMessageDefine.Type.Hurt, MessageCall);
    }

    void MessageCall(object para)
    {
        object[] paraarr = (object[])para;

        if (paraarr != null)
        {
            // The damage amount is read as an int from index 1 of the message's object array.
            var val = (int)paraarr[1];
            m_damageValue += val;
        }
    }

    public override bool IsMeet(BaseRole target)
    {
        if (target != null)
        {
            float maxhp = target.getMaxHp();
            float damageMul = 0;

            // This is float division because maxhp is a float. 300 damage against 1000 max HP
            // gives 0.3, which meets a threshold of 0.25 but not 0.3, since the comparison is
            // strict.
            damageMul = m_damageValue / maxhp;

            return damageMul > m_damageMul;
        }

        return false;
    }

    public override void OnMeetAction()
    {
        m_damageValue = 0;
    }
}
