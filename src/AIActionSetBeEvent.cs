/*
 * Turns the target role's ability to be triggered by events on or off.
 */
using UnityEngine;
using System;
using Csv;
/// <summary>
/// 设置对象是否能被触发
/// </summary>
public class AIActionSetBeEvent : AIActionBase
{
    public const string TYPE = "设置是否能被击";
    private bool m_beEvent = true;

    public AIActionSetBeEvent()
    {

    }

    public override bool Init(string para)
    {
        // The whole parameter is one integer: 0 switches it off, and any other value switches it
        // on.
        m_beEvent = Util.IntParse(para, 0) == 0 ? false : true;
        return true;
    }

    public override bool Action(BaseRole source, BaseRole target)
    {
        target.SetCanBeTriggerEvent(m_beEvent);
        return true;
    }
}
