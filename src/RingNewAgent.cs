/*
 * Runs the client side of the ring (arena) mode over the socket. The constructor registers a reply
 * handler for each ring request id, plus two server-push ids, under RING_NEW_MSG, and hooks the
 * main-city entry to open the main panel. Each Send method wraps a JSON body in a Packet and sends
 * it. The matching Receive handler acts only when code is 0 and the JSON is non-empty; it parses
 * "content" into the shared m_ringNewData, then opens panels, shows hints or invokes the optional
 * Action callbacks. Many replies and pushes chain further requests (my ring, current page,
 * selected ring) so open views refresh. Two flags carry a caller's "open the panel" choice from a
 * send to its reply.
 */
using UnityEngine;
using NetCore;
using System;
using System.Collections.Generic;

public class RingNewAgent
{
    /// <summary>
    /// Shared client state that every handler reads and writes; Reset swaps in a new instance, so
    /// references taken earlier keep pointing at the old object.
    /// </summary>
    public RingNewDataInfo m_ringNewData;
    /// <summary>
    /// -1 means no occupancy timer is registered; SetMyOccupyTimer and Reset cancel only when the
    /// id is positive.
    /// </summary>
    private int m_timerId = -1;
    /// <summary>
    /// Set by SendGetPageRings and cleared by the next successful page reply, so only the reply to
    /// a request that asked for it opens the list panel.
    /// </summary>
    bool IsOpenListPanel = true;
    /// <summary>
    /// Optional listener callbacks; every call site null-checks before invoking, so leaving them
    /// unset is allowed.
    /// </summary>
    public System.Action SetMyHistoryStateEvent;
    public System.Action SetMyRingStateEvent;
    public System.Action SetMyChallengeTimeEvent;
    /// <summary>
    /// Opponent data filled in by ReceiveChallengeRingResult when a battle starts;
    /// ReceiveRingBattleResult reads it later for the right-hand roster on the score screen.
    /// </summary>
    public SummonerData m_summonerData;
    /// <summary>
    /// Invoked only after a successful give-up that returns SUCCESS.
    /// </summary>
    public System.Action setMetalNum;
    /// <summary>
    /// Keeps the openPanel argument until the reply arrives, because the reply handler gets only
    /// the packet; a second send before the reply overwrites it.
    /// </summary>
    bool m_needOpenMyRingPanel = false;
    public RingNewAgent()
    {
        m_ringNewData = new RingNewDataInfo();
        // Each handler is keyed by its sub id and the shared main id, so the Receive method named
        // here is the one that handles the reply to the matching Send method.
        NetDispatcher.RegisterMessage((int)MSG_RING_NEW.ID_queryMyRingData, (int)MSG.RING_NEW_MSG, ReceiveGetMyRingInfoResult);
        NetDispatcher.RegisterMessage((int)MSG_RING_NEW.ID_buyPkTime, (int)MSG.RING_NEW_MSG, ReceiveBuyPkTimeResult);
        NetDispatcher.RegisterMessage((int)MSG_RING_NEW.ID_getRingListByPage, (int)MSG.RING_NEW_MSG, ReceiveGetPageRingsResult);
        NetDispatcher.RegisterMessage((int)MSG_RING_NEW.ID_getRingListByQuick, (int)MSG.RING_NEW_MSG, ReceiveGetRingsQuickResult);
        NetDispatcher.RegisterMessage((int)MSG_RING_NEW.ID_queryRingInfoById, (int)MSG.RING_NEW_MSG, ReceiveGetRingInfoByNumResult);
        NetDispatcher.RegisterMessage((int)MSG_RING_NEW.ID_giveUpRing, (int)MSG.RING_NEW_MSG, ReceiveGiveUpRingResult);
        NetDispatcher.RegisterMessage((int)MSG_RING_NEW.ID_challenge, (int)MSG.RING_NEW_MSG, ReceiveChallengeRingResult);
        NetDispatcher.RegisterMessage((int)MSG_RING_NEW.ID_battleRingResult, (int)MSG.RING_NEW_MSG, ReceiveRingBattleResult);
        NetDispatcher.RegisterMessage((int)MSG_RING_NEW.ID_queryHistory, (int)MSG.RING_NEW_MSG, ReceiveGetBattleHistoryResult);
        // The negative sub ids are pushes that no client request triggers: -1 delivers my ring
        // data at login, -2 signals a state or history change.
        NetDispatcher.RegisterMessage(-1, (int)MSG.RING_NEW_MSG, ReceivePushRingInfoOnLogin);
        NetDispatcher.RegisterMessage(-2, (int)MSG.RING_NEW_MSG, ReceivePushRingStateChange);
        MainThread.instance.nguiManager.mainCityAgent.AddClickCallback(SystemManager.SystemEnum.leitaisai, () => UIRingNewMainPanel.Open());
    }
    public void SendGetMyRingInfo(bool openPanel)
    {
        // Only a reply to this request honours the flag; after each successful reply it is
        // cleared, so push-triggered refreshes never open the detail panel.
        m_needOpenMyRingPanel = openPanel;
        Packet pakage = new Packet((int)MSG_RING_NEW.ID_queryMyRingData, (int)MSG.RING_NEW_MSG, new JSONObject());
        MainThread.instance.net.SocketSend(pakage);
    }
    void ReceiveGetMyRingInfoResult(Packet packet)
    {
        int code = packet.jsonObj.getInt("code");
        if (code == 0 && packet.jsonObj.Count() > 0)
        {
            JSONObject jdetail = packet.jsonObj.getJSONObject("content");
            m_ringNewData.ParseMyRingData(jdetail);
            // Re-arms the occupancy timer from the freshly parsed end date before listeners are
            // told about the new state.
            SetMyOccupyTimer();
            if (SetMyRingStateEvent != null)
                SetMyRingStateEvent();
            if (SetMyChallengeTimeEvent != null)
                SetMyChallengeTimeEvent();

            if (m_needOpenMyRingPanel)
            {
                // Counts as empty when either the ring type or the ring number is 0, and in that
                // case only a hint is shown.
                if (m_ringNewData.IsMyRingEmpty())
                    ClientCodeMessage.DefaultHint("ring_myRingIsEmptyTips");
                else
                {
                    // Makes my ring the selected ring, so later refreshes that use
                    // m_curSelectRingData.m_ringNum target it.
                    m_ringNewData.m_curSelectRingData = m_ringNewData.m_myRingData;
                    UIRingNewDetailPanel.Open(m_ringNewData.m_myRingData);
                }
            }
            m_needOpenMyRingPanel = false;
        }
    }

