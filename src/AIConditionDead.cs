/*
 * Sets a flag when the owning role gets a Dead message and reports it as met. When the event
 * fires, OnMeetAction clears the flag and calls Destroy. OnDestroy removes the Dead subscription
 * made in OnCreate.
 */
using UnityEngine;

public class  AIConditionDead:AIConditionBase
{
    public const string TYPE="死亡";

    private bool isDead;
    public override bool OnCreate(string para)
    {
        m_role.m_message.AddMessageCall(RoleMessageDefine.Type.Dead,MessageCall);
        return true;
    }

    public override void OnDestroy()
    {
        m_role.m_message.RemoveMessageCall(RoleMessageDefine.Type.Dead, MessageCall);
    }

    void MessageCall(object para)
    {
         isDead = true;
    }

    public override bool IsMeet(BaseRole target)
    {
        return isDead;
    }

    public override void OnMeetAction()
    {
        if(isDead)
        {
            isDead = false;
            Destroy();
        }
    }
}
