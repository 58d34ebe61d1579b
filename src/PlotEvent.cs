/*
 * Runs one plot event. Play looks up the event's prototype steps through PlotEventMgr, builds and
 * initialises a step object for each, pauses the game except for animation, shows the screen mask
 * and puts the player in an idle loop. OnUpdate is then called every frame: it starts each step
 * whose begin time has passed and ticks the steps already running. Once every step reports
 * finished, it undoes the pause, the mask and the player lock, clears PlotEventAgent's running
 * flag and calls the end callback. Exit tears the same state down early.
 */
using System.Collections.Generic;
using Csv;
using UnityEngine;

/// <summary>
/// 单个剧情事件对象
/// </summary>
public class PlotEvent
{
	/// <summary>
	/// End callback. The completion path in OnUpdate calls it once and then nulls it, so a value
	/// still held when Exit runs means that completion path never ran.
	/// </summary>
	System.Action OnEventEnd;
	bool m_hasFinishPlay = false;
	/// <summary>
	/// Chooses the clock that step begin times are measured against: timePass when true,
	/// logicTimePass when false. Play sets it to true.
	/// </summary>
	bool m_useRealTime = true;
	float m_startRealTime = 0;
    float m_startLogicTime = 0;

	string m_eventID = string.Empty;
	List<PlotEventBase> m_eventsList = new List<PlotEventBase>();

	public bool Play(string eventID, System.Action onEventEnd)
	{
		this.m_eventID = eventID;

		this.m_useRealTime = true;

		m_hasFinishPlay = false;
        m_startLogicTime = MainTime.instance.timePass;
        m_startRealTime = MainTime.instance.timePass;

        OnEventEnd = onEventEnd;
		m_eventsList.Clear();
		List<PlotEventMgr.PlotEventPrototype> mPlotEventPrototy = PlotEventMgr.GetEventsByID(eventID);
		// An unknown ID calls the callback at once and marks the event finished, so OnUpdate does
		// nothing for it and Play returns false.
		if (mPlotEventPrototy == null)
        {
            if (onEventEnd != null) OnEventEnd();
            m_hasFinishPlay = true;
			Debuger.LogError("剧情事件-->>找不到事件ID：" + eventID);
			return false;
		}
		foreach (PlotEventMgr.PlotEventPrototype proto in mPlotEventPrototy)
		{
			PlotEventBase mPlotEvent = PlotEventMgr.CreatePlotEvent(proto);
			// Steps whose Init fails are dropped; an empty list is finished by the next OnUpdate.
			if (mPlotEvent != null && mPlotEvent.Init())
			{
                if(m_useRealTime)
				    mPlotEvent.SetStartTime(MainTime.instance.timePass);
                else
                    mPlotEvent.SetStartTime(MainTime.instance.timePass);
				m_eventsList.Add(mPlotEvent);
			}
		}

        // This block is skipped only when the game is paused and that pause is not an animation
        // pause.
        if (!(MainTime.instance.IsGamePause()) || MainTime.instance.IsGameAnimPause())
        {
            MainTime.instance.SetGamePauseButAni();
            HUDRoot.OpenScreenMask(HUDRoot.ScreenMaskType.game, true);
        }

        
        Role battlePlayer = MainThread.instance.roleManager.battlePlayer;
        if (battlePlayer != null && battlePlayer.baseController != null)
        {
            battlePlayer.baseController.controller.ForceChangeController("空", null);
            battlePlayer.baseController.AniPlayDaijiLoop();
        }
          
		return true;
	}
    public void Exit()
    {
        if (OnEventEnd != null)
        {
            PlotManager.CancelPlot();
            OnEventEnd = null;

            if (MainTime.instance.IsGamePause())
            {
                MainTime.instance.ResumeGamePause();
            }

            HUDRoot.OpenScreenMask(HUDRoot.ScreenMaskType.game, false);

            Debuger.LogError("PoltEvent退出异常");
        }
        PlotEventAgent.Instance.m_onPlotEvent = false;
        m_hasFinishPlay = true;
        m_eventsList.Clear();
    }

	public bool HasFinished()
	{
		return this.m_hasFinishPlay;
	}

	public void OnUpdate()
	{
		if (m_hasFinishPlay)
		{
			return;
		}
		int cnt = 0;
		for (int i = 0; i < m_eventsList.Count; i++)
		{
			PlotEventBase mPlotEvent = m_eventsList[i];

            if(mPlotEvent.IsFinish())
            {
                cnt++;
            }
			else if (mPlotEvent.IsCreate())
			{
                if (m_useRealTime)
                {
                    // A step starts on the first update at or after the start time plus its
                    // m_beginTime. For example, a plot started at 10.0 with a step whose
                    // m_beginTime is 1.5 plays that step once timePass reaches 11.5.
                    if (MainTime.instance.timePass >= (this.m_startRealTime + mPlotEvent.m_beginTime))
                    {
                        mPlotEvent.PlayEvent();
                        if (mPlotEvent.IsUpdate())
                        {
                            mPlotEvent.SetEndTime(MainTime.instance.timePass);
                        }
                    }
                }
                else
                {
                    if (MainTime.instance.logicTimePass >= (this.m_startLogicTime + mPlotEvent.m_beginTime))
                    {
                        mPlotEvent.PlayEvent();
                        if (mPlotEvent.IsUpdate())
                        {
                            mPlotEvent.SetEndTime(MainTime.instance.logicTimePass);
                        }
                    }
                }
			}
			else
			{
                mPlotEvent.OnUpdate(m_useRealTime);
			}
		}
		// Runs when all steps are finished or the list is empty. Cleanup runs before the callback,
		// and m_hasFinishPlay is already true when the callback is called, so HasFinished reports
		// true inside it.
		if (cnt >= m_eventsList.Count)
		{
            m_eventsList.Clear();

            if (MainTime.instance.IsGamePause())
            {
                MainTime.instance.ResumeGamePause();
            }

            HUDRoot.OpenScreenMask(HUDRoot.ScreenMaskType.game, false);

            if (MainThread.instance.roleManager.battlePlayer != null)
            {
                MainThread.instance.roleManager.battlePlayer.baseController.controller.ForceMeDaiji();
            }
            PlotEventAgent.Instance.m_onPlotEvent = false;
            m_hasFinishPlay = true;
            if (OnEventEnd != null)
            {
                OnEventEnd();
                OnEventEnd = null;
            }
            else
            {
                Debuger.LogError("跳转到下个剧情的回调方法为空！");
            }
		}
	}
}
