/*
 * Moves the camera to a position taken from the current room or from a role when the step plays.
 * Init splits the parameter text into type, target ID, stay time and move speed. PlayEvent
 * resolves the position according to the type and hands it, with the stay time and speed, to the
 * camera controller's FovChange.
 */
using UnityEngine;
using Csv;

/// <summary>
/// 移动镜头到指定位置
/// </summary>
public class PlotEventMoveCam2Pos : PlotEventBase
{
    public const string TYPE = "镜头移到指定位置";

    private string m_targetID = string.Empty;
    private string m_type = string.Empty;
    private Vector3 m_pos = Vector3.zero;
    private float m_moveSpeed = 3;
    private float m_stayTime = float.MaxValue;

    public override bool Init()
    {
        //镜头移到指定位置|类型|参数一|参数二
        //镜头移到指定位置|0|区域ID|停留保持时间max|移动速度，为-1时则为立即跳转（类别：0：区域、1：角色，为-1代表主角）
        string[] texts = m_paraText.Split('|');
        // Type and target are read only together. Text with no '|', including empty text, leaves
        // the type empty, and PlayEvent then logs it as an unknown type.
        if (texts.Length >= 2)
        {
            m_type = texts[0];
            m_targetID = texts[1];
        }
        //停留时间
        m_stayTime = float.MaxValue;
        if (texts.Length >= 3)
        {
            m_stayTime = Util.FloatParse(texts[2]);
        }
        //移动速度
        m_moveSpeed = 3;
        if (texts.Length >= 4)
        {
            m_moveSpeed = Util.FloatParse(texts[3],3);
        }
        // Only an exact -1 maps to 1000. For example, "0|A1|2|-1" gives type "0", target "A1",
        // stay time 2 and speed 1000.
        if (m_moveSpeed == -1)
            m_moveSpeed = 1000;//会把移动速度设置成大于摄像机最大速度-1比较的值

        m_state = EventState.Create;
        // Init never rejects this step; bad targets are reported only when it plays.
        return true;
    }

    public override void PlayEvent()
    {
        base.PlayEvent();
        // Type 0 uses the named area's ori point. When there is no current room, the step is
        // skipped without a log.
        if (m_type == "0")
        {
            Room currentRoom = MainThread.instance.roomManager.GetCurrentRoom();
            if (currentRoom != null)
            {
                SceneLogic.RoomArea roomArea = currentRoom.mSceneLogic.GetArea(m_targetID);
                if (roomArea != null)
                {
                    m_pos = roomArea.ori;
                    MainThread.instance.m_cameraCtrl.FovChange(m_pos, -1, m_moveSpeed, m_stayTime, 1, false);
                }
                else
                {
                    Debuger.LogError("移镜头到指定位置==>找不到区域id:" + m_targetID);
                }
            }
        }
        else if (m_type == "1")
        {
            IObject targetRole= null;
            // For type 1, target "-1" means the battle player; any other ID is looked up as a plot
            // object of the room.
            if (m_targetID.Equals("-1"))
            {
                targetRole = MainThread.instance.roleManager.battlePlayer;
            }
            else
            {
                targetRole = MainThread.instance.roomManager.GetPlotObjectById(m_targetID);
            }
            if (targetRole != null)
            {
                m_pos = targetRole.transform.position;
                MainThread.instance.m_cameraCtrl.FovChange(m_pos, -1, m_moveSpeed, m_stayTime, 1, false);
            }
            else
            {
                Debuger.LogWarning("移镜头到指定位置==>找不到角色id:" + m_targetID);
            }
        }
        else if (m_type == "2")
        {
            Room currentRoom = MainThread.instance.roomManager.GetCurrentRoom();
            if (currentRoom != null)
            {
                // Type 2 uses the first point of the path with that ID.
                if (currentRoom.mSceneLogic.TryGetPathFirstPoint(m_targetID, out m_pos))
                {
                    MainThread.instance.m_cameraCtrl.FovChange(m_pos, -1, m_moveSpeed, m_stayTime, 1, false);
                }
                else
                {
                    Debuger.LogError("移镜头到指定位置==>找不到区域id:" + m_targetID);
                }
            }
        }
        else if (m_type == "3")//刷新点类型(runtimePlotEvent)
        {
            Room currentRoom = MainThread.instance.roomManager.GetCurrentRoom();
            if (currentRoom != null)
            {
                SceneLogic.Refresh refreshPoint = currentRoom.mSceneLogic.GetRefreshByID(m_targetID);
                // Type 3 uses the refresh point's first configured position. A refresh point with
                // no positions is reported the same way as a missing one.
                if (refreshPoint != null && refreshPoint.m_refreshData.positions.Count > 0)
                {
                    m_pos = refreshPoint.m_refreshData.positions[0];
                    MainThread.instance.m_cameraCtrl.FovChange(m_pos, -1, m_moveSpeed, m_stayTime, 1, false);
                }
                else
                {
                    Debuger.LogError("移镜头到指定位置==>找不到刷新点id:" + m_targetID);
                }
            }
        }
        else
        {
            Debuger.LogError("移镜头到指定位置==>不存在类型：" + m_type);
        }
    }
}
