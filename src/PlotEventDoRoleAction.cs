/*
 * Plot event that runs a sequence of AI actions on the battle player, or on every role sharing an
 * id, and then keeps ticking those actions on each update. Parameters are
 * "roleId|actionId,actionId|maxRoles", and the last part is optional. PlayEvent stores each list
 * returned by RoleAIEvent.PlayActionList. OnUpdate walks the nested lists, updating unfinished
 * actions and removing finished ones. If matching roles exist but none has been created yet, the
 * event drops back to Create so it can be played again.
 */
using UnityEngine;
using System.Collections.Generic;
 
public class PlotEventDoRoleAction : PlotEventBase
{
    public const string TYPE = "角色行为";

    public string m_roleID = string.Empty;
    public string[] m_actionIDs;
    private int m_maxRoleCnt = -1;

    /// <summary>
    /// Holds one entry per role that received actions; each entry is the list of groups
    /// PlayActionList returned, and each group is a list of actions.
    /// </summary>
    private List<List<List<AIActionBase>>> m_actionLists;

    public override bool Init()
    {
        string[] paraList = m_paraText.Split(new char[] { '|' });
        // Only two or three parts pass: "7|a,b" and "7|a,b|2" are accepted, while "7" and
        // "7|a|2|x" are rejected.
        if (paraList.Length >= 4 || paraList.Length <= 1)
        {
            Debuger.LogError("剧情事件'角色行为'参数个数不正确，参数" + m_paraText + ", 剧情事件id:" + m_prototype.m_eventID);
            m_state = EventState.Finished;
            return false;
        }

        if (paraList.Length >= 2)
        {
            m_roleID = paraList[0];
            string str = paraList[1];
            m_actionIDs = str.Split(new char[] { ',' });
            if (m_actionIDs == null || m_actionIDs.Length == 0)
            {
                Debuger.LogError("剧情事件'角色行为'没有行为ID, 剧情事件id:" + m_prototype.m_eventID);
                m_state = EventState.Finished;
                return false;
            }
        }

        m_maxRoleCnt = -1;
        if (paraList.Length >= 3)
        {
            // An unparsable limit becomes -1, meaning no limit; 0 is rejected because the limit
            // check would stop the loop before any role acts.
            m_maxRoleCnt = Csv.Util.IntParse(paraList[2], -1);
            if (m_maxRoleCnt == 0)
            {
                Debuger.LogError("剧情事件'角色行为'作用数量上限不能为0, 剧情事件id:" + m_prototype.m_eventID);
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
        if (m_actionIDs == null || m_actionIDs.Length == 0)
            return;

        if (m_roleID.Equals("-1"))
        {
            BaseRole role = MainThread.instance.roleManager.battlePlayer;
            if (role != null)
            {
                var list = RoleAIEvent.PlayActionList(role, m_actionIDs);
                if (list != null && list.Count > 0)
                {
                    m_actionLists.Add(list);
                }
            }
            else
            {
                Debuger.LogError("剧情事件'角色行为'找不到角色ID:" + m_roleID);
            }
        }
        else
        {
            int actionCnt = 0;
            int createCnt = 0;

            List<IObject> roles = MainThread.instance.roomManager.GetAllRolesByID(m_roleID);
            if (roles != null && roles.Count > 0)
            {
                foreach (IObject role in roles)
                {
                    // Only created roles count toward the limit. With a limit of 2 and roles
                    // [created, not created, created, created], the first and third roles act, and
                    // the loop stops at the fourth.
                    if (m_maxRoleCnt != -1 && actionCnt >= m_maxRoleCnt)
                        break;
                    if (role.transform != null && role is BaseRole)
                    {
                        if (role.isCreate)
                        {
                            BaseRole br = (BaseRole) role;
                            var list = RoleAIEvent.PlayActionList(br, m_actionIDs);
                            if (list != null && list.Count > 0)
                            {
                                m_actionLists.Add(list);
                            }
                            actionCnt++;
                        }
                        else
                        {
                            createCnt ++;
                        }
                    }
                }
                if (actionCnt == 0)
                {
                    if (createCnt > 0)
                    {
                        // Back in Create, OnUpdate no longer times the event out, and a later
                        // PlayEvent moves it to Update again.
                        m_state = EventState.Create;
                    }
                    Debuger.LogWarning("剧情事件'角色行为'没有任何角色做到行为！");
                }
            }
            else
            {
                Debuger.LogError("剧情事件'角色行为'找不到角色ID:" + m_roleID);
            }
        }
    }

    public override void OnUpdate(bool useRealTime)
    {
        base.OnUpdate(useRealTime);

        if (m_actionLists == null || m_actionLists.Count == 0)
            return;

        foreach (var actionList in m_actionLists)
        {
            if (actionList.Count == 0)
                continue;

            // Finished actions are collected first and removed after the inner loop, because
            // removing from a list while a foreach is enumerating it throws.
            List<AIActionBase> removeActionList = new List<AIActionBase>();

            foreach (var action in actionList)
            {
                if (action.Count == 0)
                    continue;
                removeActionList.Clear();

                foreach (var byAction in action)
                {
                    if (byAction.IsFinish())
                    {
                        removeActionList.Add(byAction);
                    }
                    else
                    {
                        byAction.Update();
                    }
                }
                foreach (AIActionBase finishAction in removeActionList)
                {
                    action.Remove(finishAction);
                }
            }
        }
    }
}
