/*
 * Keeps the client's copy of the player's arena state and exchanges it with the server. Each
 * public Send method posts a Packet whose first two numbers match a handler registered in the
 * constructor. Each handler checks the reply's code, rebuilds the fields through ParseRingInfo,
 * then opens or refreshes RingMain and RingMy, which read those fields directly. freshSendRingInfo
 * and checkNeedOpenMySendRingInfo carry intent from SendRingInfo to OnRingInfo. mSummonerData,
 * filled when a challenge finds an opponent, is read again when that fight is reported, and a
 * timer callback asks for fresh info once a defence has expired.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using NetCore;
public class RingAgent
{
    /// <summary>
    /// Server status integers are cast straight to this enum, so the order of the first four values
    /// must line up with the server's codes; max is the start value and means no ring info has been
    /// parsed yet.
    /// </summary>
    public enum State
    {
        unRing,//未守擂
        ring,//守擂(守擂 未确定成败)
        lost,//失败
        win,//成功
        max,
    }

    public int mPkCount;//当前挑战次数
    public int mGrade;//擂主等级
    public int mHaveBuyTime;// 已经购买的次数
    public DateTime mRingFinishTime;//守擂的结束时间
    public int mRingDuration;//守擂时间(分钟)
    public int mScore;//积分
    public List<string> mBattleHeros = new List<string>();//上阵英雄
    public List<Record> mRecords = new List<Record>();
    public SummonerData mSummonerData = null;
    public State mState = State.max;
    /// <summary>
    /// Set by SendRingInfo and cleared in OnRingInfo; while true, the timer and RingMy.Update send
    /// no further refresh request, and the reply only redraws open panels instead of opening
    /// RingMain.
    /// </summary>
    public bool freshSendRingInfo = false;//是否需要刷新乱斗主页
    /// <summary>
    /// Asks OnRingInfo to also open RingMy, which it does only when the parsed state is not unRing.
    /// </summary>
    public bool checkNeedOpenMySendRingInfo = false;
    public RingAgent()
    {
        NetDispatcher.RegisterMessage(-1, 42, OnLoginRingInfo);
        NetDispatcher.RegisterMessage(-2, 42, OnRingLost);

        NetDispatcher.RegisterMessage(1, 42, OnRingInfo);
        NetDispatcher.RegisterMessage(5, 42, OnSetHeros);
        NetDispatcher.RegisterMessage(6, 42, OnChallenge);
        NetDispatcher.RegisterMessage(7, 42, OnChallengeFinish);

        NetDispatcher.RegisterMessage(4, 42, OnRingFinish);
        NetDispatcher.RegisterMessage(3, 42, OnGiveUpRing);
        NetDispatcher.RegisterMessage(2, 42, OnBuyTime);
        // The callback does nothing during a room change or outside the main city; otherwise, once
        // a defence's finish time is past and no refresh is pending, it requests refreshed info so
        // the result reaches the panels.
        Singleton<ServerTimeSynch>.Instance.register_timer(1, int.MaxValue, p =>
        {
            if (MainThread.instance.roomManager.isChangeing) return;
            if (!MainThread.instance.IsMainCity())
            {
                return;
            }

            if (mState == State.ring && !freshSendRingInfo)
            {
                if ((mRingFinishTime - ServerTimeSynch.GetServerTime()).TotalSeconds < 0)
                {
                    SendRingInfo(true);
                }
            }
        }, null);
    }
    /// <summary>
    /// Builds one defence log entry from a pkLogs element; lastTime is converted from Java ticks,
    /// and status 0 maps to win false while any other value maps to true.
    /// </summary>
    Record ParseRecord(JSONObject json)
    {
        Record record = new Record();
        record.fight = json.getInt("fight");
        record.grade = json.getInt("grade");
        record.iconId = json.getString("iconId");
        record.ringTime = UIHelper.JavaTicks2DateTime(json.getLong("lastTime"));
        record.level = json.getInt("level");
        record.name = json.getString("name");
        record.id = json.getLong("pkUserId");
        record.rewardId = json.getString("rewardId");
        record.score = json.getInt("score");
        record.win = json.getInt("status") == 0 ? false : true;
        return record;
    }
    /// <summary>
    /// Replaces every field from a server ring-info object, so any reply carrying that shape can be
    /// passed here.
    /// </summary>
    void ParseRingInfo(JSONObject json)
    {
        // The hero list is rebuilt so index 0 is the main hero (currentHero) and the rest come
        // from secondHeroId, the same layout SendSetHeros sends.
        mBattleHeros.Clear();
        string heroId = json.getString("currentHero");
        if (!string.IsNullOrEmpty(heroId)) mBattleHeros.Add(heroId);
        JSONArray secondHeroIds = json.getJSONArray("secondHeroId");
        // If reserve heroes arrive without a main hero, only an error is logged and none of them
        // is added, leaving the list empty.
        if (secondHeroIds.Count() != 0 && mBattleHeros.Count == 0) Debug.LogError("主战英雄不存在，而主战英雄存在");
        else
        {
            for (int i = 0; i < secondHeroIds.Count(); i++)
            {
                heroId = secondHeroIds.getString(i);
                if (string.IsNullOrEmpty(heroId)) Debug.LogError("备战英雄取到空");
                else mBattleHeros.Add(heroId);
            }
        }
        mRecords.Clear();
        JSONArray pkLogs = json.getJSONArray("pkLogs");
        for (int i = 0; i < pkLogs.Count(); i++) mRecords.Add(ParseRecord(pkLogs.getJSONObject(i)));
        mPkCount = json.getInt("canPKTime");
        mGrade = json.getInt("grade");
        mHaveBuyTime = json.getInt("haveBuyTime");
        mRingFinishTime = UIHelper.JavaTicks2DateTime(json.getLong("ocupyEndTime"));
        mRingDuration = json.getInt("ocupyTimeBeforePKFailure");
        mScore = json.getInt("score");
        // The cast relies on the enum order; e.g. a status of 1 becomes State.ring.
        mState = (State)json.getInt("status");
        // The indicator is on only for win or lost, the same states that show the reward tip in
        // both panels and allow SendRingFinish from RingMy.
        if (mState == State.win || mState == State.lost)
        {
            UIArenaIndictorManager.Instance.UpdateRingIndictorState(true);
        }
        else
        {
            UIArenaIndictorManager.Instance.UpdateRingIndictorState(false);
        }

    }
    void OnLoginRingInfo(Packet packet)
    {
        int code = packet.jsonObj.getInt("code");
        // Login push: a nonzero code leaves the state untouched, and no panel is opened or
        // refreshed here.
        if (code != 0) return;
        JSONObject content = packet.jsonObj.getJSONObject("content");
        ParseRingInfo(content);
    }
    /// <summary>
    /// 可能放弃守擂 时间到
    /// </summary>
    /// <param name="packet"></param>
    void OnRingLost(Packet packet)
    {
        // max means no ring info has arrived yet, so the notice is ignored silently; in ring state
        // a refresh is requested rather than changing mState locally.
        if (mState == State.max) { return; }
        if (mState != State.ring)
        {
            Debug.LogError("没有在守擂中也接受到守擂失败的状态");
            return;
        }
        SendRingInfo(true);
    }
    /// <summary>
    /// 请求主界面信息
    /// </summary>
    public void SendRingInfo(bool fresh = false, bool checkNeedOpenMy = false)
    {
        Debug.Log("发送擂台赛主界面请求");
        // Both flags are stored before sending because the reply handler reads them; a second call
        // before the reply overwrites them.
        this.freshSendRingInfo = fresh;
        this.checkNeedOpenMySendRingInfo = checkNeedOpenMy;
        JSONObject json = new JSONObject();
        MainThread.instance.net.SocketSend(new Packet(1, 42, json));
    }
    void OnRingInfo(Packet packet)
    {
        Debug.Log("接收擂台赛主界面请求");
        int code = packet.jsonObj.getInt("code");
        if (code != 0) return;
        JSONObject content = packet.jsonObj.getJSONObject("content");
        ParseRingInfo(content);
        // A plain request opens RingMain; a refresh request only redraws whichever of RingMain and
        // RingMy is currently active.
        if (!freshSendRingInfo)
        {
            RingMain.Open();
            if (checkNeedOpenMySendRingInfo && mState != State.unRing)
                RingMy.Open();
        }
        else
        {
            RingMain.Fresh();
            RingMy.Fresh();
        }
        this.freshSendRingInfo = false;
        this.checkNeedOpenMySendRingInfo = false;

    }
    /// <summary>
    /// 上阵英雄，第一个英雄是主英雄
    /// </summary>
    public void SendSetHeros()
    {
        // An empty list is refused because index 0 is sent as the main hero; e.g. list [a, b, c]
        // sends currentHeroId a and secondHeroIds [b, c].
        if (mBattleHeros.Count == 0)
        {
            Debug.LogError("上阵英雄不能为空");
            return;
        }
        JSONObject json = new JSONObject();
        json.put("currentHeroId", mBattleHeros[0]);
        JSONArray secondHeroIds = new JSONArray();
        json.put("secondHeroIds", secondHeroIds);
        for (int i = 1; i < mBattleHeros.Count; i++) secondHeroIds.put(mBattleHeros[i]);
        MainThread.instance.net.SocketSend(new Packet(5, 42, json));
    }
    void OnSetHeros(Packet packet)
    {
        int code = packet.jsonObj.getInt("code");
        // RingMain is refreshed on failure too, so the panel redraws from the agent's current
        // list.
        if (code != 0) { RingMain.Fresh(); return; }
        JSONObject content = packet.jsonObj.getJSONObject("content");
        ParseRingInfo(content);
        RingMain.Fresh();

    }
    public void SendChallenge()
    {
        MainThread.instance.net.SocketSend(new Packet(6, 42));
    }
    void OnChallenge(Packet packet)
    {
        int code = packet.jsonObj.getInt("code");
        if (code != 0) return;
        JSONObject content = packet.jsonObj.getJSONObject("content");
        // haveTarget false means no opponent was matched and the reply carries ring info making
        // the player the defender; true carries the opponent's battle data.
        bool haveTarget = content.getBoolean("haveTarget");
        if (!haveTarget)
        {
            ParseRingInfo(content.getJSONObject("ringInfoVO"));
            NGUIManager.instance.hintPanel.ShowHint(StrUtil.GetStr("没有匹配到对手，自动成为擂主"));
            RingMain.Fresh();
            RingMy.Open();
        }
        else
        {
            JSONObject enterScene = content.getJSONObject("enterBattleSceneResult");
            // mSummonerData must stay set until the fight is reported: SendChallengeFinish reads
            // its id and OnChallengeFinish reads its battle list.
            mSummonerData = SummonerDataParse.ParseBattle(enterScene);
            SummonerData my = GameData.instance.summoner;
            var myRoles = new List<RoleData>();
            var enemyRoles = new List<RoleData>();
            // Own roles follow mBattleHeros order and are looked up on the local summoner; enemy
            // roles come from the parsed opponent.
            foreach (var id in mBattleHeros)
            {
                myRoles.Add(my.GetRoleData(id));
            }
            foreach (var id in mSummonerData.GetBattleList())
            {
                enemyRoles.Add(mSummonerData.GetRoleData(id));
            }
            // The change to the arena scene runs as RingStart's completion callback.
            RingStart.Open(myRoles, enemyRoles, 4, () => { MainThread.instance.sceneChange.ChangeLevel("play_leitai", null); });
        }

    }

    public void SendChallengeFinish(bool win)
    {
        JSONObject json = new JSONObject();
        json.put("isSuccess", win);
        // Precondition: an earlier OnChallenge must have found a target, since this reads
        // mSummonerData.
        json.put("pkUserId", mSummonerData.id.dbid);
        LevelLogicBattle.AddBattleInfo(json);
        MainThread.instance.net.SocketSend(new Packet(7, 42, json));
    }
    void OnChallengeFinish(Packet packet)
    {
        int code = packet.jsonObj.getInt("code");
        if (code != 0) return;
        // The result context is filled partly before ParseRingInfo, so scoreOld keeps the score
        // from before this fight while mScore then holds the new total; hero lists are copied so
        // later changes do not alter the result screen.
        RingScore.Cxt cxt = new RingScore.Cxt();
        cxt.hideScore = false;
        cxt.scoreOld = mScore;
        cxt.stages = RingConfig.GetGradeScore();
        cxt.addScoreFormat = StrUtil.GetStr("擂台积分(+{0}):");
        cxt.lefts = new List<string>(mBattleHeros);
        cxt.rights = new List<string>(mSummonerData.GetBattleList());

        JSONObject content = packet.jsonObj.getJSONObject("content");
        ParseRingInfo(content.getJSONObject("ringInfoVO"));
        string rewardId = content.getString("rewardId");
        int score = content.getInt("score");
        bool success = content.getBoolean("success");

        cxt.scoreAdd = score;
        cxt.rewardId = rewardId;
        cxt.win = success;
        // After the result screen, the player returns to the main city unless already there or in
        // a room change.
        cxt.onEnd = () =>
        {
            if (MainThread.instance.IsMainCity() || MainThread.instance.roomManager.isChangeing)
            {
                Debuger.LogError("回城中，不弹出界面");
                return;
            }
            MainThread.instance.ChangeZhucheng();
        };
        RingScore.Open(cxt);
    }
    public void SendRingFinish()
    {
        MainThread.instance.net.SocketSend(new Packet(4, 42));
    }
    void OnRingFinish(Packet packet)
    {
        //关闭我的界面，主界面上擂主挂掉
        int code = packet.jsonObj.getInt("code");
        if (code != 0) return;
        JSONObject content = packet.jsonObj.getJSONObject("content");
        // Parsed state replaces the finished defence; RingMy is closed and RingMain redrawn before
        // any reward panel is shown.
        ParseRingInfo(content);
        RingMain.Fresh();
        RingMy.Close();
        string rewardId = content.getString("rewardId");
        // The reward panel and cheer sound appear only when the reply names a reward.
        if (!string.IsNullOrEmpty(rewardId))
        {

            MainThread.instance.nguiManager.ShowPanel(UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_GETREWARD_NEW), rewardId);
            SndManage.PlayUISnd(SndManage.UISndType.ui_cheer);

        }
        else
        {
            Debuger.LogError("没有奖励");
        }

    }
    /// <summary>
    /// 放弃守擂
    /// </summary>
    public void SendGiveUpRing()
    {
        // Giving up is sent only while defending; the reply refreshes both panels through
        // OnGiveUpRing.
        if (mState != State.ring) { Debuger.LogError("不在守擂中 放弃守擂？？？"); return; }
        MainThread.instance.net.SocketSend(new Packet(3, 42));
    }
    void OnGiveUpRing(Packet packet)
    {
        int code = packet.jsonObj.getInt("code");
        if (code != 0) return;
        JSONObject content = packet.jsonObj.getJSONObject("content");
        ParseRingInfo(content);
        RingMain.Fresh();
        RingMy.Fresh();
    }
    public void SendBuyTime()
    {
        MainThread.instance.net.SocketSend(new Packet(2, 42));
    }
    void OnBuyTime(Packet packet)
    {
        int code = packet.jsonObj.getInt("code");
        if (code != 0)
        {
            RingMain.Fresh();
            return;
        }
        // A successful purchase is counted locally, and content here is a bare integer holding the
        // new challenge count, so only these two fields change.
        mHaveBuyTime++;
        mPkCount = packet.jsonObj.getInt("content");
        RingMain.Fresh();
    }
    /// <summary>
    /// 记录
    /// </summary>
    public class Record
    {
        public int fight;
        public int grade;
        public string iconId;
        public DateTime ringTime;
        public int level;
        public string name;
        public long id;
        public string rewardId;
        public int score;
        public bool win;
    }
}
