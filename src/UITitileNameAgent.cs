/*
 * Handles title network traffic for module 48 and the main city's new-title icon. The constructor
 * registers handlers for the full state push, single-title change pushes and the reply to use
 * requests. Each handler writes into the summoner's TitileNameData and, when a panel has
 * registered, refreshes it. Newly gained titles are queued in m_lastLockTitle for the list's new
 * markers, and the newest one's icon is shown on the main city flag for ten seconds of server
 * time.
 */
using System;
using System.Collections.Generic;
using NetCore;

public class MODULES_TITLENAME
{
    public const int PUSH_CHANGE_TITLE      = -2;  // 推送：战队称号改变
    public const int PUSH_TITILE_INFO       = -1;  // 推送：玩家称号信息

    public const int COMMAND_TITILE_USE=  2; // 称号更换请求
    public const int COMMAND_DOWEN=  1; // 收到服务器确认设置后的操作
}

public class UITitileNameAgent
{
    private UITtileNamePanelShow m_mainPanel;

    /// <summary>
    /// 用来类比C#表
    /// </summary>
    private TitileNameData titleDada;

    /// <summary>
    /// 记录请求的状态
    /// </summary>
    private int m_state;

    public bool isUpdateTime = false;
    public List<string> m_lastLockTitle = new List<string>();

    private string m_id = string.Empty;

    private string m_newId = string.Empty;

    /// <summary>
    /// Tick 0 is always in the past, so the main city icon stays hidden until SetTimeState sets a
    /// deadline.
    /// </summary>
    public DateTime time = new DateTime(0);
    public UITitileNameAgent()
    {
        AddModuleListener(); 

        Singleton<NetDispatcher>.Instance.registerMessage(MODULES_TITLENAME.PUSH_TITILE_INFO, 48, ReceiveTitle);
        Singleton<NetDispatcher>.Instance.registerMessage(MODULES_TITLENAME.PUSH_CHANGE_TITLE, 48, ReceiveChage);
        Singleton<NetDispatcher>.Instance.registerMessage(MODULES_TITLENAME.COMMAND_TITILE_USE, 48, ReceiveUse);
    }

    public void RegisterUI(UITtileNamePanelShow ui = null)
    {
        m_mainPanel = ui;
    }

    public void AddModuleListener()
    {
        MainThread.instance.nguiManager.mainCityAgent.AddCheckShowCallback(SystemManager.SystemEnum.TitleName, IsShowIcon);
    }

    private bool IsShowIcon(bool isFoot)
    {
        // The icon is shown only while the deadline is still ahead of server time.
        if (IsOverTime())//时间 和 物理状态
        {
            return false;
        }
        TitileNameInfo info = TitileNameInfo.GetTitleInfo(m_newId);
        if (info != null)
        {
            MainThread.instance.nguiManager.mainCityAgent.ChageFalgSprite(SystemManager.SystemEnum.TitleName, info.titleURL);
        }

        return true;
    }

    private bool IsOverTime()
    {
        if (time.Ticks > ServerTimeSynch.GetServerTime().Ticks)
        {
            return false;
        }
        return true;

    }

    /// <summary>
    /// 称号数据初始化
    /// </summary>
    /// <param name="msg"></param>
    public void ReceiveTitle(Packet msg)
    {
        // A full push resets all new-title tracking before loading states, whatever the result
        // code.
        m_lastLockTitle.Clear();
        time = new DateTime(0);
        isUpdateTime = false;
        m_newId = string.Empty;

        int code = msg.jsonObj.getInt("code");
        if (code == 0)
        {
            JSONObject content = msg.jsonObj.getJSONObject("content");
            JSONArray arr = content.getJSONArray("titleStates");
            titleDada = GameData.instance.summoner.titleData;
            titleDada.Init(arr);
        }
    }

