/*
 * Turns the target role toward a point chosen by a parameter of the form "type|id|interval". Type
 * 0 means a role, with id "-1" meaning the battle player; type 1 means a room area's orientation
 * point; type 2 means a path's first point. The point is captured once in Action. If the interval
 * is positive, Update keeps turning toward that fixed point, and IsFinish waits until the interval
 * has passed since Action.
 */
using UnityEngine;

//角色朝向 type|targetId 0|roleid 1|areaid 2|pathId
public class AIActionLookAt : AIActionBase
{
    public const string TYPE = "角色朝向";
    private int m_type;
    private float m_intervalTime;
    private string m_targetID = string.Empty;
    private Vector3 m_targetPos = Vector3.zero;
    private Transform m_targetGO;
    private float m_actionTime;

    public override bool Init(string para)
    {
        string[] ss = para.Split('|');
        // Two or three fields are accepted. An unparsable type becomes 0, and a missing or bad
        // interval stays 0.
        if (ss.Length == 2 || ss.Length == 3)
        {
            m_type = Csv.Util.IntParse(ss[0], 0);
            m_targetID = ss[1];
            if (ss.Length >= 3)
            {
                m_intervalTime = Csv.Util.FloatParse(ss[2], 0f);
            }
            return true;
        }
        Debuger.LogError("AI行为'角色朝向'参数设置出错，参数：" + para);
        return false;
    }

    public override bool Action(BaseRole source, BaseRole target)
    {
        if (m_type == 0)
        {
            if (m_targetID.Equals("-1"))
            {
                m_targetGO = target.transform;
                m_targetPos = MainThread.instance.roleManager.battlePlayer.transform.position;
                ObjectHelp.LookAt(m_targetGO, m_targetPos);
                // m_actionTime is only set when a target is found; otherwise it keeps its earlier
                // value, and IsFinish compares against that.
                m_actionTime = MainTime.instance.timePass;
            }
            else
            {
                BaseRole role = MainThread.instance.roomManager.GetPlotRoleById(m_targetID);
                if (role != null)
                {
                    m_targetGO = target.transform;
                    m_targetPos = role.transform.position;
                    ObjectHelp.LookAt(m_targetGO, m_targetPos);
                    m_actionTime = MainTime.instance.timePass;
                }
                else
                {
                    Debuger.LogError("角色AI行为朝向找不到目标，目标角色id:" + m_targetID);
                }
            }
        }
        else if (m_type == 1)
        {
            Room room = MainThread.instance.roomManager.GetCurrentRoom();
            if (room != null)
            {
                SceneLogic.RoomArea area = room.mSceneLogic.GetArea(m_targetID);
                if (area != null)
                {
                    m_targetGO = target.transform;
                    m_targetPos = area.ori;
                    ObjectHelp.LookAt(m_targetGO, area.ori);
                    m_actionTime = MainTime.instance.timePass;
                }
                else
                {
                    Debuger.LogError("角色AI行为朝向找不到目标，区域id:" + m_targetID);
                }
            }
        }
        else if (m_type == 2)
        {
            Room room = MainThread.instance.roomManager.GetCurrentRoom();
            if (room != null)
            {
                
                // TryGetPathFirstPoint writes straight into m_targetPos, which Update goes on
                // using.
                if (room.mSceneLogic.TryGetPathFirstPoint(m_targetID, out m_targetPos))
                {
                    m_targetGO = target.transform;
                    ObjectHelp.LookAt(m_targetGO, m_targetPos);
                    m_actionTime = MainTime.instance.timePass;
                }
                else
                {
                    Debuger.LogError("角色AI行为朝向找不到目标，路径id:" + m_targetID);
                }
            }
        }
        return true;
    }

    public override void Update()
    {
        if (m_targetGO != null && m_intervalTime > 0)
        {
            ObjectHelp.LookAt(m_targetGO, m_targetPos);
        }
    }

    public override bool IsFinish()
    {
        // Example: an action at 10 seconds with an interval of 2 finishes at 12 seconds; with an
        // interval of 0 it finishes on the first check.
        return MainTime.instance.timePass >= m_actionTime + m_intervalTime;
    }
}
