/*
 * Starts AI action lists on the NPCs of one refresh point and keeps the step running until they
 * finish. Init parses the refresh ID, the comma-separated action IDs and an optional role cap.
 * PlayEvent calls RoleAIEvent.PlayActionList for each created NPC up to the cap and keeps every
 * non-empty result. OnUpdate ticks those actions each frame and finishes the step once all of them
 * are gone.
 */
using Csv;
using System.Collections.Generic;

/// <summary>
/// 刷新点角色播放行为列表
/// </summary>
public class PlotEventRefreshRoleAction : PlotEventBase
{
    public const string TYPE = "刷新点角色行为";

    public string m_refreshID = string.Empty;
    public string[] m_actionIDs = null;
    int m_maxRoleCnt = -1;

    /// <summary>
    /// One entry per NPC; each entry is a list of the action groups returned by PlayActionList.
    /// </summary>
    List<List<List<AIActionBase>>> m_actionLists;

    public override bool Init()
    {
        //刷新点角色行为|刷新点ID|行为ID,多个行为用逗号链接|作用数量上限
        //行为ID = 4011(主角索敌攻击)   
        string[] texts = m_paraText.Split('|');
        // Accepts 2 or 3 fields. For example, "R1|4011,4012|2" gives refresh ID R1, action IDs
        // 4011 and 4012, and at most two NPCs.
        if(texts.Length >= 4 || texts.Length <= 1)
        {
            Debuger.LogError("剧情事件'刷新点角色行为'参数个数不正确，参数" + m_paraText + ", 剧情事件id:" + m_prototype.m_eventID);
            m_state = EventState.Finished;
            return false;
        }

        if (texts.Length >= 2)
        {
            m_refreshID = texts[0];
            string str = texts[1];
            // "R1|" yields one empty action ID, which is passed on to PlayActionList.
            m_actionIDs = str.Split(',');
            if(m_actionIDs == null || m_actionIDs.Length == 0)
            {
                Debuger.LogError("剧情事件'刷新点角色行为'没有行为ID, 剧情事件id:" + m_prototype.m_eventID);
                m_state = EventState.Finished;
                return false;
            }
        }

        m_maxRoleCnt = -1;
        if(texts.Length >= 3)
        {
            m_maxRoleCnt = Util.IntParse(texts[2], -1);
            // A cap of 0 is rejected; -1, which is also the parse default, means no cap.
            if(m_maxRoleCnt == 0)
            {
                Debuger.LogError("剧情事件'刷新点角色行为'作用数量上限不能为0, 剧情事件id:" + m_prototype.m_eventID);
                m_state = EventState.Finished;
                return false;
            }
        }
        m_actionLists = new List<List<List<AIActionBase>>>();
        m_state = EventState.Create;
        return true;
    }

    public override void PlayEvent()
    {
        base.PlayEvent();
        if(m_actionIDs == null||m_actionIDs.Length == 0)
        {
            return ;
        }

        Room currentRoom = MainThread.instance.roomManager.GetCurrentRoom();
        if (currentRoom != null)
        {
            SceneLogic.Refresh refreshPoint = currentRoom.mSceneLogic.GetRefreshByID(m_refreshID);
            if (refreshPoint != null && refreshPoint.npcList.Count > 0)
            {
                int effectRoleCnt = 0;
                int notCreateCnt = 0;
                foreach (IObject npcObject in refreshPoint.npcList)
                {
                    // Null NPCs and NPCs without a transform are skipped before the cap check and
                    // are never counted.
                    if(npcObject == null || npcObject.transform == null)
                    {
                        continue;
                    }
                    if (m_maxRoleCnt != -1 && effectRoleCnt >= m_maxRoleCnt)
                    {
                        break;
                    }

                    if (npcObject.transform != null && npcObject is BaseRole)
                    {
                        if (npcObject.isCreate == true)
                        {
                            BaseRole npc = npcObject as BaseRole;
                            var actions = RoleAIEvent.PlayActionList(npc, m_actionIDs);
                            if(actions != null && actions.Count > 0)
                            {
                                m_actionLists.Add(actions);
                            }
                            // A created NPC uses up a cap slot even when PlayActionList returns
                            // nothing for it.
                            effectRoleCnt++;
                        }
                        else
                        {
                            notCreateCnt++;
                        }
                    }

                }
                // No NPC was counted. If some were not yet created, the state returns to Create.
                // Otherwise the step stays as base.PlayEvent left it, and OnUpdate finishes it on
                // its first call because m_actionLists is empty.
                if (effectRoleCnt == 0)
                {
                    if (notCreateCnt > 0)
                    {
                        m_state = EventState.Create;
                    }
                    Debuger.LogWarning("剧情事件'刷新点角色行为'没找不到刷新点角色执行行为，刷新点ID:" + m_refreshID);
                }
            }
            else
            {
                Debuger.LogError("剧情事件'刷新点角色行为'找不到刷新点或没有角色，刷新点ID:" + m_refreshID);
            }
        }
    }

    /// <summary>
    /// Finishes once no role has actions left; finished actions, empty groups and empty role
    /// entries are removed as they complete.
    /// </summary>
    public override void OnUpdate(bool useRealTime)
    {
        base.OnUpdate(useRealTime);
        if(m_actionLists == null||m_actionLists.Count == 0)
        {
            m_state = EventState.Finished;
            return;
        }
        foreach (List<List<AIActionBase>> actions in m_actionLists)
        {
            if (actions.Count == 0)
            {
                continue;
            }
            // Finished actions are collected and removed after the inner loop, because removing
            // from a list inside its own foreach throws InvalidOperationException. The RemoveAll
            // calls are deferred for the same reason.
            List<AIActionBase> finishActions = new List<AIActionBase>();
            foreach (List<AIActionBase> group in actions)
            {
                if(group.Count == 0)
                {
                    continue;
                }
                finishActions.Clear();
                foreach (AIActionBase action in group)
                {
                    if (action.IsFinish())
                    {
                        finishActions.Add(action);
                    }
                    else
                    {
                        // Unfinished actions are ticked once per update; finished ones are not
                        // ticked again.
                        action.Update();
                    }
                }
                foreach (var finished in finishActions)
                {
                    group.Remove(finished);
                }
            }
            actions.RemoveAll(g => g.Count == 0);
        }
        // For example, an NPC with groups [[a,b],[c]] becomes [[b],[c]] when a finishes. Once b
        // and c finish, both groups are removed and then the NPC entry, and the next call sets the
        // state to Finished.
        m_actionLists.RemoveAll(a => a.Count == 0);

    }

}
