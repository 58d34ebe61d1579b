/*
 * Hosts the mission window with normal, daily and achievement tabs. InitImp registers the panel
 * with the mission agent, and OnDispose removes it by passing null. The agent then calls back into
 * InitPanel, UpdatePanelData and UpdateGetDailyRewardData. Those update the agent's data, refresh
 * the matching list and tab badge, and show the reward popup. The tab buttons only switch
 * contentState and play a sound.
 */
using UnityEngine;

public class UIMissionPanelNew : UIPanelBase
{
    //static information
    public static UIMissionPanelNew instance;
    public UIButton button_missionNormal;
    public UIButton button_missionDaily;
    public UIButton button_missionAchieve;
    public UIMissionTypeTag normalTag;
    public UIMissionTypeTag dailyTag;
    public UIMissionTypeTag achieveTag;
    public UIButton button_cannotDaily;
    /// <summary>
    /// Switches the visible content. Left, Center and Right match the normal, daily and achievement
    /// tabs.
    /// </summary>
    public UIItemEx contentState;

    //show information
    public UIButton button_close;
    public UIMissionNormal missionNormal;
    public UIMissionDaily missionDaily;
    public UIMissionAchieve missionAchieve;
    public UIMissionAgent missonAgent;
    public GameObject shade;
    private string nowRewardId;

    void OnDestroy()
    {
        instance = null;
    }

    protected override void InitImp(MainThread thread, object parms)
    {
        mainThread = thread;
        // Marks this panel as not a first-layer panel for UIPanelBase.
        isLayerOne = false;
        missonAgent = mainThread.nguiManager.missionAgent;
        missonAgent.InitPanel(this);
        EventDelegate.Set(button_missionNormal.onClick, MissonNormal);
        EventDelegate.Set(button_missionDaily.onClick, MissonDaily);
        EventDelegate.Set(button_missionAchieve.onClick, MissionAchieve);
        EventDelegate.Set(button_close.onClick, ClosePanel);
        // Normal starts active and daily inactive. UpdatePanelData checks these active flags to
        // choose which data to update.
        missionNormal.gameObject.SetActive(true);
        missionDaily.gameObject.SetActive(false);
    }

    public override void UpdatePanel(object parms)
    {
        // Each update asks the server for a daily refresh with the false flag, instead of
        // redrawing here.
        Singleton<missionNetMessage>.Instance.SendDailyRefreshRequest(false);
    }

    public void InitPanel()
    {
        contentState.SetState((int)UIItemEx.ContentType.Left, true, true);
        missionNormal.Refresh();
        normalTag.Check();
        dailyTag.Check();
        achieveTag.Check();
    }

    protected override void OnDispose()
    {
        // Clears the agent's link so it stops calling into a disposed panel.
        missonAgent.InitPanel(null);
    }

    void MissonNormal()
    {
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
        contentState.SetState((int)UIItemEx.ContentType.Left, true, true);
    }

    void MissonDaily()
    {
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
        contentState.SetState((int)UIItemEx.ContentType.Center, true, true);
    }

    void MissionAchieve()
    {
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
        contentState.SetState((int)UIItemEx.ContentType.Right, true, true);
    }

    void CannotDaily()
    {
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
    }

    /// <summary>
    /// Routes one reward result by active child: normal first, then daily, and otherwise
    /// achievement. Then it fires the guide event with the task id and opens the reward popup with
    /// rewardId.
    /// </summary>
    public void UpdatePanelData(int livelyNum, string taskId, string rewardId)
    {
        if (missionNormal.gameObject.activeSelf)
        {
            missonAgent.UpdateNormalData(taskId);
            RefreshPanelData(1);
        }
        else if (missionDaily.gameObject.activeSelf)
        {
            missonAgent.UpdateDailyData(livelyNum, taskId);
            // A hint appears only when activity went up. For 15 it shows "当日活跃度增加15点".
            if (livelyNum > 0)
            {
                mainThread.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("当日活跃度增加{0}点", livelyNum), 0);
            }
            RefreshPanelData(2);
        }
        else
        {
            missonAgent.UpdateAchieveData(taskId);
            RefreshPanelData(3);
        }
        CE.EventArgs eventArg = new CE.EventArgs();
        eventArg.m_obj = taskId;
        CE.GlobalEventSet.FireEvent(CE.eEventType.guide_playerMissionFinish, eventArg);
        
        Debuger.LogWarning("展示领取任务奖励id:" + taskId);
        MainThread.instance.nguiManager.ShowPanel(UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_GETREWARD_NEW), rewardId);
    }

    void ClosePanel()
    {
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_close);
        base.ClosePanel();
    }

    public void UpdateGetDailyRewardData(JSONArray Array)
    {
        missonAgent.UpdateDailyRewardData(Array);
        RefreshPanelData(2);
    }

    /// <summary>
    /// Refreshes one list and its badge. Type 1 is normal, 2 is daily and 3 is achievement. Any
    /// other value does nothing.
    /// </summary>
    public void RefreshPanelData(int type)
    {
        switch (type)
        {
            case 1: //normal
                missionNormal.Refresh();
                normalTag.Check();
                break;
            case 2: //daily
                missionDaily.Refresh();
                dailyTag.Check();
                break;
            case 3: //achieve
                missionAchieve.Refresh();
                achieveTag.Check();
                break;
        }
    }

    void Awake()
    {
        instance = this;
    }
}
