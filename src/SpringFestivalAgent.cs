/*
 * Connects the spring festival activity to the server and to the main-city icon. The constructor
 * hooks the icon's visibility and click callbacks and registers one reply handler for each request
 * id. Each Send method posts a packet, and the handler registered under the same id pair processes
 * the answer. Replies with code 0 update the shared SpringFestivalData and then refresh the panel
 * through springPanel and any listeners through UpdataOneIconCallback. Clicking the icon requests
 * the full list, and the panel opens only after that list has been loaded. The push handler
 * refreshes timing and the flag without opening anything.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SpringFestivalAgent
{
    /// <summary>
    /// Listeners receive a sub-task id and its new state: 1 after ReceiveCostSpring, or 2 after
    /// ReceiveGetMission.
    /// </summary>
    public delegate void UpdataOneIcon(string iconId, int state);
    public UpdataOneIcon UpdataOneIconCallback;
    private SpringFestivalData springFestivalData = new SpringFestivalData();
    /// <summary>
    /// InitPanel replaces this with the panel instance once that panel initialises. The reply
    /// handlers call panel methods only when this reference is not null.
    /// </summary>
    private UISpringFestivalPanel springPanel = new UISpringFestivalPanel();

    public SpringFestivalAgent()
    {
        AddModuleListener();
        // Each registration pairs a first id with module 46. The Send method that builds a Packet
        // with the same pair gets its answer in the handler named here.
        Singleton<NetCore.NetDispatcher>.Instance.registerMessage(30, 46, ReceiveSpringFestival);
        Singleton<NetCore.NetDispatcher>.Instance.registerMessage(31, 46, ReceiveCostSpring);
        Singleton<NetCore.NetDispatcher>.Instance.registerMessage(32, 46, ReceiveGetMission);
        Singleton<NetCore.NetDispatcher>.Instance.registerMessage(33, 46, ReceiveGetSpringMission);
        Singleton<NetCore.NetDispatcher>.Instance.registerMessage(-5, 46, ReceivePushSpringInfo);
    }

    public SpringFestivalData springData
    {
        get { return springFestivalData; }
    }

    public UISpringFestivalPanel springMianPanel
    {
        get { return springPanel; }
    }

    public void AddModuleListener()
    {
        // The visibility check and the click action are both keyed on ChunJieLinkBag.
        // IsShowIcon(bool) decides visibility from server time and the dates that InitPush stores.
        MainThread.instance.nguiManager.mainCityAgent.AddCheckShowCallback(SystemManager.SystemEnum.ChunJieLinkBag, springFestivalData.IsShowIcon);
        MainThread.instance.nguiManager.mainCityAgent.AddClickCallback(SystemManager.SystemEnum.ChunJieLinkBag, () => { SendSpringFestival(); });
    }

    public void Reset()
    {
        if (springFestivalData != null)
        {
            springData.isShowIcon = false;
            // A default DateTime is earlier than any server time, so with the flag also cleared,
            // IsShowIcon(bool) returns false until the next push.
            springData.m_timeEnd = new DateTime();
        }
    }

    public void InitPanel(UISpringFestivalPanel ui)
    {
        springPanel = ui;
    }

    public void SendSpringFestival()
    {
        JSONObject jsonObj = new JSONObject();
        // The request carries no fields; the answer arrives in ReceiveSpringFestival.
        MainThread.instance.net.SocketSend(new Packet(30, 46, jsonObj));
    }

    private void ReceiveSpringFestival(Packet pack)
    {
        int code = pack.jsonObj.getInt("code");

        if (code == 0)
        {
            JSONArray jArry = pack.jsonObj.getJSONArray("content");
            // The data is rebuilt before ShowPanel, so the panel that opens reads the freshly
            // loaded list.
            springFestivalData.Init(jArry);
            MainThread.instance.nguiManager.ShowPanel("SpringFestival", null);
        }
    }

    /// <summary>
    /// Sends the cost request for sub-task missionId in ring springId; on success the reply marks
    /// that sub-task as state 1.
    /// </summary>
    public void SendCostSpring(string springId, string missionId)
    {
        Dictionary<string, object> msg = new Dictionary<string, object>();
        msg.Add("springId", springId);
        msg.Add("taskId", missionId);
        Packet pack = new Packet(31, 46, new JSONObject(msg));
        MainThread.instance.net.SocketSend(pack);
    }

    private void ReceiveCostSpring(Packet pack)
    {
        int code = pack.jsonObj.getInt("code");

        if (code == 0)
        {
            JSONObject obj = pack.jsonObj.getJSONObject("content");

            string huanId = obj.getString("springId");
            string oneId = obj.getString("taskId");

            // State 1 is written to the data first, so a listener reacting to the callback sees
            // the new value.
            springFestivalData.ChageOneMissionState(huanId, oneId, 1);

            if (UpdataOneIconCallback != null)
                UpdataOneIconCallback(oneId, 1);
        }
    }

    //子任务请求领奖
    public void SendGetMission(string springId, string missionId)
    {
        Dictionary<string, object> msg = new Dictionary<string, object>();
        msg.Add("springId", springId);
        msg.Add("taskId", missionId);
        Packet pack = new Packet(32, 46, new JSONObject(msg));
        MainThread.instance.net.SocketSend(pack);
    }

    private void ReceiveGetMission(Packet pack)
    {
        int code = pack.jsonObj.getInt("code");

        if (code == 0)
        {
            JSONObject obj = pack.jsonObj.getJSONObject("content");

            // An empty content object means nothing to apply, so no sound, reward panel or state
            // change happens.
            if (obj.Count() == 0)
                return;

            string huanId = obj.getString("springId");
            string oneId = obj.getString("taskId");

            SndManage.PlayUISnd(SndManage.UISndType.ui_mission_complete);
            SpringFestivalInfo.SpringOneMission oneMission = SpringFestivalInfo.ReturnOneMisson(oneId);
            // The reward shown comes from the sub-task's config row, not from the reply.
            MainThread.instance.nguiManager.ShowPanel(UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_GETREWARD_NEW), oneMission.m_rewardId);

            springFestivalData.ChageOneMissionState(huanId, oneId, 2);

            if (UpdataOneIconCallback != null)
                UpdataOneIconCallback(oneId, 2);

            // Once every sub-task of the ring is at state 2, the ring moves to state 2. The button
            // gets state 0, which is the same mapping SetUpInfo uses for ring state 2.
            if (springFestivalData.IsCanGetMission(huanId))
            {
                springFestivalData.ChageMissionState(huanId, 2);
                if (springPanel != null)
                    springPanel.SetBtnState(0);
            }
        }
    }

    /// <summary>
    /// Claims the reward of a whole ring; the reply also names the ring that becomes current.
    /// </summary>
    public void SendGetSpringMission(string springId)
    {
        Dictionary<string, object> msg = new Dictionary<string, object>();
        msg.Add("springId", springId);
        Packet pack = new Packet(33, 46, new JSONObject(msg));
        MainThread.instance.net.SocketSend(pack);
    }

    public void ReceiveGetSpringMission(Packet pack)
    {
        int code = pack.jsonObj.getInt("code");

        if (code == 0)
        {
            JSONObject obj = pack.jsonObj.getJSONObject("content");

            string huanId = obj.getString("springId");
            string currentHuanId = obj.getString("currentSpringId");
            SndManage.PlayUISnd(SndManage.UISndType.ui_mission_complete);
            SpringFestivalInfo.SpringMission springMission = SpringFestivalInfo.ReturnMission(huanId);
            MainThread.instance.nguiManager.ShowPanel(UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_GETREWARD_NEW), springMission.m_rewardId);

            if (springPanel != null)
                springPanel.SetBtnState(2);

            // The claimed ring is set to state 3, which SetUpInfo and UISpringMission show as
            // finished.
            springFestivalData.ChageMissionState(huanId, 3);

            if (huanId != currentHuanId)
            {
                //如果是最后一个就不存在下一个了
                JSONArray arry = obj.getJSONArray("list");

                // Each entry holds a sub-task id, progress and state for the new current ring, and
                // these overwrite the stored values. Ids not already in that ring are ignored by
                // ChageOneMissionState.
                for (int i = 0; i < arry.Count(); i++)
                {
                    JSONObject one = arry.getJSONObject(i);
                    string oneId = one.getString("id");
                    string schedule = one.getString("schedule");
                    int state = one.getInt("state");

                    springFestivalData.ChageOneMissionState(currentHuanId, oneId, state, schedule);
                }

                if (springPanel != null)
                {
                    // ChageDownState advances the panel's ring markers and progress bar. The next
                    // ring is set to state 1 only inside this check, so with no panel it keeps its
                    // old state.
                    springPanel.ChageDownState();
                    springFestivalData.ChageMissionState(currentHuanId, 1);
                }
            }
        }
    }

    //推送信息
    private void ReceivePushSpringInfo(Packet pack)
    {
        int code = pack.jsonObj.getInt("code");
        if (code == 0)
        {
            JSONObject obj = pack.jsonObj.getJSONObject("content");
            // Only the times and the red flag change; the ring and sub-task lists stay as they
            // are.
            springFestivalData.InitPush(obj);
        }
    }
}
