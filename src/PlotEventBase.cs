/*
 * Base lifecycle for plot events. Init parses parameters and sets Create, PlayEvent moves Create
 * to Update, and OnUpdate ends the event once the shared elapsed time reaches m_endTime.
 * Subclasses call base.PlayEvent first, so the state only advances from Create.
 */
using UnityEngine;

public class PlotEventBase
{
    public enum EventState
    {
        Create,
        Update,
        Finished,
    }

    protected EventState m_state;

    public float m_beginTime;
    public float m_durationTime;
    public string m_paraText;
    public PlotEventMgr.PlotEventPrototype m_prototype;

    protected float m_startUpdateTime;
    protected float m_endTime;

    public void SetStartTime(float startTime)
    {
        m_startUpdateTime = startTime;

        // The end time includes the start delay: a start of 10, a begin of 2 and a duration of 3
        // give 15.
        m_endTime = startTime + m_beginTime + m_durationTime;
    }

    public void SetEndTime(float playTime)
    {
        // Unlike SetStartTime, this adds no begin delay, only the duration after the given play
        // time.
        m_endTime = playTime + m_durationTime;
    }

    public virtual void OnUpdate(bool useRealTime)
    {
        // Events that have not been played yet, or that are already done, are never timed out.
        if (m_state == EventState.Create || m_state == EventState.Finished)
            return;

        if (useRealTime)
        {
            if (MainTime.instance.timePass >= m_endTime)
            {
                ExitEvent();
            }
        }
        else
        {
            if (MainTime.instance.timePass >= m_endTime)
            {
                ExitEvent();
            }
        }
    }

    public virtual bool Init()
    {
        return false;
    }

    public virtual void ExitEvent()
    {
        m_state = EventState.Finished;
    }

    public virtual void PlayEvent()
    {
        if (m_state != EventState.Create)
            return;
        m_state = EventState.Update;
    }

    public virtual bool IsFinish() { return m_state == EventState.Finished; }
    public bool IsCreate() { return m_state == EventState.Create; }
    public bool IsUpdate() { return m_state == EventState.Update; }
}
