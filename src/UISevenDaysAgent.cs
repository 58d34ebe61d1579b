/*
 * Connects the seven-day activity to the server and the main city. Its constructor registers the
 * main-city icon check and click, plus handlers for four message ids of module 49. The panel
 * registers itself through InitPanel and sets UpdataSevenCallback. Replies update the single
 * SevenDaysData this agent owns and exposes as sevenInfo; the open reply then calls the panel
 * back, and the claim reply refreshes the panel's widgets directly.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using NetCore;

public class UISevenDaysAgent
{
    public UISevensDaysPanel m_sevenPanel;
    public UpdataSevenPanel UpdataSevenCallback;
    /// <summary>
    /// Shared by the main-city icon check and the panel, which reads it through sevenInfo.
    /// </summary>
    private SevenDaysData sevenDaysData = new SevenDaysData();
    public SevenDaysData sevenInfo
    {
        get { return sevenDaysData; }
    }

    public delegate void UpdataSevenPanel();

    public UISevenDaysAgent()
    {
        AddModuleListener();
        Singleton<NetDispatcher>.Instance.registerMessage(-1, 49, ReceiveJobsResult);
        Singleton<NetDispatcher>.Instance.registerMessage(-2, 49, ReceiveJobsStatusChange);
        Singleton<NetDispatcher>.Instance.registerMessage(1, 49, ReceiveOpenJobs);
        Singleton<NetDispatcher>.Instance.registerMessage(2, 49, ReceiveGetObtion);

    }

    public void InitPanel(UISevensDaysPanel ui)
    {
        m_sevenPanel = ui;
    }

    #region mainCity
    /// <summary>
    /// 主城界面显示增加7天乐模块
    /// </summary>
    public void AddModuleListener()
    {
        //添加检查项
        MainThread.instance.nguiManager.mainCityAgent.AddCheckShowCallback(SystemManager.SystemEnum.SevenDays, sevenDaysData.IsShowIcon);

        //载入点击
        MainThread.instance.nguiManager.mainCityAgent.AddClickCallback(SystemManager.SystemEnum.SevenDays, () =>
        {
            MainThread.instance.nguiManager.ShowPanel("SevenDays", null, false);//载入点击
        });
    }
    #endregion

    #region send

    /// <summary>
    /// 发送界面开启协议
    /// </summary>
    public void SendOpenPanel()
    {
        JSONObject dic = new JSONObject();
        // Message 1 carries an empty body; its reply is handled by ReceiveOpenJobs.
        MainThread.instance.net.SocketSend(new Packet(1, (byte)49, dic));

    }
    /// <summary>
    /// 获取奖励
    /// </summary>
    public void SendGetRewards(string eventId)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("jobId", eventId);
        Packet msg = new Packet(2, (byte)49, new JSONObject(data));
        MainThread.instance.net.SocketSend(msg);
    }
    #endregion

    #region receive
    /// <summary>
    /// Handles id -1 by reloading the whole data set without touching the panel. A non-zero code is
    /// ignored here and in every handler below.
    /// </summary>
    public void ReceiveJobsResult(Packet msg)
    {
        int code = msg.jsonObj.getInt("code");
        if (code == 0)
        {
            JSONObject content = msg.jsonObj.getJSONObject("content");
            sevenDaysData.Init(content);
        }
    }

    /// <summary>
    /// Handles id -2 by updating one job's status and recomputing the flag, with no panel refresh.
    /// </summary>
    public void ReceiveJobsStatusChange(Packet msg)
    {
        int code = msg.jsonObj.getInt("code");
        if (code == 0)
        {
            DateTime serverTime = ServerTimeSynch.GetServerTime();

            JSONObject content = msg.jsonObj.getJSONObject("content");
            string jobId = content.getString("jobId");
            int status = content.getInt("status");
            sevenDaysData.ChangeEventState(jobId, status);
            sevenDaysData.IsShowFlag();
        }
    }

    public void ReceiveOpenJobs(Packet msg)
    {
        int code = msg.jsonObj.getInt("code");
        if (code == 0)
        {
            JSONObject content = msg.jsonObj.getJSONObject("content");
            sevenDaysData.Init(content);

            // Only after the data is reloaded does the panel rebuild, through the UpdateThisPanel
            // callback.
            if (UpdataSevenCallback != null) { UpdataSevenCallback(); }
        }
    }

    /// <summary>
    /// Marks the job claimed (state 3), then reselects the current category and refreshes its count
    /// and the day marker. This needs m_sevenPanel and its m_activityAll to have been set by an
    /// earlier category selection.
    /// </summary>
    public void ReceiveGetObtion(Packet msg)
    {
        int code = msg.jsonObj.getInt("code");
        if (code == 0)
        {
            JSONObject content = msg.jsonObj.getJSONObject("content");
            string jobId = content.getString("jobId");
            string reward = content.getString("rewardId");
            sevenDaysData.ChangeEventState(jobId, 3);
            m_sevenPanel.m_rightUpGrid.SetSel(m_sevenPanel.m_idex);
            m_sevenPanel.m_activityAll.UpNum();
            m_sevenPanel.DayFlay(m_sevenPanel.m_day, false);

            SndManage.PlayUISnd(SndManage.UISndType.ui_mission_complete);           
            MainThread.instance.nguiManager.ShowPanel(UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_GETREWARD_NEW), reward);

        }
    }
    #endregion
    /// <summary>
    /// 关闭主界面
    /// </summary>
    public void CloseMainPanel()
    {
        // Hides the panel object rather than closing it; GoToJob calls this after a jump.
        if (m_sevenPanel != null)
        { m_sevenPanel.gameObject.SetActive(false); }
    }
}
