/*
 * Forces the role into the controller state "强制移动" for the buff's duration. OnInit builds the
 * argument array from xq ('function|radius|interval'). Each OnUpdate tries SetController until it
 * succeeds. OnExit leaves that controller only if this buff had set it and the role is still in
 * that state.
 */
using UnityEngine;

public class BuffChangeCtrl : Buff
{
    public const string NAME = "恐惧";

    private object[] m_paraList;

    private bool m_changeFlg;

    protected override void OnExit()
    {
        if (m_changeFlg && m_role.baseController.controller.GetCurStateName() == "强制移动")
        {
            m_role.baseController.controller.ExitController(m_role.baseController.controller.GetCurController());
        }
    }

    protected override void OnInit()
    {
        m_changeFlg = false;

        string[] strArray = xq.Split('|');

        if (strArray.Length != 3)
        {
            Debuger.LogError("恐惧状态参数出错，状态id:" + prototype.id);
            return;
        }

        // The move speed is read once here, so later speed changes don't affect this buff.
        float speed = m_role.m_attriAgent.GetRoleTrueMoveSpeed();

        int moveFunction = Csv.Util.IntParse(strArray[0], 2);

        if(moveFunction == 2)
        {
            // A radius of "-1" means float.MaxValue, which is effectively unbounded, and an
            // unreadable radius defaults to 1.0. The function defaults to 2 and the interval
            // defaults to 3.
            float changePosRadius = float.MaxValue;
            if(strArray[1] != "-1")
            {
                changePosRadius = Csv.Util.FloatParse(strArray[1], 1.0f);
            }
            float changePointClampTime = Csv.Util.IntParse(strArray[2], 3);

            // Only function 2 gets the extra interval and radius arguments. Every other function
            // gets just function, speed, event point and duration.
            m_paraList = new object[] { moveFunction, speed, m_eventPoint, GetTimeLen(), changePointClampTime, changePosRadius, changePosRadius };
        }
        else
        {
            m_paraList = new object[] { moveFunction, speed, m_eventPoint, GetTimeLen() };
        }
    }

    protected override void OnUpdate()
    {
        if (!m_changeFlg)
        { 
            m_changeFlg = m_role.baseController.controller.SetController("强制移动", m_paraList);
        }
    }
}
