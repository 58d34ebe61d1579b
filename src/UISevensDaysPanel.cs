/*
 * Runs the seven-day activity window: a left list of days, a top row of event categories for the
 * chosen day and a right list of tasks for the chosen category. Opening sends a request, and until
 * the reply arrives UpdatePanel keeps the three grids hidden. The reply's callback sets the end
 * flag, shows the grids and builds the day list. Picking a day fills the categories and picking a
 * category fills the task rows; m_day and m_idex remember those choices so a reward reply can
 * rebuild the same view.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using NetCore;

public class UISevensDaysPanel : UIPanelBase
{
    public UIItemExGroup m_gridEx;//////左边天数
    public UIItemExGroup m_rightUpGrid;//////右上侧分类
    public UIItemExGroup m_rightGrid;////////右侧列表
    public UITimeCountDown m_time;///////剩余时间的文本显示
    public UIItemEx m_timeEx;///////剩余时间和 活动已经结束的状态
    public UIScrollView m_scrollView;//列表
    public UIScrollView m_leftScro;//左侧
    [HideInInspector]
    public bool m_endActivity = false;///// 判断是否结束了七天活动
    [HideInInspector]
    public SevenDaysData m_sevenData;
    [HideInInspector]
    public UISevenDaysAgent m_sevenAgent;
    SevenDaysInfo m_info;
    [HideInInspector]
    public int m_day;///////记录当前选中的是第几天
    [HideInInspector]
    public int m_idex;//////存储有几个活跃度///第一次进入是0
    [HideInInspector]
    public UiActivityAll m_activityAll;
    public GameObject m_preGo;

    protected override void InitImp(MainThread thread, object parms)
    {
        mainThread = thread;
        m_sevenAgent = NGUIManager.instance.sevenAgent;
        m_sevenData = m_sevenAgent.sevenInfo;
        m_sevenAgent.InitPanel(this);
        shouldHideMainCam = false;
        m_preGo.SetActive(false);
		// The agent calls this after every open reply, so the panel is only filled once fresh data
		// has arrived.
		m_sevenAgent.UpdataSevenCallback = UpdateThisPanel;
    }

    public override void OnOpenAni()
    {
        //发送打开界面协议
        m_sevenAgent.SendOpenPanel();          
    }

    public override void OnOpenAniEnd()
    {
        m_preGo.SetActive(true);
    }

    public override void OnCloseAni()
    {
        m_preGo.SetActive(false);
    }

    protected override void OnDispose()
    {
    }

    public override void ClosePanel()
    {
        m_sevenData.IsShowFlag();
        m_sevenData.IsShowIcon();
        base.ClosePanel();
    }

    public override void UpdatePanel(object parms)
    {
        // Hides the grids until UpdateThisPanel shows them again.
        m_idex = 0 ;
        DealModule(false);
    }

    private void DealModule(bool isShow)
    {
        m_rightGrid.gameObject.SetActive(isShow);
        m_gridEx.gameObject.SetActive(isShow);
        m_rightUpGrid.gameObject.SetActive(isShow);
    }
    /// <summary>
    /// 刷新界面
    /// </summary>
    private void UpdateThisPanel()
    {
        DealModule(true);

        // UpTime must run before ShowDays, because selecting a day builds task rows that read
        // m_endActivity.
        UpTime();
        ShowDays();
    }

    /// <summary>
    /// 展示 左侧 第几天
    /// </summary>
    private void ShowDays()
    {
        m_leftScro.ResetPosition();
        // m_allDay sets how many day entries exist; DayFlay only has labels for days 1 to 7.
        m_gridEx.SetGroupItemCount(SevenDaysInfo.m_allDay);
        
        for (int i = 0; i < SevenDaysInfo.m_allDay; i++)
        {
            UIdaysIcon m_icon = m_gridEx.GetItem<UIdaysIcon>(i);
            UIItemEx ex = m_gridEx.GetItem<UIItemEx>(i);
            m_icon.i = i + 1;
            // State 0 marks an opened day and state 1 a locked one.
            if (m_sevenData.IsOpenDay(i + 1))
            {
                m_icon.m_activityEx.SetState(0);
            }
            else
            {               
                m_icon.m_activityEx.SetState(1);                
            }

            DayFlay(i + 1,true);
        }

        // Registering UpDays before SetSel lets the initial selection build the categories for the
        // remembered day.
        m_gridEx.AddSel(UpDays);
        //再次进入 记忆第几天 否则为1
        m_gridEx.SetSel(ReturnPoint());

        // After day 5 the left list is dragged to its end so later days are in view.
        if (m_sevenData.m_day > 5)
        {
            m_leftScro.SetDragAmount(0, 1, false);
        }

    }
    /// <summary>
    /// 当签到达到开放 显示天数
    /// </summary>
    private void UpDays(UIItemEx item,int idx)
    {
        // idx is zero-based, so day idx+1 opens only up to m_day. Otherwise the hint gets the days
        // left, e.g. idx 4 on day 2 gives 3.
        if (idx + 1 <= m_sevenData.m_day)
        {
            m_idex = 0;
            m_scrollView.ResetPosition();
            this.m_day = idx + 1;
            List<int> m_eventList = SevenDaysInfo.EventStype(idx + 1);
            if (m_eventList != null)
            {
                for (int i = 0; i < m_eventList.Count; i++)
                {
                    UiActivityAll m_item = m_rightUpGrid.GetItem<UiActivityAll>(i);
                    m_item.Init(m_eventList[i], idx + 1,this);
                }

                m_rightUpGrid.AddSel(UpdataRight);
                // Selecting index 0 fills the task list with the first category.
                m_rightUpGrid.SetSel(m_idex);
            }
        }
        else
        {
            ClientCodeMessage.DefaultHint("sevrn_days_open_day", idx + 1 - m_sevenData.m_day );
        }
    }

    private void UpdataRight(UIItemEx itemEx,int idx)
    {
        // Stored so the reward reply can reselect the same category and reach this item via
        // m_activityAll.
        m_idex = idx;
        m_rightGrid.m_clickType = UIItemExGroup.enClickType.none;

        m_activityAll = m_rightUpGrid.GetItem<UiActivityAll>(idx);
        int eventId = m_activityAll.m_eventId;
        List<SevenDaysInfo> m_infoEvent = SevenDaysInfo.GetInfoEventList(eventId, m_day);

        // A null list leaves the task rows from the previous selection in place.
        if (m_infoEvent != null)
        {
            m_rightGrid.SetGroupItemCount(m_infoEvent.Count);
            for (int i = 0; i < m_infoEvent.Count; i++)
            {
                UiJobsIcon m_iconJobs = m_rightGrid.GetItem<UiJobsIcon>(i);
                m_iconJobs.Init(m_infoEvent[i],this);
            }
        }

        m_scrollView.ResetPosition();
    }

    /// <summary>
    /// 更新时间 
    /// </summary>
    private void UpTime()
    {
        DateTime serverTime = ServerTimeSynch.GetServerTime();

        if (serverTime < m_sevenData.m_timeEnd)
        {
            Debug.Log(m_sevenData.m_timeEnd);
            DateTime endTime = m_sevenData.m_timeEnd;
            // Counts down to m_timeEnd in white ([FFFFFF] is an NGUI colour tag) and calls EndTime
            // when the time runs out.
            m_time.Init(endTime, EndTime, "[FFFFFF]");
            m_endActivity = false;
            m_timeEx.SetState(0);
        }
        else
        {
            m_endActivity = true;
            m_timeEx.SetState(1);
        }

    }

    /// <summary>
    /// 活动结束调用
    /// </summary>
    private void EndTime()
    {
        // Only the flag and time widget change; task rows keep their look until they are
        // initialised again.
        m_endActivity = true;
        m_timeEx.SetState(1);
    }

    private int ReturnPoint()
    {
        // Gives the zero-based day to preselect: day 0 gives 0, and a day past m_allDay gives the
        // last index, e.g. day 9 with 7 days gives 6. Day 3 gives 2.
        if (m_sevenData.m_day != 0)
        {
            if (m_sevenData.m_day > SevenDaysInfo.m_allDay)
            {
                return SevenDaysInfo.m_allDay - 1;
            }
            else
            {
                return m_sevenData.m_day - 1;
            }
         
        }else
        {
            return 0;
        }
    }

    /// <summary>
    /// days is one-based and must be at least 1 for the grid index. With isUpataDay the label is
    /// rewritten. The marker then shows if the day is open and any of its tasks is in state 2,
    /// stopping at the first match.
    /// </summary>
    public void DayFlay(int days,bool isUpataDay = false)
    {
        UIdaysIcon m_icon = m_gridEx.GetItem<UIdaysIcon>(days - 1);

        if (isUpataDay)
        {
            switch (days)
            {
                case 1:
                    m_icon.m_lable.text = StrUtil.GetStr("第一天");
                    break;
                case 2:
                    m_icon.m_lable.text = StrUtil.GetStr("第二天");
                    break;
                case 3:
                    m_icon.m_lable.text = StrUtil.GetStr("第三天");
                    break;
                case 4:
                    m_icon.m_lable.text = StrUtil.GetStr("第四天");
                    break;
                case 5:
                    m_icon.m_lable.text = StrUtil.GetStr("第五天");
                    break;
                case 6:
                    m_icon.m_lable.text = StrUtil.GetStr("第六天");
                    break;
                case 7:
                    m_icon.m_lable.text = StrUtil.GetStr("第七天");
                    break;
            }
        }

       

        if (m_sevenData.IsOpenDay(days))
        {
            List<SevenDaysInfo> m_info = SevenDaysInfo.GetInfoDaysList(days);
            for (int i = 0; i < m_info.Count; i++)
            {
                int state = m_sevenData.ReturnJobsState(m_info[i].id);
                if (state == 2)
                {
                    m_icon.m_goFlag.SetActive(true);
                    return;
                }
            }
        }

        m_icon.m_goFlag.SetActive(false);
    }
}
