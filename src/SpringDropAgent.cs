/*
 * Keeps the client state for the spring word-drop exchange activity and talks to the server about
 * it. The constructor registers main-city callbacks and three message handlers. Both the reply to
 * SendGetSpringWordInfoReq and the pushed message clear state, then ParseSpringWordInfo fills the
 * open flag, dates and per-id exchange counts. The reply may also open the panel. A successful
 * exchange triggers a refetch and a reward panel. A timer set at the end date refetches silently.
 * IsOpen uses the server dates once they are known and the config dates before that.
 */
using NetCore;
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Holds server-reported activity panel state; its list fields start empty rather than null.
/// </summary>
public class UIActivityPanelServerData
{
    public UIActivityGetState staminaState;//体力状态 已领取 可领取 未可领取
    public int staminaValue;//体力值

    public int currentOnlineTimeIndex;//当前可获取 的在线奖励索引
    public DateTime currentOnlineEndTime;//当前在线奖励领取 截止时间
    
    public int days7Type;//7天活动类型，参见SummonerInfoDef.SevenDays
    public int current7DaysIndex;//当前可获取7天活动项的 索引
    public List<int> levelGetIndexs = new List<int>();//通关关卡索引奖励，已经领取的索引列表
    public List<int> days7GetIndexs = new List<int>();//7天活动项奖励，已经领取的索引列表
    public List<UIActivityGetState> days7ChargeCondition = new List<UIActivityGetState>(); //活动条件完成状态
}

public class UIActivityDragValueData
{
    private bool isDataInit = false; //是否已经初始化数据
    private float dragValue = 0.0f; //拖动对应的值
    private bool isCanDrag = false; //是否可以拖动
    private int currentDragIndex = -1; //当前点击拖动的那一项
    /// <summary>
    /// Both indexes use -1 to mean nothing is selected or placed yet.
    /// </summary>
    private int visualIndex = -1; //从0开始处于3个格子中的具体位置
    private int visualCount = 3; //可视的个数
}

// ****************** 春节废字活动 Code Begin ****************** //

public class SpringDropAgent
{

    /// <summary>
    /// True only after the server sent a non-empty timeConfigVO; IsOpen uses it to choose between
    /// the server window and the config window.
    /// </summary>
    private bool m_isOpen = false;
    /// <summary>
    /// Raw server times, turned into m_startDate and m_endDate by UIHelper.JavaTicks2DateTime.
    /// </summary>
    private long m_startTime = 0;
    private long m_endTime = 0;
    private int m_activityId = 0;
    private DateTime m_startDate;
    private DateTime m_endDate;

    /// <summary>
    /// Keyed by convert id and filled only from the server's convertTimeMap.
    /// </summary>
    private Dictionary<int, int> m_convertTimeMap = new Dictionary<int, int>();       // 道具兑换的次数

    /// <summary>
    /// -1 means no end-of-activity timer has been registered yet.
    /// </summary>
    private int m_endTimerId = -1;
    /// <summary>
    /// Set by every send, so the most recent request decides whether its reply opens the panel.
    /// </summary>
    private bool m_openPanel = true;

    /// <summary>
    /// Needs MainThread.instance and its nguiManager to exist already, because AddModuleListener
    /// dereferences them.
    /// </summary>
    public SpringDropAgent()
    {
        AddModuleListener();
        NetDispatcher.RegisterMessage(21, 46, ReceiveGetSpringWordInfo);
        NetDispatcher.RegisterMessage(22, 46, ReceiveConvertWithWord);
        NetDispatcher.RegisterMessage(-6, 46, ReceivePushSpringWordInfo);
    }

    public bool IsOpen()
    {
        if (!m_isOpen)
        {
            return SpringDropConfig.IsOnOpenDate();
        }
        var date = ServerTimeSynch.GetServerTime();
        // The window is exclusive at both ends and requires start before end. With 10:00 to 12:00,
        // a server time of exactly 12:00 returns false.
        if (m_startDate.Ticks < m_endDate.Ticks && date.Ticks > m_startDate.Ticks && date.Ticks < m_endDate.Ticks)
        {
            return true;
        }
        return false;
    }

    public DateTime GetEndDate()
    {
        return m_endDate;
    }

    public int GetConvertTimesById(int id)
    {
        int tmpTimes = 0;
        // An id the server never reported reads as 0 exchanges.
        if (m_convertTimeMap.TryGetValue(id, out tmpTimes))
        {
            return tmpTimes;
        }
        return 0;
    }

    public void ResetConvertInfo()
    {
        m_convertTimeMap.Clear();
        m_isOpen = false;
        m_startTime = 0;
        m_endTime = 0;
        // Setting start equal to end makes the window check in IsOpen reject every time.
        m_startDate = DateTime.Now;
        m_endDate = DateTime.Now;
    }

    public void Reset()
    {
        ResetConvertInfo();
        m_openPanel = true;
        // Forgetting the timer id lets the next successful parse register a fresh end timer.
        m_endTimerId = -1;
    }

