/*
 * Sends the target role walking to a point chosen by a numeric mode. Mode 0 uses a room area's
 * origin, 1 another role's current position, 2 fixed coordinates and 3 the first point of a scene
 * path. Init stores the mode and its text and parses the coordinates for mode 2 once; the other
 * modes resolve their point on each Action. Each mode forces the "寻路" controller with a point
 * move. IsFinish reports done once the owning role's current controller is no longer a
 * PathTargetController.
 */
using Csv;
using UnityEngine;
using System;


/// <summary>
/// 移动到指定区域
/// 3.移动到路径起始点
/// </summary>
public class AIActionMoveTo : AIActionBase
{
    public const string TYPE = "移动到指定位置";

    private int m_type = 0;
    private string m_paraText = string.Empty;
    private Vector3 m_targetPos = Vector3.zero;

    public AIActionMoveTo()
    {

    }

    public override bool Init(string para)
    {
        string[] paras = para.Split('|');
        
        // Exactly two fields "mode|text" are required, for example "0|A1" or "2|3,5".
        if (paras.Length == 2)
        {
            m_type = Util.IntParse(paras[0], 0);
            m_paraText = paras[1];
            if (m_type == 2)
            {
                string[] pos = m_paraText.Split(',');
                if (pos.Length == 3)
                {
                    // Three components give (x, y, z), and two are read as x and z with y set to
                    // 0, so "3,5" gives (3, 0, 5). Any other count leaves the previous m_targetPos
                    // in place, which is initially Vector3.zero.
                    m_targetPos = new Vector3(Util.FloatParse(pos[0], 0), Util.FloatParse(pos[1], 0), Util.FloatParse(pos[2], 0));
                }
                else if (pos.Length == 2)
                {
                    m_targetPos = new Vector3(Util.FloatParse(pos[0], 0), 0, Util.FloatParse(pos[1], 0));
                }
            }
            return true;
        }
        Debuger.LogError("AI行为'移动到指定位置'参数设置出错，参数：" + para);
        return false;
    }

    public override bool Action(BaseRole source, BaseRole target)
    {
        if (m_type == 0)
        {
            Room curRoom = MainThread.instance.roomManager.GetCurrentRoom();
            if (curRoom != null)
            {
                SceneLogic.RoomArea area = curRoom.mSceneLogic.GetArea(m_paraText);
                if (area != null)
                {
                    m_targetPos = area.ori;
                    target.baseController.controller.ForceChangeController("寻路", new object[] { PathTargetController.MoveType.Point, m_targetPos });
                }
                else
                {
                    Debuger.LogError("AI行为'移动到指定位置'没有找到区域ID：" + m_paraText);
                }
            }
        }
        else if(m_type == 1)
        {
            BaseRole curtar = null;
            // "-1" stands for the battle player; any other text is looked up as a plot role id.
            if(m_paraText.Equals("-1"))
            {
                curtar = MainThread.instance.roleManager.battlePlayer;
            }
            else
            {
                curtar = MainThread.instance.roomManager.GetPlotRoleById(m_paraText);
            }

            if (curtar != null)
            {
                m_targetPos = curtar.transform.position;
                target.baseController.controller.ForceChangeController("寻路", new object[] { PathTargetController.MoveType.Point, m_targetPos });
            }
            else
            {
                Debuger.LogError("AI行为'移动到指定位置'没有找到角色id:" + m_paraText);
            }
        }
        else if(m_type == 2)
        {
            target.baseController.controller.ForceChangeController("寻路", new object[] { PathTargetController.MoveType.Point, m_targetPos });
        }
        else if(m_type == 3)
        {
            Room curRoom = MainThread.instance.roomManager.GetCurrentRoom();
            if (curRoom != null)
            {
                if(curRoom.mSceneLogic.TryGetPathFirstPoint(m_paraText, out m_targetPos))
                {
                    target.baseController.controller.ForceChangeController("寻路", new object[] { PathTargetController.MoveType.Point, m_targetPos });
                }
                else
                {
                    Debuger.LogError("AI行为'移动到指定位置'没有找到路径id:" + m_paraText);
                }
            }
        }
        // Failed lookups are only logged, a missing current room is skipped silently, and an
        // unknown mode does nothing; Action reports success in every one of these cases.
        return true;
    }

    public override bool IsFinish()
    {
        Controller curController = m_role.baseController.controller.GetCurController();
        // This checks m_role's controller, while Action moves its target argument.
        if(curController is PathTargetController)
        {
            return false;
        }
        return true;
    }
}
