/*
 * Per-role message table: callbacks register per RoleMessageDefine.Type, SendMessage calls every
 * callback for a type with one argument, and Reset drops all registrations.
 */
using System;
using System.Collections.Generic;

public class RoleMessage
{
    public delegate void MessageCall(object para);

    private Dictionary<RoleMessageDefine.Type, List<RoleMessage.MessageCall>> m_msgs = new Dictionary<RoleMessageDefine.Type, List<RoleMessage.MessageCall>>();

    public void AddMessageCall(RoleMessageDefine.Type type, RoleMessage.MessageCall fun)
    {
        List<RoleMessage.MessageCall> list;
        if (!this.m_msgs.TryGetValue(type, out list))
        {
            list = new List<RoleMessage.MessageCall>();
            this.m_msgs.Add(type, list);
        }
        // Delegate equality compares target and method, so the same method on the same object
        // registers only once.
        if (!list.Contains(fun))
        {
            list.Add(fun);
        }
    }

    public void RemoveMessageCall(RoleMessageDefine.Type type, RoleMessage.MessageCall fun)
    {
        List<RoleMessage.MessageCall> list;
        if (this.m_msgs.TryGetValue(type, out list) && list.Contains(fun))
        {
            list.Remove(fun);
        }
    }

    public void SendMessage(RoleMessageDefine.Type type, object para = null)
    {
        List<RoleMessage.MessageCall> list;
        if (this.m_msgs.TryGetValue(type, out list))
        {
            // Dispatches newest first. Iterating backwards lets a callback remove itself without
            // skipping the rest, and callbacks added during dispatch wait for the next send.
            for (int i = list.Count - 1; i >= 0; i--)
            {
                RoleMessage.MessageCall messageCall = list[i];
                messageCall(para);
            }
        }
    }

    public void Reset()
    {
        this.m_msgs.Clear();
    }
}
