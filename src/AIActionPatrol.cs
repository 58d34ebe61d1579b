/*
 * Puts the owning role on patrol along one of several configured scene paths. Init reads
 * "pathIds|idleTime|mode[|detect]", where pathIds is a comma-separated list. Action picks one path
 * at random from the current room and maps the numeric mode to a PatrolController mode. It then
 * forces the "巡逻" controller with the path points, idle time, mode, detect flag and the path's
 * pixel unit.
 */
using Csv;
using UnityEngine;
using System;

/// <summary>
/// 巡逻，读取配置的巡逻路径.
/// </summary>
public class AIActionPatrol : AIActionBase
{
    public const string TYPE = "设置巡逻";
    private string[] m_pathIds;
    private string m_idleTime = string.Empty;
    private int m_patrolMode = 0;
    private bool m_detectHart = true;

    public AIActionPatrol()
    {

    }

    public override bool Init(string para)
    {
        string[] strs = para.Split('|');
        // Three or four fields are accepted; any other count fails Init.
        if (strs.Length == 3 || strs.Length == 4)
        {
            m_pathIds = strs[0].Split(',');
            m_idleTime = strs[1];
            m_patrolMode = Util.IntParse(strs[2], 0);
            m_detectHart = true;
            if (strs.Length == 4)
            {
                // Only "0" turns hatred detection off; any other text, including empty, keeps it
                // on.
                m_detectHart = strs[3] == "0" ? false : true;
            }
        }
        else
        {
            Debuger.LogError("角色AI行为'巡逻'参数个数出错!参数：" + para + ", id:" + prototype.m_id);
            return false;
        }
        return true;
    }

    public override bool Action(BaseRole source, BaseRole target)
    {
        // This is null when Init failed or never ran.
        if(m_pathIds == null || m_pathIds.Length == 0)
        {
            Debuger.LogError("角色AI行为'巡逻'路径id出错! id:" + prototype.m_id);
            return false;
        }
        Room curRoom = MainThread.instance.roomManager.GetCurrentRoom();
        string pathId = m_pathIds[UnityEngine.Random.Range(0, m_pathIds.Length)];
        float pixelUnit;
        var points = curRoom.mSceneLogic.GetPathPoints(pathId, out pixelUnit);
        // A patrol needs at least two points; a missing path or a single point is logged and the
        // action fails.
        if(points != null && points.Count > 1)
        {
            Vector3[] paths = points.ToArray();
            PatrolController.PatrolMode mode = PatrolController.PatrolMode.Loop;
            // Values outside 0 to 3 keep the Loop default.
            switch(m_patrolMode)
            {
                case 0:
                    mode = PatrolController.PatrolMode.Loop;
                    break;
                case 1:
                    mode = PatrolController.PatrolMode.PingPong0;
                    break;
                case 2:
                    mode = PatrolController.PatrolMode.PingPong1;
                    break;
                case 3:
                    mode = PatrolController.PatrolMode.Random;
                    break;
            }

            if(!m_detectHart)
            {
                // With detection off, SetBornAndDefaultCtrl is called with the patrol and born
                // controller names before the forced change below.
                m_role.baseController.controller.SetBornAndDefaultCtrl("巡逻", "出生");
            }
            
            m_role.baseController.controller.ForceChangeController("巡逻", new object[] { paths, m_idleTime, mode, m_detectHart, true, pixelUnit });
            return true;
        }
        Debuger.LogError("角色AI'巡逻'路径信息找不到或不正确，路径ID:" + pathId + ", 行为ID:" + prototype.m_id);
        return false;
    }
}