    /// <summary>
    /// 当称号变化时回调，可能是推送，可能是消息通知，目前使用的是消息通知
    /// </summary>
    /// <param name="msg"></param>
    private void ReceiveChage(Packet msg)
    {
        int code = msg.jsonObj.getInt("code");
        if (code == 0)
        {
            JSONObject content = msg.jsonObj.getJSONObject("content");

            string id = content.getString("id");
            int state = content.getInt("state");

            titleDada = GameData.instance.summoner.titleData;

            if (!titleDada.IsHaveName(id))//说明这个称号是刚得到的
            {
                TitileNameInfo newInfo = TitileNameInfo.GetTitleInfo(id);
                TitileNameInfo oldInfo;
                bool isAdd = true;
                // The queue keeps one id per title type: a new id replaces any entry of the same
                // type instead of being added, and m_newId and the icon timer are then left as
                // they were. Example: the queue holds A of type 1; B of type 1 gives [B]; C of
                // type 2 gives [B, C], sets m_newId to C and restarts the timer.
                for (int i = 0; i < m_lastLockTitle.Count; i++)
                {
                    oldInfo = TitileNameInfo.GetTitleInfo(m_lastLockTitle[i]);
                    if (newInfo.titleType == oldInfo.titleType)
                    {
                        m_lastLockTitle[i] = id;
                        isAdd = false;
                    }
                }

                if (isAdd)
                {
                    m_newId = id;
                    m_lastLockTitle.Add(id);
                    SetTimeState();
                }
            }
            // When the worn title becomes locked it is taken off: the current id is cleared, the
            // player's shown name is reset and attributes are rebuilt with a hint.
            if (titleDada.m_currentId == id && state == 3)
            {
                titleDada.ChangeNowName("-1");
                MainThread.instance.roleManager.battlePlayer.ResetTitleName();
                titleDada.UpdateTotalAttribute(true);
            }

            // Stored last, so the IsHaveName check above still saw the earlier state.
            titleDada.ChangeTitleState(id, state);
        }
    }

    private void SetTimeState()
    {
        if (MainThread.instance.IsMainCity())
        {
            // In the main city the icon deadline is ten seconds from now; elsewhere only
            // isUpdateTime is raised and the deadline is left as it was.
            time = ServerTimeSynch.GetServerTime().AddSeconds(10);
            isUpdateTime = false;
        }
        else
        {
            isUpdateTime = true;
        }
    }

    /// <summary>
    /// 发送 请求是否要使用这个称号的方法
    /// </summary>
    /// <param name="id"></param>
    /// <param name="state"></param>
    public void SendTitleUseOrNo(string id, int state)
    {
        // The reply carries only a boolean, so the id and type are kept here for ReceiveUse. A
        // second request before the reply overwrites them.
        m_id = id;
        m_state = state;

        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("id", id);
        dic.Add("type", state);

        Packet msg = new Packet(MODULES_TITLENAME.COMMAND_TITILE_USE, (byte)48, new JSONObject(dic));
        MainThread.instance.net.SocketSend(msg);
    }
    private void ReceiveUse(Packet msg)
    {
        int code = msg.jsonObj.getInt("code");
        if (code == 0)
        {
            bool content = msg.jsonObj.getBoolean("content");

            if (content)
            {
                titleDada = GameData.instance.summoner.titleData;
                titleDada.ChangeTitleState(m_id, m_state);


                // Wearing (type 1): the previously worn title, still in m_currentId at this point,
                // goes back to available, the panel's in-use markers are cleared, and only then is
                // the new id recorded. Type 2 clears the worn title.
                if (m_state == 1)
                {
                    if (titleDada.IsHaveTitle)
                    {
                        titleDada.ChangeTitleState(titleDada.m_currentId, 2);
                    }
                    if (m_mainPanel != null)
                    {
                        m_mainPanel.ResetPut();
                    }
                    titleDada.ChangeNowName(m_id);
                }
                else if (m_state == 2)
                {
                    titleDada.ChangeNowName("-1");
                }
                
                    TitileNameData dada= GameData.instance.summoner.titleData;
                    // Attributes are rebuilt on every accepted reply.
                    titleDada.UpdateTotalAttribute(true);
                
                if (m_mainPanel != null)
                {
                    m_mainPanel.UpDataOne();
                }
            }
        }
    }
}
