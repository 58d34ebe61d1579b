/*
 * Carries the cross-server fight feature over the socket, with every message under module 57, and
 * turns the server replies into panels, scene changes and the score screen. The constructor
 * registers one handler per command id with NetDispatcher. It also hooks SendCrossInfo to the
 * main-city CrossFight click. Each Send method posts a small JSON body, and the matching Recive
 * handler acts only when the reply's "code" is 0. lastSummonerData is set by the fight-start reply
 * and read by SendOverFight and ReciveOverFight, so command 3 must answer before command 4 is
 * used. The static isClick flag, together with the module condition and time frame, decides
 * whether the cross-fight indicator is shown.
 */
using System;
using System.Collections.Generic;
using NetCore;

public class CrossFightAgent
    {
    #region 刷新购买次数回调

    // 发送刷新购买次数给使用库
    public delegate void UpdataBuyTime(int can, int allbuy);
    /// <summary>
    /// Invoked by ReciveBuyTime with the remaining fight count and the bought count; while it is
    /// null the buy reply updates nothing.
    /// </summary>
    public UpdataBuyTime ReCallUpdataTime;
    #endregion

    /// <summary>
    /// 当前对手的数据
    /// </summary>
    public SummonerData lastSummonerData;

    #region 构造和数据初始化

    /// <summary>
    /// 构造方法，注册各个协议
    /// </summary>
    public CrossFightAgent()
    {
        // 1).打开跨服主面板的击入.
        RegisterAgreement(1, ReciveCrossPanelInfo);
        // 2).购买次数.
        RegisterAgreement(2, ReciveBuyTime);
        // 3).准备战斗，跳转到战斗场景.
        RegisterAgreement(3, ReciveToFight);
        // 4).结束战斗.
        RegisterAgreement(4, ReciveOverFight);
        // 5).历史记录.
        RegisterAgreement(5, ReciveHistory);
        // 8).上阵战斗.
        RegisterAgreement(8, ReciveCrossPos);
        // 推送位置改变.
        RegisterAgreement(-1, RecivePushChagePos);
        // 7).得到对手信息.
        RegisterAgreement(7, ReciveFriendInfo);
        // Clicking the CrossFight entry in the main city sends command 1, whose reply opens the
        // panel; MainThread and its nguiManager must already exist when this agent is constructed.
        MainThread.instance.nguiManager.mainCityAgent.AddClickCallback(SystemManager.SystemEnum.CrossFight, SendCrossInfo);
    }

    #endregion

    #region 清楚跳转数据
    /// <summary>
    /// Static, so shared by every instance; while true the indicator methods below hide the
    /// indicator, and in this code only Reset clears it.
    /// </summary>
    public static bool isClick = false;
    #endregion

    /// <summary>
    /// 发送消息
    /// </summary>
    /// <param name="cmd_id"></param>
    /// <param name="msg"></param>
    public void SendSocketMsg(int cmd_id, JSONObject msg)
    {
        // The module id 57 matches the one used in RegisterAgreement, so the server's replies
        // route back to this agent's handlers.
        MainThread.instance.net.SocketSend(new Packet(cmd_id, 57, msg));
    }

    public void Reset()
    {
        isClick = false;
    }


    /// <summary>
    /// 注册协议
    /// </summary>
    /// <param name="modle"></param>
    /// <param name="msg_callback"></param>
    private void RegisterAgreement(int modle, NetDispatcher.OnMessage msg_callback)
    {
        // Keys the callback by the pair (command id, 57); command -1 is used for the server-pushed
        // position change.
        Singleton<NetDispatcher>.Instance.registerMessage(modle, 57, msg_callback);
    }


    #region 1).打开跨服主面板的事件
    /// <summary>
    /// 得到跨服战主面板数据事件
    /// </summary>
    public void SendCrossInfo()
    {
        JSONObject json = new JSONObject();

        SendSocketMsg(1, json);
    }


    /// <summary>
    /// 1).打开跨服主面板的击入.
    ///     a.接收服务端反馈的对战次数,当前排名,距离下一位的积分差,积分.
    ///     b.接收服务端反馈的前十名的玩家.
    /// </summary>
    /// <param name="pack"></param>
    private void ReciveCrossPanelInfo(Packet pack)
    {
        // Replies with a non-zero code are ignored, and no panel opens.
        int code = pack.jsonObj.getInt("code");
        if (code == 0)
        {
            JSONObject content = pack.jsonObj.getJSONObject("content");

            //a.
            UIPanelCross.CrossInfo info = new UIPanelCross.CrossInfo();
            info.canFightTime = content.getInt("canPKTime");
            info.allredeayBuyTime = content.getInt("haveBuyTime");
            info.rankNum = content.getInt("rankMySelf");
            info.scoreNum = content.getInt("scoreSelf");

            //b.
            JSONArray infoListArr = content.getJSONArray("rankBeforeList");
            // Entries are kept in the order the server sends them; the panel gets them as
            // rankInfoList.
            for (int i = 0; i < infoListArr.Count(); i++)
            {
                UIPanelCross.RankHeroInfo infoRank = new UIPanelCross.RankHeroInfo();
                JSONObject infoObj = infoListArr.getJSONObject(i);
                infoRank.playId = infoObj.getString("uuid");
                infoRank.playName = infoObj.getString("name");
                infoRank.rankNum = infoObj.getInt("ranking");
                infoRank.scoreNum = infoObj.getInt("score");
                infoRank.headId = infoObj.getString("icon");
                infoRank.fightNum = infoObj.getString("fight");
                infoRank.serveId = infoObj.getInt("serverId");
                // Resolved from the login area list; an id not found there gives an empty string.
                infoRank.serveName = GetServeName(infoRank.serveId);
                if (!info.rankInfoList.Contains(infoRank))
                {
                    info.rankInfoList.Add(infoRank);
                }
            }

            // The filled CrossInfo is the panel's open parameter.
            MainThread.instance.nguiManager.ShowPanel("CrossFight", info);
        }

    }

    #endregion


    #region 2).购买次数.
    /// <summary>
    /// 发送购买战斗次数的消息事件
    /// </summary>
    public void SendBuyCount()
    {
        JSONObject json = new JSONObject();

        SendSocketMsg(2, json);
    }

    /// <summary>
    /// 2).购买次数.
    ///     a.接收服务端反馈，可以战斗次数，已经购买的次数.
    ///     b.调用本地处理的事件，刷新数据.
    /// </summary>
    /// <param name="pack"></param>
    private void ReciveBuyTime(Packet pack)
    {
        int code = pack.jsonObj.getInt("code");
        if (code == 0)
        {
            // Both counts come straight from the server and are passed on unchanged.
            JSONObject content = pack.jsonObj.getJSONObject("content");

            int canTime = content.getInt("canPKTime");
            int allredyBug = content.getInt("haveBuyTime");

            if (ReCallUpdataTime != null)
            {
                ReCallUpdataTime.Invoke(canTime, allredyBug);
            }

        }
    }
    #endregion



    #region 5).历史记录.
    /// <summary>
    /// 弹跳出历史记录的面板
    /// </summary>
    public void SendHistory()
    {
        JSONObject json = new JSONObject();

        SendSocketMsg(5, json);
    }

    /// <summary>
    /// 5).历史记录.
    ///     a.接收服务端反馈的历史记录.
    ///     b.弹出下一面板.
    /// </summary>
    /// <param name="pack"></param>
    private void ReciveHistory(Packet pack)
    {
        int code = pack.jsonObj.getInt("code");
        if (code == 0)
        {
            // For this command "content" is an array of records, not an object.
            JSONArray contentListArr = pack.jsonObj.getJSONArray("content");
            List<UICrossRecordPanel.HistoryLong> datas = new List<UICrossRecordPanel.HistoryLong>();
            for (int i = 0; i < contentListArr.Count(); i++)
            {
                JSONObject contentObj = contentListArr.getJSONObject(i);

                UICrossRecordPanel.HistoryLong data = new UICrossRecordPanel.HistoryLong();
                data.isAttack = contentObj.getBoolean("beAttack");
                // Converted from the server's long timestamp by UIHelper so the panel can subtract
                // it from server time.
                data.lastData = UIHelper.JavaTicks2DateTime(contentObj.getLong("lastDate"));
                data.headIcon = contentObj.getString("icon");
                data.levelNum = contentObj.getString("level");
                data.parterId = contentObj.getString("parterId");
                data.parterName = contentObj.getString("parterName");
                data.isSucce = contentObj.getBoolean("success");
                int id = contentObj.getInt("serverID");
                // The same lookup as for the ranking list, so an unknown server id shows an empty
                // name.
                data.serveName = GetServeName(id);

                if (!datas.Contains(data))
                {
                    datas.Add(data);
                }
            }

            // 数据按照时间进行排序
            datas.Sort(ComparisonShort);

            // The list reaches the panel already sorted newest first.
            MainThread.instance.nguiManager.ShowPanel("CrossFightHistory", datas);
        }
    }

    /// <summary>
    /// 按照时间进行排序的规则
    /// </summary>
    /// <param name="infoOne"></param>
    /// <param name="infoTwo"></param>
    /// <returns></returns>
    private int ComparisonShort(UICrossRecordPanel.HistoryLong infoOne, UICrossRecordPanel.HistoryLong infoTwo)
    {
        // Descending by time: entries dated 10:00 and 09:00 compare as -1, so 10:00 comes first.
        if (infoOne.lastData > infoTwo.lastData)
        {
            return -1;
        }
        if (infoOne.lastData < infoTwo.lastData)
        {
            return 1;
        }
        // Equal times return 0; List.Sort is unstable, so such entries may end up in either order.
        UnityEngine.Debug.Log("怎么出现两个时间一样的！！");
        return 0;
    }
    #endregion


    #region 3).准备战斗，跳转到战斗场景.
    /// <summary>
    /// 发送准备战斗的消息事件
    /// </summary>
    public void SendToFight()
    {
        JSONObject json = new JSONObject();

        SendSocketMsg(3, json);
    }

    /// <summary>
    /// 3).准备战斗，跳转到战斗场景.
    ///     a.接收服务端反馈的玩家基础信息.
    ///     b.弹出下一面板.
    /// </summary>
    /// <param name="pack"></param>
    private void ReciveToFight(Packet pack)
    {
        int code = pack.jsonObj.getInt("code");
        if (code == 0)
        {
            JSONObject content = pack.jsonObj.getJSONObject("content");
            // Passed to RingStart along with the opponent data.
            int serverId = content.getInt("serverId");
            // Kept for the rest of the fight: SendOverFight reads its id and ReciveOverFight reads
            // its battle list.
            lastSummonerData = SummonerDataParse.ParseBattle(content.getJSONObject("battleInfo"));

            SummonerData sum = GameData.instance.summoner;
            List<RoleData> lefts = new List<RoleData>();
            List<RoleData> rights = new List<RoleData>();
            // The player's lineup fills the left side and the opponent's the right, each in
            // battle-list order.
            foreach (string id in sum.GetBattleList())
            {
                lefts.Add(sum.GetRoleData(id));
            }
            foreach (string id in lastSummonerData.GetBattleList())
            {
                rights.Add(lastSummonerData.GetRoleData(id));
            }

            // The level change to "play_CrossServerPVP" happens only when RingStart invokes this
            // callback.
            RingStart.Open(lefts, rights, 4, new Action(() =>
            {
                MainThread.instance.sceneChange.ChangeLevel("play_CrossServerPVP", null);
            }), RingStart.FightType.CrossFight, serverId, lastSummonerData);
        }
    }

    #endregion


    #region 4). 发送战斗结束事件，接收服务端反馈事件
    /// <summary>
    /// 发送战斗结果结束
    /// </summary>
    public void SendOverFight(bool isSuccess)
    {
        var json = new JSONObject();
        json.put("succ", isSuccess);

        // Needs lastSummonerData from ReciveToFight; if no fight-start reply has arrived, this
        // access throws.
        long pkId = lastSummonerData.id.dbid;
        json.put("pkId", pkId);

        // The JSON is handed to LevelLogicBattle before sending, so anything it adds goes out in
        // the same packet.
        LevelLogicBattle.AddBattleInfo(json);

        SendSocketMsg(4  , json);
    }

    /// <summary>
    /// 接收到服务端的反馈事件
    ///     a.接收战斗结果
    ///     b.接收奖励结果
    ///     c.调用战斗结算界面，播放动画效果.
    /// </summary>
    /// <param name="pack"></param>
    private void ReciveOverFight(Packet pack)
    {
        int code = pack.jsonObj.getInt("code");
        if (code == 0)
        {
            JSONObject content = pack.jsonObj.getJSONObject("content");
            bool isSuccess = content.getBoolean("success");
            
            JSONArray rewardsArr = content.getJSONArray("rewards");
           
            RingScore.Cxt cxt = new RingScore.Cxt();
            cxt.win = isSuccess;
            cxt.fight_mode = RingScore.OverScoreFlag.CROSS_FIGHT;

            // Each reward becomes an item with its code and amount, in server order.
            for (int i = 0; i < rewardsArr.Count(); i++)
            {
                JSONObject rew = rewardsArr.getJSONObject(i);

                RingScore.ItemData rewdata = new RingScore.ItemData(rew.getString("code"), rew.getInt("amount"));
                cxt.rewards.Add(rewdata);
            }

            // The score screen counts from zero to the change, so a changeScore of 25 shows 0 to
            // 25 rather than an absolute score.
            cxt.scoreFrom = 0;
            cxt.scoreTo = content.getInt("changeScore");
            cxt.lefts = GameData.instance.summoner.GetBattleList();
            // Both sides are read from the same sources ReciveToFight used, so the result screen
            // shows the lineups that fought.
            cxt.rights = lastSummonerData.GetBattleList(); 

            cxt.onEnd = new Action(() =>
            {
                // When the player is already in the main city or a room change is under way, the
                // end callback logs and does nothing.
                if (MainThread.instance.IsMainCity() || MainThread.instance.roomManager.isChangeing)
                {
                    Debuger.LogError("回城中，不弹出界面");
                    return;
                }
                MainThread.instance.ChangeZhucheng(null);
            });
            RingScore.Open(cxt);
        }
        else
        {
            // On a failed result the player goes back to the main city after 3 seconds, and no
            // score screen is shown.
            MainThread.instance.sceneChange.ChangeZhuchengWaitSeconds(3f);
        }
    }

    #endregion

    #region 8).上阵战斗.
    /// <summary>
    /// 发送布阵消息
    ///     a.获得_婚前id.
    ///     b.组合成消息包
    ///     c.发送到服务端
    /// </summary>
    public void SendCrossPos(List<string> roleId, List<int> pos)
    {
        // Returns without sending when pos is null or roleId is empty. A null roleId, a pos
        // shorter than roleId, or a duplicate role id throws instead.
        if (pos == null || roleId.Count==0)
        {
            return;
        }
        var  heroPos=new Dictionary<string, object>();
        Dictionary<string, object> info = new Dictionary<string, object>();

        for (var i = 0; i < roleId.Count; i++)
        {
            // Maps each role id to the position at the same index, e.g. ["a","b"] with [1,3]
            // becomes {"a":1,"b":3}.
            info.Add(roleId[i].ToString(), pos[i]);
        }

        var json = new JSONObject();
        json.put("heroPos", info);

        SendSocketMsg(8, json);
       
    }

 
   
    /// <summary>
    /// 8).上阵战斗
    ///     a.刷新界面.
    ///     b.重新选择队伍.
    /// </summary>
    /// <param name="pack"></param>
    private void ReciveCrossPos(Packet pack)
    {
        int code = pack.jsonObj.getInt("code");
        if (code == 0)
        {
            JSONObject content = pack.jsonObj.getJSONObject("content");
            JSONObject arenaRoleIds = content.getJSONObject("heroPos");
            // arenaData is rebuilt from the server's confirmed lineup, not from the list that was
            // sent.
            GameData.instance.summoner.arenaData.InitCross(arenaRoleIds);
        }
    }

    /// <summary>
    /// Handles the pushed change on command -1 with the same body as the command 8 reply, so both
    /// update arenaData the same way.
    /// </summary>
    private void RecivePushChagePos(Packet pack)
    {
        int code = pack.jsonObj.getInt("code");
        if (code == 0)
        {
            JSONObject content = pack.jsonObj.getJSONObject("content");
            JSONObject arenaRoleIds = content.getJSONObject("heroPos");
            GameData.instance.summoner.arenaData.InitCross(arenaRoleIds);
        }    
    }
    #endregion

    #region 7).得到对手信息.
    /// <summary>
    /// 发送得到对手的详情信息
    /// </summary>
    /// <param name="playId"></param>
    public void SendFriendInfo(string playId)
    {
        JSONObject json = new JSONObject();
        // The player id to look up goes under the key "otherId".
        json.put("otherId", playId);

        SendSocketMsg(7, json);
    }

    /// <summary>
    /// 7).得到对手信息.
    ///     a.接收服务端发送的好友基础信息.
    ///     b.跳转到下一个面板.
    /// </summary>
    /// <param name="pack"></param>
    private void ReciveFriendInfo(Packet pack)
    {
        int code = pack.jsonObj.getInt("code");
        // Also requires a non-empty reply object before reading "content".
        if (code == 0 && pack.jsonObj.Count() > 0)
        {
            JSONObject content = pack.jsonObj.getJSONObject("content");
            SummonerData summerData = new SummonerData();
           // Parses into a fresh SummonerData, leaving lastSummonerData untouched.
           SummonerDataParse.ParseSummonerNormal(content,summerData, false);

			// Role attributes are initialised before the panel opens, so the panel gets a fully
			// set-up summoner.
			summerData.InitRoleAttribute (false);
           UIPlayerInfoPanel.Open(summerData, true);
        }
    }
    #endregion

    #region  功能函数

    /// <summary>
    /// 根据服务器得到服务器名称
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public static string GetServeName(int id)
    {
        // Linear scan over every area and its servers; the first matching server id wins.
        List<UILogonAgent.AreaInfoEx> serves = MainThread.instance.nguiManager.logonAgent.areaInfos;
        foreach (UILogonAgent.AreaInfoEx serve in serves)
        {
            foreach (UILogonAgent.ServerInfoEx infoEx in serve.serverInfos)
            {
                if (infoEx.serverId == id)
                {
                    return infoEx.name;
                }
            }
        }
        return string.Empty;
    }


    /// <summary>
    /// 判断当前是否为战斗时间
    /// </summary>
    /// <returns></returns>
    public static bool isOpenTime()
    {
        // True exactly when a current time frame exists; a null frame means outside fight time.
        RoleEnergyTable.ClaimTimeFrame claimTime = uiCrossFightInfo.GetCurTimeFrame();
        if (claimTime == null)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// The argument is ignored. The indicator shows only when isClick is false and the CrossFight
    /// module condition is reached; unlike boolsHong, the fight time is not checked.
    /// </summary>
    public void boolIsToTimeShowFlag(object p)
    {
        if (isClick)
        {
            UIArenaIndictorManager.Instance.UpdataCrossFightIndictorState(false);
        }
        else
        {
            if (SystemManager.IsModuleConditionReach(SystemManager.SystemEnum.CrossFight))
            {
                UIArenaIndictorManager.Instance.UpdataCrossFightIndictorState(true);
            }
            else
            {
                UIArenaIndictorManager.Instance.UpdataCrossFightIndictorState(false);
            }
        }
    }

    /// <summary>
    /// Always hides the indicator; the argument is ignored.
    /// </summary>
    public void HideCrossFlag(object p)
    {
        UIArenaIndictorManager.Instance.UpdataCrossFightIndictorState(false);
    }

    /// <summary>
    /// Shows the indicator only when inside fight time, isClick is false and the module condition
    /// is reached; any other combination hides it.
    /// </summary>
    public void boolsHong()
    {
        if (isOpenTime())
        {
            if (isClick)
            {
                UIArenaIndictorManager.Instance.UpdataCrossFightIndictorState(false);
            }
            else
            {
                if (SystemManager.IsModuleConditionReach(SystemManager.SystemEnum.CrossFight))
                {
                    UIArenaIndictorManager.Instance.UpdataCrossFightIndictorState(true);
                }
                else
                {
                    UIArenaIndictorManager.Instance.UpdataCrossFightIndictorState(false);
                }
            }
        }
        else
        {
            UIArenaIndictorManager.Instance.UpdataCrossFightIndictorState(false);
        }
    }
    #endregion

}
