/*
 * Campaign-level traffic for one server module: the constructor binds a reply handler to each
 * command, and the static or instance senders post requests through Send. Whatever a reply needs
 * but does not carry (the level and callback being entered, the flipped card's index, the swept
 * level and its callback, the chest's node and index) is held in a field between the request and
 * its reply, so a second request sent before that reply replaces it. A won level runs
 * ImplRecriveReward, then the PlayWinAndScore coroutine, then the score screen, whose end callback
 * opens the card flip or returns to the main city.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using NetCore;
using UnityEngine;

/// <summary>
/// Campaign levels on module 7 (MODULE_BARRIER): level progress, entering a level (every level
/// change, the main city's included, waits for its reply), the end-of-level reward, the card-flip
/// reward, sweeps, QTE prize and star chests, and the fail / victory screens that follow.
/// </summary>
public class UILevelAgent
{
    /// <summary>
    /// Used both to register the handlers and in every outgoing Packet, so the replies to these
    /// requests come back to this class's handlers.
    /// </summary>
    const int MODULE = 7;

    /// <summary>
    /// Seconds the last level took, set when its result is reported.
    /// </summary>
    public static float lastPassTime = 0f;
    /// <summary>
    /// Stays at MinValue until the first successful progress reply, so IsNextDay reports true
    /// before that.
    /// </summary>
    static DateTime s_lastProgressDate = DateTime.MinValue;

    /// <summary>
    /// The pending enter request, read and cleared by ReceiveEnterScene.
    /// </summary>
    static string s_enterSceneId;
    static Action s_enterEndAction;
    static string s_giftSceneId;
    /// <summary>
    /// Index of the flipped card, passed with the reply's content to ReceiveInstanceReward.
    /// </summary>
    static byte s_giftIndex;

    /// <summary>
    /// Chosen on the fail screen; shown once the player is back in the main city.
    /// </summary>
    public enFailMessage m_failMsg = enFailMessage.min;
    /// <summary>
    /// Changed only when the progress reply carries these keys; otherwise the earlier values stay.
    /// </summary>
    public int hardCount = 0;
    public int hardTotalCount = 0;

    /// <summary>
    /// m_qteRecord at 0 means nothing to report; m_qtePrize holds gold that ShowQtePrize has not
    /// shown yet.
    /// </summary>
    int m_qteRecord = 0;
    int m_qtePrize = 0;
    /// <summary>
    /// The swept level and the caller's callback, held from SaoDang until ReceiveSaoDang.
    /// </summary>
    Action m_saoDangEnd;
    string m_saoDangLevel;
    /// <summary>
    /// The claimed chest, held until ReceiveStarReward marks it in the record.
    /// </summary>
    string m_starNode;
    int m_starIdx;

    /// <summary>
    /// The handlers are instance methods, so replies reach the instance built here, while the
    /// static senders work without one.
    /// </summary>
    public UILevelAgent()
    {
        NetDispatcher.RegisterMessage(MODULE_BARRIER.COMMAND_GETPROGRESS, MODULE, ReceiveSceneProgress);
        NetDispatcher.RegisterMessage(MODULE_BARRIER.COMMAND_ENTER_BARRIER, MODULE, ReceiveEnterScene);
        NetDispatcher.RegisterMessage(MODULE_BARRIER.COMMAND_OPEN_CHEST, MODULE, ReceiveSceneGift);
        NetDispatcher.RegisterMessage(MODULE_BARRIER.COMMAND_OPENRANDOMREWARD, MODULE, ReceiveSceneGiftType);
        NetDispatcher.RegisterMessage(MODULE_BARRIER.COMMAND_REQUEST_WIPEOUT, MODULE, ReceiveSaoDang);
        NetDispatcher.RegisterMessage(MODULE_BARRIER.COMMAND_REQUEST_QTEPRIZE, MODULE, ReceiveQtePrize);
        NetDispatcher.RegisterMessage(MODULE_BARRIER.COMMAND_OBTAIN_STAR_CHEST, MODULE, ReceiveStarReward);
        NetDispatcher.RegisterMessage(MODULE_BARRIER.COMMAND_DAILYUPDATE, MODULE, ReceiveDailyUpdate);
    }

    static void Send(int cmd, JSONObject json)
    {
        MainThread.instance.net.SocketSend(new Packet(cmd, MODULE, json));
    }

    #region 进度
    public static void SendRequstSceneProgress()
    {
        Send(MODULE_BARRIER.COMMAND_GETPROGRESS, new JSONObject());
    }

    void ReceiveSceneProgress(Packet packet)
    {
        // A failing reply is ignored: the counts, the record and the date stay as they were, so
        // IsNextDay keeps reporting true.
        if (packet.jsonObj.getInt("code") != 0)
            return;
        JSONObject content = packet.jsonObj.getJSONObject("content");
        if (content.has("hardCount"))
            hardCount = content.getInt("hardCount");
        if (content.has("hardTotalCount"))
            hardTotalCount = content.getInt("hardTotalCount");
        // The record is rebuilt from the content first; then the finished flag is set and the date
        // stamped.
        GameData.instance.summoner.battleRecord.InitRecord(content);
        NetMap.s_sendReqDupProgressFinish = true;
        SetLastRequstSceneProgressDate();
    }

    void ReceiveDailyUpdate(Packet packet)
    {
        // The refetch's reply stamps the new date, which turns IsNextDay false again.
        SendRequstSceneProgress();
    }

    public static void SetLastRequstSceneProgressDate()
    {
        s_lastProgressDate = ServerTimeSynch.GetServerTime();
    }

    /// <summary>
    /// True once the server day has changed since the progress was last fetched.
    /// </summary>
    public static bool IsNextDay()
    {
        // Compares calendar dates only: fetched at 23:59 and checked at 00:01 the next day gives
        // true.
        return ServerTimeSynch.GetServerTime().Date != s_lastProgressDate.Date;
    }
    #endregion

    #region 进入关卡
    /// <summary>
    /// The level change starts only when the server allows it (SceneChange.AllowChangeLevel). A
    /// treasure hunt's level is asked for with isSeek 1 (SceneChange.isSeek, set while its
    /// ChangeLevel runs).
    /// </summary>
    public static void SendRequstEnterScene(string sceneId, Action loadEndAction)
    {
        // Stored before sending because ReceiveEnterScene takes the level and the callback from
        // here, not from the reply.
        s_enterSceneId = sceneId;
        s_enterEndAction = loadEndAction;
        JSONObject json = new JSONObject();
        json.put("barrierId", sceneId);
        json.put("isSeek", SceneChange.isSeek);
        Send(MODULE_BARRIER.COMMAND_ENTER_BARRIER, json);
    }

    void ReceiveEnterScene(Packet packet)
    {
        // Taken and cleared first, so a failing reply, or a later reply with no new request,
        // cannot reuse them.
        string sceneId = s_enterSceneId;
        Action endAction = s_enterEndAction;
        s_enterSceneId = null;
        s_enterEndAction = null;
        MapLevelInfo levelInfo = string.IsNullOrEmpty(sceneId) ? null : MapLevelInfo.Get(sceneId);
        int code = packet.jsonObj.getInt("code");
        // A non-zero code and an unknown or missing level both refuse the change; in the second
        // case the hint shows the text for code 0.
        if (code != 0 || levelInfo == null)
        {
            MainThread.instance.sceneChange.NotAllowChangeLevel();
            MainThread.instance.nguiManager.hintPanel.ShowHint(ClientCodeMessage.GetText(code.ToString()), 0);
            return;
        }
        MainThread.instance.sceneChange.AllowChangeLevel(levelInfo, endAction);
    }
    #endregion

    #region 通关奖励
    /// <summary>
    /// Reports the won level (with the picked-up drops); the reply carries the reward.
    /// </summary>
    public static void SendRequestSceneGift(string sceneId, bool canRevive)
    {
        // The level and exp are saved before the reward is applied; the score screen reads them as
        // cxt.oldlv and cxt.oldExp.
        SummonerData summoner = GameData.instance.summoner;
        summoner.lvBeforeReward = (int)summoner.level;
        summoner.expBeforeReward = (int)(long)summoner.exp;
        JSONObject json = new JSONObject();
        // NetSendPickUpItems fills the picked-up drops into json; when it returns false nothing is
        // sent, though the snapshot above is already taken.
        if (!RoleDropManage.NetSendPickUpItems(json))
            return;
        json.put("barrierId", sceneId);
        json.put("star", GameData.instance.levelRoleAgent.GetStarLevel());
        // The pass time goes out truncated to whole seconds, as it does into cxt.time.
        json.put("passTime", (int)lastPassTime);
        json.put("canRevive", canRevive);
        Send(MODULE_BARRIER.COMMAND_OPEN_CHEST, json);
    }

    void ReceiveSceneGift(Packet packet)
    {
        int code = packet.jsonObj.getInt("code");
        // On failure the player gets the hint and returns to the main city with no score screen.
        if (code != 0)
        {
            ClientCodeMessage.DefaultHint(code.ToString());
            MainThread.instance.ChangeZhucheng();
            return;
        }
        ImplRecriveReward(packet.jsonObj.getJSONObject("content"));
    }

    /// <summary>
    /// Applies a level result {barrierId, star, gold, exp, dropItems[{id, nums}], qiyu: the
    /// encounters met, by QIYU_TYPE}: the encounters, the record and stars, then the victory scene
    /// and the score screen; the card flip follows when the level has one.
    /// </summary>
    public void ImplRecriveReward(JSONObject result)
    {
        // A reply without star counts as 3 stars; missing gold or exp counts as 0.
        int star = result.has("star") ? result.getInt("star") : 3;
        int gold = result.has("gold") ? result.getInt("gold") : 0;
        int exp = result.has("exp") ? result.getInt("exp") : 0;
        if (result.has("qiyu"))
            MainThread.instance.nguiManager.qiyuAgent.LevelEndHandle(result.getJSONArray("qiyu"));
        LevelRoleAgent roleAgent = GameData.instance.levelRoleAgent;
        roleAgent.ReceiveSceneReward(gold, exp, star);
        // A negative star still goes through ReceiveSceneReward, but the record is left alone and
        // the player returns to the main city.
        if (star < 0)
        {
            MainThread.instance.ChangeZhucheng();
            return;
        }
        MapLevelInfo levelInfo = LevelLogicManage.instance.GetMapLevelInfo();
        // The reply's barrierId first, else the running level's id, else empty; an empty id skips
        // the record update but still shows the score screen.
        string levelId = result.has("barrierId") ? result.getString("barrierId") : (levelInfo != null ? levelInfo.levelId : string.Empty);
        BattleRecord record = GameData.instance.summoner.battleRecord;
        BattleRecord.Record old = record.GetRecord(levelId);
        if (!string.IsNullOrEmpty(levelId))
        {
            // Enter count becomes 1 on a first clear or the old count plus 1; buy count and reset
            // time are carried over.
            record.UpdateRecord(levelId, star, old != null ? old.enterCount + 1 : 1, old != null ? (int)old.buyCount : 0, old != null ? (int)old.resetTime : 0);
        }
        // The opening level has no score screen: it ends in the character creation.
        if (levelId == LevelLogicFactory.YINDAO)
        {
            return;
        }

        UIPanelLevelScoreNew2.ScoreCxt cxt = new UIPanelLevelScoreNew2.ScoreCxt();
        cxt.star = star;
        cxt.time = (int)lastPassTime;
        cxt.threeStarTime = levelInfo != null ? levelInfo.timePerfect : 0;
        cxt.gold = gold;
        cxt.exp = exp;
        cxt.oldlv = GameData.instance.summoner.lvBeforeReward;
        cxt.oldExp = GameData.instance.summoner.expBeforeReward;
        if (result.has("dropItems"))
        {
            JSONArray drops = result.getJSONArray("dropItems");
            for (int i = 0; i < drops.Count(); i++)
            {
                JSONObject item = drops.getJSONObject(i);
                cxt.dropItems.Add(new UIPanelLevelScoreNew2.ItemData(item.getString("id"), item.getInt("nums")));
            }
        }
        // The card flip follows when the reply carries randomReward, or when the running level is
        // not hard and the level role agent has a room.
        bool hasCards = result.has("randomReward") || (levelInfo != null && !levelInfo.isHard && roleAgent.room != null);
        cxt.end = () =>
        {
            if (hasCards)
                MainThread.instance.nguiManager.ShowPanel(UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_LEVEL_REWARD_NEW), null, false);
            else
                MainThread.instance.ChangeZhucheng();
        };
        // The coroutine runs on RoomRoot.instance, which owns its lifetime.
        RoomRoot.instance.StartCoroutine(PlayWinAndScore(cxt));
    }

    IEnumerator PlayWinAndScore(UIPanelLevelScoreNew2.ScoreCxt cxt)
    {
        MainThread.instance.nguiManager.ClosePanel(UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_GAME_LEVEL));
        // The 0.3 second wait follows closing the level HUD and precedes the set-piece.
        yield return new WaitForSeconds(0.3f);
        GameObject sceneEnd = GetSceneEndPrefab();
        Role player = MainThread.instance.roleManager.battlePlayer;
        // Without an ending object or a player with a controller, the score screen opens right
        // after the 0.3 second wait.
        if (sceneEnd != null && player != null && player.baseController != null)
        {
            HUDRoot.HideHUD();
            GameObject scene = sceneEnd;
            // An ending prefab is cloned and parked at x 30000 under the SceneDestroy cache; a
            // scene object is only activated where it stands.
            if (SceneCameraAwake.EndingGoIsPrefab(sceneEnd.name))
            {
                scene = UnityEngine.Object.Instantiate(sceneEnd) as GameObject;
                scene.transform.parent = PackTool.SceneDestroy.GetDefault().cacheTrans;
                scene.transform.position = Vector3.right * 30000f;
            }
            scene.SetActive(true);
            // A clone of the player's controller object, with RoleController disabled so the clone
            // does not act as a role.
            GameObject mod = UnityEngine.Object.Instantiate(player.baseController.gameObject) as GameObject;
            mod.GetComponent<RoleController>().enabled = false;
            mod.SetActive(true);
            // Placed at the ending camera's origin with zero rotation and unit scale; without a
            // [Camera] child it stays where it was cloned.
            Transform cam = scene.transform.FindChild("[Camera]");
            if (cam != null)
            {
                mod.transform.parent = cam;
                mod.transform.localPosition = Vector3.zero;
                mod.transform.localEulerAngles = Vector3.zero;
                mod.transform.localScale = Vector3.one;
            }
            Transform modelTran = mod.transform.Find("model");
            Animation modAni = modelTran != null ? modelTran.GetComponent<Animation>() : null;
            if (modAni != null)
            {
                SndManage.PlaySndWord(player.prototype.id, SndManage.SndWordType.Win, null);
                RoomRoot.instance.StartCoroutine(PlayVictorAni(modAni));
            }
            // The score screen opens after this fixed 2 seconds, whatever the clip lengths.
            yield return new WaitForSeconds(2.0f);
        }
        UIPanelLevelScoreNew2.Open(cxt);
    }

    /// <summary>
    /// The victory set-piece of the current scene: its ending prefab (or scene object "js_...").
    /// </summary>
    public static GameObject GetSceneEndPrefab()
    {
        SceneCameraAwake cam = SceneCameraAwake.instance;
        if (cam == null)
            return null;
        // m_endingPrefab wins; m_endingPrefab2 is used only when it is null.
        return cam.m_endingPrefab != null ? cam.m_endingPrefab : cam.m_endingPrefab2;
    }

    /// <summary>
    /// Plays the hero's victory clip once, then loops its victory idle.
    /// </summary>
    public static IEnumerator PlayVictorAni(Animation modAni)
    {
        if (modAni == null)
            yield break;
        const string winAni = "victory";
        const string idleAni = "victory_idle";
        // The clip plays once and the coroutine waits its length; without the clip it goes
        // straight to the idle.
        if (modAni[winAni] != null)
        {
            modAni[winAni].wrapMode = WrapMode.Once;
            modAni.Play(winAni);
            yield return new WaitForSeconds(modAni[winAni].length);
        }
        // Checked again because the model can be destroyed during the wait, and a destroyed Unity
        // object compares equal to null.
        if (modAni != null && modAni[idleAni] != null)
        {
            modAni[idleAni].wrapMode = WrapMode.Loop;
            modAni.CrossFade(idleAni);
        }
    }
    #endregion

    #region 翻牌
    public static void SendRequestSceneGiftType(string sceneId, byte type, byte index)
    {
        // Held for ReceiveSceneGiftType, since the reply is matched to the card by this index.
        s_giftSceneId = sceneId;
        s_giftIndex = index;
        JSONObject json = new JSONObject();
        json.put("barrierId", sceneId);
        json.put("type", (int)type);
        json.put("index", (int)index);
        Send(MODULE_BARRIER.COMMAND_OPENRANDOMREWARD, json);
    }

    void ReceiveSceneGiftType(Packet packet)
    {
        if (packet.jsonObj.getInt("code") != 0)
        {
            // On failure only the hint shows; no reward is applied.
            ClientCodeMessage.DefaultHint(packet.jsonObj.getInt("code").ToString());
            return;
        }
        GameData.instance.levelRoleAgent.ReceiveInstanceReward(packet.jsonObj.getJSONObject("content"), s_giftIndex);
    }
    #endregion

    #region 失败
    /// <summary>
    /// The lost level's end: the level HUD closes and the fail screen opens.
    /// </summary>
    public IEnumerator EndProgressFail()
    {
        // Cleared so that advice chosen after an earlier loss is not shown for this one.
        m_failMsg = enFailMessage.min;
        yield return new WaitForSeconds(1.0f);
        MainThread.instance.nguiManager.ClosePanel(UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_GAME_LEVEL));
        // The game is paused with animations kept running, unless it is already paused.
        if (!MainTime.instance.IsGamePause()) { MainTime.instance.SetGamePauseButAni(); }
        UIPanelLevelFailNew.Open(UIPanelLevelFailNew.enShowType.failBtn);
    }

    /// <summary>
    /// Back in the main city: opens the screen of the advice picked on the fail screen. True when
    /// one was opened.
    /// </summary>
    public bool ShowMaincityWnd()
    {
        // Read and cleared before the lookup, so the advice opens at most once even when
        // FailMsg.Get finds nothing.
        enFailMessage type = m_failMsg;
        m_failMsg = enFailMessage.min;
        if (type == enFailMessage.min)
            return false;
        FailMsg msg = FailMsg.Get(type);
        if (msg == null)
            return false;
        msg.Show();
        return true;
    }
    #endregion

    #region 扫荡
    /// <summary>
    /// Sweeps a cleared level once, or as many times as it allows (MapLevelInfo.SaoDangCount) with
    /// isMulti; the rewards are shown, then onEnd runs.
    /// </summary>
    public void SaoDang(string levelId, bool isMulti, Action onEnd)
    {
        MapLevelInfo info = MapLevelInfo.Get(levelId);
        // One sweep unless isMulti and the level is known; then SaoDangCount, at least 1: a count
        // of 0 sends 1, a count of 5 sends 5.
        int count = 1;
        if (isMulti && info != null)
            count = Mathf.Max(1, info.SaoDangCount);
        SummonerData summoner = GameData.instance.summoner;
        // Same snapshot as in SendRequestSceneGift, taken before the reply's rewards arrive.
        summoner.lvBeforeReward = (int)summoner.level;
        summoner.expBeforeReward = (int)(long)summoner.exp;
        m_saoDangLevel = levelId;
        m_saoDangEnd = onEnd;
        JSONObject json = new JSONObject();
        json.put("barrierId", levelId);
        json.put("time", count);
        Send(MODULE_BARRIER.COMMAND_REQUEST_WIPEOUT, json);
    }

    /// <summary>
    /// Reply content: {time, rewards[{gold, exp, dropItems[{id, nums}]}]}, one entry a sweep.
    /// </summary>
    void ReceiveSaoDang(Packet packet)
    {
        int code = packet.jsonObj.getInt("code");
        // On failure m_saoDangEnd is kept and onEnd is not called.
        if (code != 0)
        {
            ClientCodeMessage.DefaultHint(code.ToString());
            return;
        }
        JSONObject content = packet.jsonObj.getJSONObject("content");
        if (content.has("qiyu"))
            MainThread.instance.nguiManager.qiyuAgent.LevelEndHandle(content.getJSONArray("qiyu"));
        List<LevelRewardInfo> list = new List<LevelRewardInfo>();
        // A reply without rewards gives an empty list: no reward panel and no change to the enter
        // count.
        JSONArray rewards = content.has("rewards") ? content.getJSONArray("rewards") : new JSONArray();
        for (int i = 0; i < rewards.Count(); i++)
        {
            JSONObject r = rewards.getJSONObject(i);
            LevelRewardInfo info = new LevelRewardInfo();
            info.gold = r.has("gold") ? r.getInt("gold") : 0;
            info.exp = r.has("exp") ? r.getInt("exp") : 0;
            if (r.has("dropItems"))
            {
                JSONArray drops = r.getJSONArray("dropItems");
                for (int j = 0; j < drops.Count(); j++)
                {
                    LevelRewardItem item = new LevelRewardItem();
                    item.itemId = drops.getJSONObject(j).getString("id");
                    item.num = drops.getJSONObject(j).getInt("nums");
                    info.items.Add(item);
                }
            }
            list.Add(info);
        }
        BattleRecord record = GameData.instance.summoner.battleRecord;
        BattleRecord.Record old = record.GetRecord(m_saoDangLevel);
        if (old != null)
        {
            // The enter count grows by the number of reward entries: 2 entries and 3 sweeps give
            // 5; star, buy count and reset time stay.
            record.UpdateRecord(m_saoDangLevel, old.star, old.enterCount + list.Count, old.buyCount, old.resetTime);
        }
        if (list.Count > 0)
            UIPanelSaoDang.Open(list);
        // The level select panel is refreshed only when it is open.
        UIPanelLevelSelectNew panel = NGUIManager.instance.GetPanel(UIPanelName.PanelNameType.PANEL_LEVEL_SELECT_NEW) as UIPanelLevelSelectNew;
        if (panel != null && panel.gameObject.activeInHierarchy)
            panel.UpdataSaoDangInfo();
        // Cleared before the call, so a SaoDang started inside the callback keeps its own
        // callback.
        Action end = m_saoDangEnd;
        m_saoDangEnd = null;
        if (end != null)
            end();
    }
    #endregion

    #region QTE
    /// <summary>
    /// The QTE score (1..100) of this level, reported with SendQteRewardRequire.
    /// </summary>
    public void SetQteRecord(int record)
    {
        m_qteRecord = record;
    }

    public void SendQteRewardRequire()
    {
        // Without a score nothing is sent; the score is cleared on sending, so each level reports
        // once.
        if (m_qteRecord <= 0)
            return;
        JSONObject json = new JSONObject();
        json.put("barrierId", LevelLogicManage.instance.GetMapLevelInfo().levelId);
        json.put("record", m_qteRecord);
        m_qteRecord = 0;
        Send(MODULE_BARRIER.COMMAND_REQUEST_QTEPRIZE, json);
    }

    void ReceiveQtePrize(Packet packet)
    {
        if (packet.jsonObj.getInt("code") != 0)
            return;
        JSONObject content = packet.jsonObj.getJSONObject("content");
        // Missing gold leaves 0, which ShowQtePrize treats as nothing to show.
        m_qtePrize = content.has("gold") ? content.getInt("gold") : 0;
    }

    /// <summary>
    /// Shows the gold the last QTE earned, once.
    /// </summary>
    public void ShowQtePrize()
    {
        // Shown once: the prize is cleared after the hint.
        if (m_qtePrize <= 0)
            return;
        MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("QTE奖励金币+{0}", m_qtePrize), 0);
        m_qtePrize = 0;
    }
    #endregion

    #region 星级宝箱
    /// <summary>
    /// Claims star chest idx of a map node.
    /// </summary>
    public void SendStarReward(string nodeId, int idx, int type)
    {
        m_starNode = nodeId;
        m_starIdx = idx;
        JSONObject json = new JSONObject();
        json.put("nodeId", nodeId);
        json.put("index", idx);
        json.put("type", type);
        Send(MODULE_BARRIER.COMMAND_OBTAIN_STAR_CHEST, json);
    }

    void ReceiveStarReward(Packet packet)
    {
        int code = packet.jsonObj.getInt("code");
        if (code != 0)
        {
            ClientCodeMessage.DefaultHint(code.ToString());
            return;
        }
        // Marks the stored node and index as claimed, then refreshes the chest panel before the
        // success hint.
        GameData.instance.summoner.battleRecord.UpdateNodeStar(m_starNode, m_starIdx);
        UIPanelLevelBox.Fresh();
        MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("领取成功"), 0);
    }
    #endregion
}
