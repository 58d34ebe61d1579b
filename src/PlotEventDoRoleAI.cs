/*
 * Plot event that swaps a role's AI for the length of the event and restores it afterward.
 * PlayEvent saves the role's current AI list and loads the new AI in Change mode. ExitEvent looks
 * the role up again and reloads the saved list. A role id of "-1" means the battle player; any
 * other id means a plot role in the room.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
 
public class PlotEventDoRoleAI : PlotEventBase
{
    public const string TYPE = "角色AI";

    public string m_roleID = string.Empty;
    public string m_aiID = string.Empty;

    public List<string> m_lastAIs;

    public override bool Init()
    {
        // The parameter text is "roleId|aiId"; any other part count marks the event Finished and
        // Init returns false.
        string[] paraList = m_paraText.Split(new char[] {'|'});
        if (paraList.Length == 2)
        {
            m_roleID = paraList[0];
            m_aiID = paraList[1];
            m_state = EventState.Create;
            return true;
        }

        Debuger.LogError("剧情事件'角色AI'类型参数个数不正确，参数：" + m_paraText + "，事件id:" + m_prototype.m_eventID);
        m_state = EventState.Finished;

        return false;
    }

    public override void PlayEvent()
    {
        base.PlayEvent();

        BaseRole role = null;

        if (m_roleID.Equals("-1"))
        {
            role = MainThread.instance.roleManager.battlePlayer;
        }
        else
        {
            role = MainThread.instance.roomManager.GetPlotRoleById(m_roleID);
        }

        if (role != null)
        {
            m_lastAIs = role.aiAgent.m_eventMgr.GetCurAIList();
            role.aiAgent.m_eventMgr.AddAI(m_aiID, AIEventMgr.LoadMode.Change,false);
        }
        else
        {
            Debuger.LogError("剧情事件'角色AI'找不到角色ID:" + m_roleID);
            // With no role found, the event finishes at once, so no AI list is saved and nothing
            // is restored later.
            m_state = EventState.Finished;
        }
    }

    public override void ExitEvent()
    {
        base.ExitEvent();
        BaseRole role = null;

        if (m_roleID.Equals("-1"))
        {
            role = MainThread.instance.roleManager.battlePlayer;
        }
        else
        {
            role = MainThread.instance.roomManager.GetPlotRoleById(m_roleID);
        }

        if (role != null && m_lastAIs != null && m_lastAIs.Count > 0)
        {
            // The first saved AI replaces the current one in Change mode, and the rest are
            // appended in Add mode, which rebuilds the list in its saved order. An empty or
            // missing list leaves the event's AI in place.
            role.aiAgent.m_eventMgr.AddAI(m_lastAIs[0], AIEventMgr.LoadMode.Change,false);
            if (m_lastAIs.Count > 1)
            {
                for (int i = 1; i < m_lastAIs.Count; i++)
                {
                    role.aiAgent.m_eventMgr.AddAI(m_lastAIs[i], AIEventMgr.LoadMode.Add,false);
                }
            }
        }
    }
}