    public void SendBuyPkTime()
    {
        Packet pakage = new Packet((int)MSG_RING_NEW.ID_buyPkTime, (int)MSG.RING_NEW_MSG, new JSONObject());
        MainThread.instance.net.SocketSend(pakage);
    }
    void ReceiveBuyPkTimeResult(Packet packet)
    {
        int code = packet.jsonObj.getInt("code");
        if (code == 0 && packet.jsonObj.Count() > 0)
        {
            JSONObject jdetail = packet.jsonObj.getJSONObject("content");
            // The reply carries the updated limit, remaining and bought counts, which ParsePKTime
            // overwrites before listeners redraw.
            m_ringNewData.ParsePKTime(jdetail);
            ClientCodeMessage.DefaultHint("arena_1_12");
            if (SetMyChallengeTimeEvent != null)
                SetMyChallengeTimeEvent();
        }
    }
    public void SendGetPageRings(int type, int pageNum, bool needOpenPanel)
    {
        // A fresh RingNewDataInfo has type and page 0, so refresh calls made from other handlers
        // before any list has loaded are ignored here.
        if (type == 0 || pageNum == 0)
            return;
        IsOpenListPanel = needOpenPanel;
        Dictionary<string, object> dictionary = new Dictionary<string, object>();
        dictionary.Add("page", pageNum);
        dictionary.Add("gradeId", type);
        Packet pakage = new Packet((int)MSG_RING_NEW.ID_getRingListByPage, (int)MSG.RING_NEW_MSG, new JSONObject(dictionary));
        MainThread.instance.net.SocketSend(pakage);
    }
    void ReceiveGetPageRingsResult(Packet packet)
    {
        int code = packet.jsonObj.getInt("code");
        if (code == 0 && packet.jsonObj.Count() > 0)
        {
            JSONObject jdetail = packet.jsonObj.getJSONObject("content");
            // The previous grade is captured so the panel is told whether the tab changed; for
            // example, going from 2 to 3 passes changeType true.
            int oldtype = m_ringNewData.m_curSelectType;
            m_ringNewData.ParseRingList(jdetail);
            m_ringNewData.OpenRingListPanel(oldtype != m_ringNewData.m_curSelectType, IsOpenListPanel);
            IsOpenListPanel = false;
        }
    }
    public void SendGetRingsQuick(int type)
    {
        Dictionary<string, object> dictionary = new Dictionary<string, object>();
        dictionary.Add("gradeId", type);
        Packet pakage = new Packet((int)MSG_RING_NEW.ID_getRingListByQuick, (int)MSG.RING_NEW_MSG, new JSONObject(dictionary));
        MainThread.instance.net.SocketSend(pakage);
    }
    void ReceiveGetRingsQuickResult(Packet packet)
    {
        int code = packet.jsonObj.getInt("code");
        if (code == 0 && packet.jsonObj.Count() > 0)
        {
            JSONObject jdetail = packet.jsonObj.getJSONObject("content");
            // ParseRingList returns false when gradeId is 0 or the page does not hold PageNumCount
            // rings, and this treats false as no empty ring found.
            if (m_ringNewData.ParseRingList(jdetail))
            {
                m_ringNewData.OpenRingListPanel(false, true);
                // Grade ids are 1-based while config indexes are 0-based, hence the -1; grade 1
                // reads config row 0.
                string ringtype = RingNewConfig.GetRingTypeName(m_ringNewData.m_curSelectType - 1);
                ClientCodeMessage.DefaultHint("ring_hasFindEmptyRing", ringtype);
            }
            else
            {
                string ringtype = RingNewConfig.GetRingTypeName(m_ringNewData.m_curSelectType - 1);
                ClientCodeMessage.DefaultHint("ring_noFindEmptyRing", ringtype);
            }
        }
    }
    public void SendGetRingInfoByNum(int ringNum)
    {
        // Ring number 0 means no ring is selected, so the chained refreshes below skip the detail
        // request in that case.
        if (ringNum == 0)
            return;
        Dictionary<string, object> dictionary = new Dictionary<string, object>();
        dictionary.Add("ringNum", ringNum);
        Packet pakage = new Packet((int)MSG_RING_NEW.ID_queryRingInfoById, (int)MSG.RING_NEW_MSG, new JSONObject(dictionary));
        MainThread.instance.net.SocketSend(pakage);
    }
    void ReceiveGetRingInfoByNumResult(Packet packet)
    {
        int code = packet.jsonObj.getInt("code");
        if (code == 0 && packet.jsonObj.Count() > 0)
        {
            JSONObject jdetail = packet.jsonObj.getJSONObject("content");
            // A new object replaces the selection rather than filling the old one, so panels
            // holding the previous detail keep their copy.
            m_ringNewData.m_curSelectRingData = new RingNewPlayerDetail();
            m_ringNewData.m_curSelectRingData.ParseJsonAll(jdetail);
            UIRingNewDetailPanel.Open(m_ringNewData.m_curSelectRingData);
        }
    }
    public void SendGiveUpRing()
    {
        Packet pakage = new Packet((int)MSG_RING_NEW.ID_giveUpRing, (int)MSG.RING_NEW_MSG, new JSONObject());
        MainThread.instance.net.SocketSend(pakage);
    }
    void ReceiveGiveUpRingResult(Packet packet)
    {
        int code = packet.jsonObj.getInt("code");
        if (code == 0 && packet.jsonObj.Count() > 0)
        {
            JSONObject jdetail = packet.jsonObj.getJSONObject("content");
            int status = jdetail.getInt("status");//1  表示被抢走了
            JSONArray dropitems = jdetail.getJSONArray("dropItems");

            // When the ring was already taken, only a hint is shown and no rewards are granted;
            // the refreshes below still run.
            if (status == (int)GIVEUPRINGSTATUS.BE_ROBED)
            {
                ClientCodeMessage.DefaultHint("ring_leitaibeiqiang");
            }
            else if (status == (int)GIVEUPRINGSTATUS.SUCCESS)
            {
                List<string> getstr = new List<string>();
                for (var i = 0; i < dropitems.length(); i++)
                {
                    JSONObject reward = dropitems.getJSONObject(i);
                    // Each drop becomes an "id|nums" string for the reward panel; an item "A" with
                    // nums 5 becomes "A|5".
                    getstr.Add(reward.getString("id") + "|" + reward.getInt("nums"));
                }
                if (getstr.Count > 0)
                    MainThread.instance.nguiManager.ShowPanel(UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_GETREWARD_NEW), getstr);
                if (setMetalNum != null)
                    setMetalNum();
            }
            // After any successful give-up, three requests refresh my ring, the current page
            // (without reopening it) and the selected ring's detail.
            SendGetMyRingInfo(false);
            SendGetPageRings(m_ringNewData.m_curSelectType, m_ringNewData.m_curSelectPageNum, false);
            SendGetRingInfoByNum(m_ringNewData.m_curSelectRingData.m_ringNum);
        }
        else
        {
            // On an error code, my ring info is not re-requested, but the list and the detail are
            // still refreshed.
            SendGetPageRings(m_ringNewData.m_curSelectType, m_ringNewData.m_curSelectPageNum, false);
            SendGetRingInfoByNum(m_ringNewData.m_curSelectRingData.m_ringNum);
        }
    }
    public void SendChallengeRing(int ringNum, long pkUserId)
    {
        Dictionary<string, object> dictionary = new Dictionary<string, object>();
        dictionary.Add("ringNum", ringNum);
        dictionary.Add("pkUId", pkUserId);
        Packet pakage = new Packet((int)MSG_RING_NEW.ID_challenge, (int)MSG.RING_NEW_MSG, new JSONObject(dictionary));
        MainThread.instance.net.SocketSend(pakage);
    }
    void ReceiveChallengeRingResult(Packet packet)
    {
        int code = packet.jsonObj.getInt("code");
        if (code == 0 && packet.jsonObj.Count() > 0)
        {
            JSONObject jdetail = packet.jsonObj.getJSONObject("content");
            JSONObject enterBattleSceneResult = jdetail.getJSONObject("enterBattleSceneResult");
            // An empty enterBattleSceneResult means no battle started, and the status field gives
            // the reason.
            if (enterBattleSceneResult.length() == 0)
            {
                //挑战失败，刷新面板等待下次挑战
                int status = jdetail.getInt("status");
                // Only these two statuses trigger a hint and a refresh; any other status with no
                // battle does nothing.
                if (status == (int)CHALLENGESTATUS.FAIL_PROTECT || status == (int)CHALLENGESTATUS.FAIL_TAKE)
                {
                    if (status == (int)CHALLENGESTATUS.FAIL_PROTECT)
                        ClientCodeMessage.DefaultHint("ring_leizhuChage");
                    else
                    {
                        string ringtype = RingNewConfig.GetRingTypeName(m_ringNewData.m_curSelectType - 1);
                        ClientCodeMessage.DefaultHint("ring_getSuccess", ringtype);
                    }
                    SendGetMyRingInfo(false);
                    // Passes true here, so the page reply reopens the list panel after the failed
                    // attempt.
                    SendGetPageRings(m_ringNewData.m_curSelectType, m_ringNewData.m_curSelectPageNum, true);
                    SendGetRingInfoByNum(m_ringNewData.m_curSelectRingData.m_ringNum);
                }
            }
            else if (enterBattleSceneResult.length() > 0)
            {
                // Kept in m_summonerData because the battle result that arrives after the fight
                // needs the same opponent roster.
                m_summonerData = SummonerDataParse.ParseBattle(enterBattleSceneResult);
                List<RoleData> left = GameData.instance.summoner.GetBattleRoleData();
                List<RoleData> right = m_summonerData.GetBattleRoleData();
                // Shows the pre-battle screen with my battle roster on the left and the opponent's
                // on the right; its callback loads the play_leitai level.
                RingStart.Open(left, right, 4, () =>
                {
                    MainThread.instance.sceneChange.ChangeLevel("play_leitai", null); //总控制器：开始战斗
                }, RingStart.FightType.None,0,null);           
            }
        }
        else
        {
            SendGetPageRings(m_ringNewData.m_curSelectType, m_ringNewData.m_curSelectPageNum, true);
            SendGetRingInfoByNum(m_ringNewData.m_curSelectRingData.m_ringNum);
        }
    }
    public void SendRingBattleResult(bool success)
    {
        JSONObject json = new JSONObject();
        json.put("isSuccess", success);
        // The opponent is identified from the currently selected ring, so m_curSelectRingData must
        // still be the challenged ring when the battle ends.
        json.put("pkUserId", m_ringNewData.m_curSelectRingData.m_playerId);
        json.put("ringNum", m_ringNewData.m_curSelectRingData.m_ringNum);
        // The same JSON is handed to LevelLogicBattle before it is sent to the server.
        LevelLogicBattle.AddBattleInfo(json);
        Packet pakage = new Packet((int)MSG_RING_NEW.ID_battleRingResult, (int)MSG.RING_NEW_MSG, json);
        MainThread.instance.net.SocketSend(pakage);
    }

    void ReceiveRingBattleResult(Packet packet)
    {
        int code = packet.jsonObj.getInt("code");
        if (code == 0 && packet.jsonObj.Count() > 0)
        {
            JSONObject jdetail = packet.jsonObj.getJSONObject("content");
            bool battleresult = jdetail.getBoolean("success");
            JSONArray dropitems = jdetail.getJSONArray("dropItems");
            // Robbed items are kept apart from normal drops and go into robRewards rather than
            // rewards.
            JSONArray robitems = jdetail.getJSONArray("robItems");

            RingScore.Cxt cxt = new RingScore.Cxt();
            cxt.hideScore = false;
            cxt.scoreOld = default(int);
            cxt.stages = null;
            cxt.addScoreFormat = StrUtil.GetStr("擂台积分(+{0}):");
            cxt.lefts = GameData.instance.summoner.GetBattleList();
            cxt.rights = m_summonerData.GetBattleList();

            if (dropitems.length() > 0)
            {
                RingScore.ItemData item = null;
                for (var i = 0; i < dropitems.length(); i++)
                {
                    JSONObject reward = dropitems.getJSONObject(i);
                    item = new RingScore.ItemData(reward.getString("id"), reward.getInt("nums"));
                    cxt.rewards.Add(item);
                }
            }
            if (robitems.length() > 0)
            {
                RingScore.ItemData item = null;
                for (var i = 0; i < robitems.length(); i++)
                {
                    JSONObject reward = robitems.getJSONObject(i);
                    item = new RingScore.ItemData(reward.getString("id"), reward.getInt("nums"));
                    cxt.robRewards.Add(item);
                }
            }

            cxt.win = battleresult;
            // Runs when the score screen ends and returns to the main city, unless the client is
            // already there or a room change is in progress.
            cxt.onEnd = () =>
            {
                if (MainThread.instance.IsMainCity() || MainThread.instance.roomManager.isChangeing)
                {
                    Debuger.LogError("回城中，不弹出界面");
                    return;
                }
                MainThread.instance.ChangeZhucheng();
            };
            // Requests fresh ring data before the score screen opens, so the occupancy timer and
            // listeners reflect the outcome.
            SendGetMyRingInfo(false);
            RingScore.Open(cxt);
        }
        else if (code == (int)MSG_RETURN_TYPE.MSG_ROOM_MANAGER_SCENE_CHANGE_LOGIC_BATTLE_FORBID)
        {
            if (MainThread.instance.IsMainCity() || MainThread.instance.roomManager.isChangeing)
            {
                Debuger.LogError("回城中，不弹出界面");
                return;
            }
            MainThread.instance.ChangeZhucheng();
        }
    }
    void ReceivePushRingInfoOnLogin(Packet packet)
    {
        int code = packet.jsonObj.getInt("code");
        if (code == 0 && packet.jsonObj.Count() > 0)
        {
            JSONObject jContent = packet.jsonObj.getJSONObject("content");
            // Passing true makes ParsePKTime also read changeStatus and set the arena indicator.
            m_ringNewData.ParseMyRingData(jContent, true);
            SetMyOccupyTimer();
        }
    }
    void ReceivePushRingStateChange(Packet packet)
    {
        int code = packet.jsonObj.getInt("code");
        if (code == 0 && packet.jsonObj.Count() > 0)
        {
            // Here "content" is a plain integer rather than an object; a value above 0 marks new
            // history.
            m_ringNewData.m_hasNewHistoryRecord = packet.jsonObj.getInt("content");
            if (m_ringNewData.HasNewHistory())
            {
                UIArenaIndictorManager.Instance.UpdateRingIndictorState(true);
            }
            else
            {
                UIArenaIndictorManager.Instance.UpdateRingIndictorState(false);
            }
            if (SetMyHistoryStateEvent != null)
                SetMyHistoryStateEvent();
            // The indicator and the history callback always update, but the refresh requests wait
            // until network message setup has finished.
            if (!Global.IsNetMsgInitFinish())
                return;
            UIPanelBase panel = NGUIManager.instance.GetPanel("UIRingNewDetailPanel");
            // The detail is re-fetched only while the detail panel is visible and shows my own
            // ring.
            if (panel != null && panel.gameObject.activeInHierarchy && m_ringNewData.m_curSelectRingData.IsMe())
            {
                SendGetRingInfoByNum(m_ringNewData.m_curSelectRingData.m_ringNum);
            }
            SendGetMyRingInfo(false);
            SendGetPageRings(m_ringNewData.m_curSelectType, m_ringNewData.m_curSelectPageNum, false);
        }
    }
    //删除擂台战报提示
    public void RemoveHistoryRecord()
    {
        // Sets both flags to -1, which makes HasNewHistory false.
        m_ringNewData.m_hasNewHistoryRecord = -1;
        m_ringNewData.m_myStateHasChange = -1;
        UIArenaIndictorManager.Instance.UpdateRingIndictorState(false);
    }

    void SetMyOccupyTimer()
    {
        // Cancels any previous timer first, so at most one occupancy timer is live.
        if (m_timerId > 0)
            Singleton<ServerTimeSynch>.Instance.cannel_timer(ref m_timerId);
        if (m_ringNewData.m_myRingData.m_state != (int)MYRINGSTATE.EMPTY)
            m_timerId = Singleton<ServerTimeSynch>.Instance.register_timer(m_ringNewData.m_myRingData.m_occupyEndDate, m_ringNewData.m_myRingData.m_typePrototype.m_occupyTime * 60 * 60, 1, SetHasNewHistoryRecor);
    }
    /// <summary>
    /// The occupancy timer callback; it ignores its argument and turns the ring indicator on.
    /// </summary>
    public void SetHasNewHistoryRecor(object p)
    {
        m_ringNewData.m_hasNewHistoryRecord = 1;
        UIArenaIndictorManager.Instance.UpdateRingIndictorState(true);
    }

    //获得擂台战报
    public void SendGetBattleHistory()
    {
        Packet pakage = new Packet((int)MSG_RING_NEW.ID_queryHistory, (int)MSG.RING_NEW_MSG, new JSONObject());
        MainThread.instance.net.SocketSend(pakage);
    }
    void ReceiveGetBattleHistoryResult(Packet packet)
    {
        int code = packet.jsonObj.getInt("code");
        if (code == 0 && packet.jsonObj.Count() > 0)
        {
            JSONArray jarray = packet.jsonObj.getJSONArray("content");
            m_ringNewData.ParseBattleRecordList(jarray);
            UIRingNewHistoryPanel.Open(m_ringNewData.m_battleRecords);
        }
    }

    /// <summary>
    /// Clears the session state by cancelling the timer, replacing the data and re-arming the list
    /// flag; the callbacks and m_summonerData are left as they are.
    /// </summary>
    public void Reset()
    {

        if (m_timerId > 0)
            Singleton<ServerTimeSynch>.Instance.cannel_timer(ref m_timerId);
        m_timerId = -1;
        m_ringNewData = new RingNewDataInfo();
        IsOpenListPanel = true;
    }
};
