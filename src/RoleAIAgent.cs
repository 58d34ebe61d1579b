/*
 * Drives a role's AI each tick. RoleAIAgent does nothing while a plot event runs or its AI is
 * inactive; otherwise it updates AIEventMgr and then the listeners. AIEventMgr keeps the loaded
 * RoleAIEvents and tracks logic and real elapsed time. Each tick it removes invalid events,
 * collects those whose conditions are met, sorts them by how overdue they are and runs them.
 * Loading new AI from inside an action ends the rest of that tick's run.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class AIEventMgr
{
    public enum LoadMode
    {
        Add = 0,
        Change
    }

    //控制下一次AI生成时间 修改为 全局的
    public  bool m_stopNewAction;
    /// <summary>
    /// Logic time grows by MainTime.logicTimeDelta and real time by Time.deltaTime. Each event
    /// reads one of them through isLogicEvent.
    /// </summary>
    private float m_timePass;
    private float m_timeRealPass;

    RoleAIAgent m_roleai;

    bool m_changeAiEvent;

    List<RoleAIEvent> m_events = new List<RoleAIEvent>();

    List<RoleAIEvent> m_needDelEvents = new List<RoleAIEvent>();
    List<RoleAIEvent> m_needPlayEvents = new List<RoleAIEvent>();
    public AIEventMgr(RoleAIAgent roleai)
    {
        m_roleai = roleai;
    }

    public void AddAI(string id, LoadMode mode = LoadMode.Add, bool isInit = false)
    {
        // Change mode destroys and clears every current event first, so the duplicate check below
        // can only reject ids in Add mode.
        if (mode == LoadMode.Change)
        {
            for (int i = 0; i < m_events.Count; i++)
                m_events[i].Destroy();
            m_events.Clear();
        }

        foreach (var e in m_events)
        {
            if (e.prototype.id == id)
            {
                Debuger.LogError(m_roleai.m_role.name + " 重复添加ai id=" + id);
                return;
            }
        }

        // Outside initialization this flag makes a running UpdateAI loop stop after the action
        // that loaded the AI.
        m_changeAiEvent = !isInit;
        RoleAIEvent.LoadAI(m_roleai, id);
    }

    public List<string> GetCurAIList()
    {
        List<string> reString = new List<string>();
        foreach (var e in m_events)
        {
            reString.Add(e.prototype.id);
        }
        return reString;
    }

    public void AddEvent(RoleAIEvent e)
    {
        m_events.Add(e);
    }

    bool IsEventInvalid()
    {
        return m_events.Count == 0;
    }
    public float GetTimePass(bool isLogicEvent)
    {
        return isLogicEvent ? m_timePass : m_timeRealPass;
    }
    public void UpdateAI()
    {
        m_timePass += MainTime.instance.logicTimeDelta;
        m_timeRealPass += Time.deltaTime;
        //同时只会有一个ai在进行 
        if (IsEventInvalid()) return;

        m_needDelEvents.Clear();
        m_needPlayEvents.Clear();

        // Starts true if any event still has running actions. It also turns true partway through
        // the loop once an event leaves actions running, and events later in the list see that
        // when trigger type 2 is checked.
        bool isPlayingAction = false;
        for (int i = 0; i < m_events.Count; i++)
        {
            var e = m_events[i];
            if (e.GetUpdateCnt() > 0)
            {
                isPlayingAction = true;
                break;
            }
        }

        for (int i = 0; i < m_events.Count; i++)
        {
            var e = m_events[i];

            //无效AI且条件不触发的 要销毁AI
            if (e.IsConditionInvalid() && e.GetUpdateCnt() == 0)
                m_needDelEvents.Add(e);
            else if (e.UpdateMeet(isPlayingAction))
                m_needPlayEvents.Add(e);

            if (e.GetUpdateCnt() > 0)
                isPlayingAction = true;
        }

        // Removal happens after the scan, so m_events is not changed while it is being iterated.
        for (int i = 0; i < m_needDelEvents.Count; i++)
        {
            var e = m_needDelEvents[i];
            e.Destroy();
            m_events.Remove(e);
        }

        // SortByCD puts the event with the larger GetTimeFix first. Events at 2.0 and 0.5 run in
        // that order.
        if (m_needPlayEvents.Count > 1)
            m_needPlayEvents.Sort(SortByCD);

        m_changeAiEvent = false;
        for (int i = 0; i < m_needPlayEvents.Count; i++)
        {
            var e = m_needPlayEvents[i];
            // The trigger time is checked again just before acting. A met event that fails it here
            // is skipped without DoAction, so its last play time stays unchanged.
            if (e.IsTriggerTimeMeet(isPlayingAction))
                e.DoAction();

            if (m_changeAiEvent)
            {
                //改变了AI队列 当前队列中的事件未执行的都直接跳过
                break;
            }
        }
    }

    int SortByCD(RoleAIEvent a, RoleAIEvent b)
    {
        if (a.GetTimeFix() - b.GetTimeFix() > 0)
            return -1;

        return 1;
    }
}

public class RoleAIAgent
{
    public BaseRole m_role;

   public AIEventMgr m_eventMgr;
   public AIListenerManage m_listenerMgr;

    public RoleAIAgent(BaseRole role)
    {
        m_aiActive = true;
        m_aiActive = true;
        m_role = role;
        m_eventMgr = new AIEventMgr(this);
        m_eventMgr.AddAI(role.prototype.roleAI, AIEventMgr.LoadMode.Add, true);
        m_listenerMgr = new AIListenerManage(m_role);
    }
     private bool m_aiActive;
     public void SetAiActve(bool active)
    {
        m_aiActive = active;
    }
    public void UpdateAI()
    {
        // A plot event pauses event evaluation, listener updates and the AI clocks, because the
        // clocks only advance inside AIEventMgr.UpdateAI.
        if (PlotEventAgent.Instance.m_onPlotEvent)
        {
            return;
        }

        if (!m_aiActive)
        {
            return;
        }

        // Events run before listeners, so conditions see listener state from the previous update.
        m_eventMgr.UpdateAI();
        m_listenerMgr.Update();
    }
}
