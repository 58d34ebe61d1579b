/*
 * Sets the provoke value of the target role's hatred component to a number parsed from the
 * parameter, each time Action runs.
 */
using Csv;
using UnityEngine;
using System;

public class AIActionSetHart : AIActionBase
{

    public const string TYPE = "设置仇恨值";   //类型名称.

    private float m_hartValue = 0;         //设置的目标仇恨值.

    public AIActionSetHart()
    {

    }

    public override bool Init(string para)
    {
        m_hartValue = Util.FloatParse(para, 0);		
        return true;
    }

    public override bool Action(BaseRole source, BaseRole target)
    {
        target.m_hartred.SetProvoke(m_hartValue);
        return true;
    }

}