    #region 向服务器协议

    // 获取当前时间段
    public void SendGetSpringWordInfoReq(bool openPanel = true)
    {
        m_openPanel = openPanel;
        Packet req = new Packet(21, (byte)46, (JSONObject)null);
        MainThread.instance.net.SocketSend(req);
    }

    private void ReceiveGetSpringWordInfo(Packet packet)
    {
        // State is cleared before the code is checked, so a failed reply leaves IsOpen falling
        // back to the config dates.
        ResetConvertInfo();
        int code = packet.jsonObj.getInt("code");
        if (code == 0 && packet.jsonObj.Count() > 0)
        {
            JSONObject content = packet.jsonObj.getJSONObject("content");
            ParseSpringWordInfo(content);
            // The panel opens whenever the code is 0 and m_openPanel is set, even if the parse
            // found no time config.
            if (m_openPanel)
            {
                UISpringDropPanel.Open();
            }
        }
    }

    // 兑换道具
    // itemId为背包ID，如果是活动期间发的废字，则为""
    public void SendConvertWithWordsReq(int convertId, string itemId = "")
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("convertId", convertId);
        data.Add("itemId", itemId);
        Packet req = new Packet(22, (byte)46, new JSONObject(data));
        MainThread.instance.net.SocketSend(req);
    }

    private void ReceiveConvertWithWord(Packet packet)
    {
        int code = packet.jsonObj.getInt("code");
        if (code == 0 && packet.jsonObj.Count() > 0)
        {
            JSONObject content = packet.jsonObj.getJSONObject("content");
            int convertId = content.getInt("convertId");
            // The refetch uses the default openPanel of true, so its reply refreshes the panel or
            // opens it. The reward panel appears only if the convert id exists in the local
            // config.
            SendGetSpringWordInfoReq();

            var data = SpringDropConfig.GetItemData(convertId);
            if (data != null)
            {
                MainThread.instance.nguiManager.ShowPanel(UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_GETREWARD_NEW), data.m_rewardId, false);
            }
        }
    }

    // 被动下发
    private void ReceivePushSpringWordInfo(Packet packet)
    {
        // Pushed updates never open the panel and leave m_openPanel as it is.
        ResetConvertInfo();
        int code = packet.jsonObj.getInt("code");
        if (code == 0 && packet.jsonObj.Count() > 0)
        {
            JSONObject content = packet.jsonObj.getJSONObject("content");
            ParseSpringWordInfo(content);
        }
    }

    private bool ParseSpringWordInfo(JSONObject content)
    {
        m_convertTimeMap.Clear();
        m_isOpen = false;
        JSONObject timeVO = content.getJSONObject("timeConfigVO");
        // Without a time config, the counts are not read and m_isOpen stays false.
        if (timeVO == null || timeVO.Count() == 0)
        {
            return false;
        }
        m_isOpen = true;
        m_startTime = timeVO.getLong("startTime");
        m_endTime = timeVO.getLong("endTime");
        m_startDate = UIHelper.JavaTicks2DateTime(m_startTime);
        m_endDate = UIHelper.JavaTicks2DateTime(m_endTime);
        m_activityId = timeVO.getInt("id");
        if (m_endTimerId == -1)
        {
            // Registered once per agent until Reset; at the end date it calls CheckActivityClosed.
            m_endTimerId = Singleton<ServerTimeSynch>.Instance.register_timer(m_endDate, 3f, 1, CheckActivityClosed, null);
        }

        JSONObject convertTimeMap = content.getJSONObject("convertTimeMap");
        // Keys are convert ids in string form. Non-numeric keys are skipped, and values go through
        // Convert.ToInt32.
        if (convertTimeMap.Count() > 0)
        {
            var enumerator = convertTimeMap.GetEnumerator();
            while (enumerator.MoveNext())
            {
                int id = 0;
                if (Int32.TryParse(enumerator.Current.Key, out id))
                {
                    int times = Convert.ToInt32(enumerator.Current.Value);
                    m_convertTimeMap.Add(id, times);
                }
            }
        }
        return true;
    }
    #endregion

    public void AddModuleListener()
    {
        // The SpringDrag entry in the main city is shown when IsOpen is true, and clicking it
        // requests fresh info.
        MainThread.instance.nguiManager.mainCityAgent.AddCheckShowCallback(SystemManager.SystemEnum.SpringDrag, IsOpenTo);
        MainThread.instance.nguiManager.mainCityAgent.AddClickCallback(SystemManager.SystemEnum.SpringDrag, OpenPanel);
    }

    private void OpenPanel()
    {
        SendGetSpringWordInfoReq();
    }
    

    private bool IsOpenTo(bool isFirst)
    {
        // isFirst is ignored; visibility depends only on IsOpen.
        return IsOpen();
    }

    private void CheckActivityClosed(object p)
    {
        // Runs at the activity end: a silent refetch that updates state without opening the panel.
        SendGetSpringWordInfoReq(false);
    }
}

// ****************** 春节废字活动 Code End ******************** //
