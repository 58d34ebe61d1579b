/*
 * Client agent for the arena. The constructor registers a handler with NetDispatcher for each
 * arena message, plus the main-city icon click. Send methods issue requests, and the Receive
 * handlers parse the JSON replies into panel info objects and pass them to callbacks that panels
 * assign. In a challenge, SendInterUpGame or SendToPk gets a check reply, then DealCheckPlayer
 * stores the opponent in lastSummonerData and opens the fight. m_type records which check replied,
 * SendBattleResult uses it to choose the result message, and ReceivePkResult builds the score
 * screen from lastSummonerData. Reset clears the grade-up and indicator fields, but not m_type or
 * lastSummonerData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class UIArenaAgentNew
{
    /// <summary>
    /// m_type starts at None, and while it is None SendBattleResult sends nothing. The enum's int
    /// value is copied into ArenaOverChageData.type.
    /// </summary>
    public enum FightType
    {
        Rank = 1,
        UpGrade = 2,
        None = 3
    };
    public delegate void UpdataAranMain(UIPanelArenaMain.ArenaTimeInformation info);
    public delegate void UpdataRankGamePanel(UIArenaGamePanel.RankingInformation info);
    public delegate void UpBuyTime(int times);
    public delegate void UpdataLongPanel(List<UIRankFightHitoryPanel.LogInformation> list);
    public delegate void UpdataMeHisToryFlag();

    private UIArenaGamePanel m_arenaPanl;
    /// <summary>
    /// lastRankId and nowRankId are filled only by grade-up results (oldGradeId and newGradeId,
    /// default 0), and Reset sets them back to 0.
    /// </summary>
    public int lastRankId = 0;
    public int nowRankId = 0;
    public bool IsUpSuccess = false;
    private UIPanelArenaMain lastArenaMain;
    public UIArenaArrayPanel m_arenaArray;
    /// <summary>
    /// Set true by the ARENA_SHOW_CHARGE reply. Set false when the history list is delivered to
    /// ReCallLong, and by Reset.
    /// </summary>
    public bool IsShowFlag=false;
    //只在调用竞技场战斗前首次设置
    public bool isFirstEnterPreKingFight = false;
    public bool isInKingFightMode = false;
    public bool isInArenaBattleBack = false;

    public bool isEnterKingFightPVP = false;

    /// <summary>
    /// Panels assign these callbacks. Each handler calls its callback only when it is non-null, so
    /// a reply that arrives with no panel listening is dropped.
    /// </summary>
    public UpdataAranMain ReCallUpdataAranMain;
    public UpdataRankGamePanel ReCallUpdataRank;
    public UpBuyTime ReCallUpdataTime;
    public SummonerData lastSummonerData;
    public UpdataLongPanel ReCallLong;
    public UpdataMeHisToryFlag ReCallUpdataFlag;

    public UIArenaAgentNew()
    {
        // The click callback is registered first, which needs MainThread's main-city agent to
        // exist when this is constructed.
        RegisterModuleMsg();
        //开启界面
        NetCore.NetDispatcher.Instance.registerMessage((int)(NetProtoDefine.ARENA_INTER), (int)(NetProtoDefine.ARENA), ReceiveOpenResult);
        //请求排名
        NetCore.NetDispatcher.Instance.registerMessage((int)(NetProtoDefine.ARENA_RANK_RECORD), (int)(NetProtoDefine.ARENA), ReceiveOpenRank);
        //购买次数
        NetCore.NetDispatcher.Instance.registerMessage((int)(NetProtoDefine.ARENA_BUY_TIMES), (int)(NetProtoDefine.ARENA), ReciveBuy);
        //请求和排名前一名挑战
        NetCore.NetDispatcher.Instance.registerMessage((int)(NetProtoDefine.ARENA_PK_CHECK_UP_FORGRADE), (int)(NetProtoDefine.ARENA), RecivePkCheck);
        //请求和指定玩家挑战
        NetCore.NetDispatcher.Instance.registerMessage((int)(NetProtoDefine.ARENA_PK_CHECK), (int)(NetProtoDefine.ARENA), ReciveRankPkCheck);   
        //搜索历史记录
        NetCore.NetDispatcher.Instance.registerMessage((int)(NetProtoDefine.ARENA_LONG_SEARCH), (int)(NetProtoDefine.ARENA), ReciveLong);
        //战斗结果
        NetCore.NetDispatcher.Instance.registerMessage((int)(NetProtoDefine.ARENA_PK_RESULT_RANK), (int)(NetProtoDefine.ARENA), ReceivePkResult);
        // Both result messages go to ReceivePkResult, which tells the fight kinds apart through
        // m_type, not through the message id.
        NetCore.NetDispatcher.Instance.registerMessage((int)(NetProtoDefine.ARENA_PK_RESULT_GRADEUP), (int)(NetProtoDefine.ARENA), ReceivePkResult);
        //请求播报
        NetCore.NetDispatcher.Instance.registerMessage((int)(NetProtoDefine.ARENA_BROADCAST), (int)(NetProtoDefine.ARENA), RecieveArenaArray);
        // The broadcast reply and the server push are handled alike, and both refresh arenaData.
        NetCore.NetDispatcher.Instance.registerMessage((int)(NetProtoDefine.ARENA_BROADCAST_PUSH), (int)(NetProtoDefine.ARENA), RecieveArenaArray);
        //提示请求播报
        NetCore.NetDispatcher.Instance.registerMessage((int)(NetProtoDefine.ARENA_SHOW_CHARGE), (int)(NetProtoDefine.ARENA), RecieveArenaCharge);
    }

    public void Reset()
    {
        lastRankId = 0;
        nowRankId = 0;
        IsUpSuccess = false;
        rewardIdForGrade = string.Empty;
        IsShowFlag = false;
    }

    public void RegisterArenaMainPanel(UIPanelArenaMain arena)
    {
        lastArenaMain = arena;
    }
    //初始化播报收取
    public void RegisterArenaArrayPanel(UIArenaArrayPanel arry)
    {
        m_arenaArray = arry;
    }

    #region 主城回调入口
    void RegisterModuleMsg()
    {
        // Clicking the arena icon in the main city calls MainCityIconCallPanel.
        MainThread.instance.nguiManager.mainCityAgent.AddClickCallback(SystemManager.SystemEnum.arena, MainCityIconCallPanel);
    }

    void MainCityIconCallPanel()
    {
        // If the arena's unlock condition is met, the main arena panel opens. Otherwise a hint
        // shows the required level.
        if (SystemManager.IsModuleConditionReach(SystemManager.SystemEnum.arena))
        {
            MainThread.instance.nguiManager.ShowPanel(UIPanelName.PanelNameType.PANEL_ARENA_MAIN);
        }
        else
        {
            string str = StrUtil.GetStr("{0}级开启", SystemManager.GetModuleLevelCondition(SystemManager.SystemEnum.arena));
            MainThread.instance.nguiManager.hintPanel.ShowHint(str);
        }
    }

    #endregion

    /// <summary>
    /// Sends an empty JSON body on the arena channel. It is used by the requests that carry no
    /// parameters.
    /// </summary>
    void SendAgreement(int num)
    {
        JSONObject jSON = new JSONObject();
        MainThread.instance.net.SocketSend(new Packet(num, (byte)NetProtoDefine.ARENA, jSON));
    }

    /// <summary>
    /// 发送请求界面
    /// </summary>
    public void SendInterArena()
    {
        JSONObject jSON = new JSONObject();
        MainThread.instance.net.SocketSend(new Packet((int)NetProtoDefine.ARENA_INTER, (byte)NetProtoDefine.ARENA, jSON));
    }
    /// <summary>
    /// 收到界面修改数据
    /// </summary>
    /// <param name="packet"></param>
    void ReceiveOpenResult(Packet packet)
    {
        // A reply with any code other than OK is ignored, and no callback fires.
        int code = packet.jsonObj.getInt("code");
        if (code == (int)ResultType.OK)
        {
            JSONObject json2 = packet.jsonObj.getJSONObject("content");
            UIPanelArenaMain.ArenaTimeInformation info = new UIPanelArenaMain.ArenaTimeInformation();
            info.rankFightLimit = json2.getInt("rankFightLimit");
            info.rankFightNum = json2.getInt("rankFightNum");
            info.ringLimit = json2.getInt("ringLimit");
            info.ringNum = json2.getInt("ringNum");
            info.crossCanFight = json2.getInt("csShowFightNum");
            // The ring attempt count is also copied into the ring agent's data, so the ring screen
            // sees the same value.
            NGUIManager.instance.ringNewAgent.m_ringNewData.m_canPKTime = info.ringNum;
            if (ReCallUpdataAranMain != null)
            {
                ReCallUpdataAranMain(info);
            }
        }
    }
    /// <summary>
    /// 请求排行
    /// </summary>
    public void SendInterRank()
    {        
        SendAgreement((int)(NetProtoDefine.ARENA_RANK_RECORD));
    }
    /// <summary>
    /// 收到排行
    /// </summary>
    /// <param name="packet"></param>
    public void ReceiveOpenRank(Packet packet)
    {
        int code = packet.jsonObj.getInt("code");
        if (code == (int)ResultType.OK)
        {
            JSONObject json2 = packet.jsonObj.getJSONObject("content");
            UIArenaGamePanel.RankingInformation info = new UIArenaGamePanel.RankingInformation();
            info.buyTimes = json2.getInt("buyTime");
            info.arenaLevel = json2.getInt("gradeId");
            // As a side effect, the stored summoner's arenaLevel is updated from the reply.
            GameData.instance.summoner.arenaLevel = info.arenaLevel;
            info.isCanUpGrade = json2.getBoolean("inUpGrade");
            info.placeForGrade = json2.getInt("placeForGrade");
            info.rankBefore = json2.getInt("rankBefore");
            info.rankFightLimit = json2.getInt("rankFightLimit");
            info.rankFightNum = json2.getInt("rankFightNum");
            info.rankMax = json2.getInt("rankMax");
            info.danMax = json2.getInt("rankMaxGrade");
            //可选择对手
            JSONArray array = json2.getJSONArray("pkEnemy");
            UIArenaGamePanel.ChooseEnemyInformation tempEnemy;
            for (int i = 0; i < array.Count(); i++)
            {
                // rankBefore is passed so that each opponent's dunRank is worked out relative to
                // it.
                tempEnemy = SaveChooseEnemy(array.getJSONObject(i),info.rankBefore);
                if (tempEnemy != null)
                {
                    info.pkEnemyList.Add(tempEnemy);
                }
            }
            JSONArray array2 = json2.getJSONArray("rankFirst");
            for (int i = 0; i < array2.Count(); i++)
            {
                tempEnemy = SaveChooseEnemy(array2.getJSONObject(i), info.rankBefore);
                if (tempEnemy != null)
                {
                    info.rankFirst.Add(tempEnemy);
                }
            }
            JSONObject json4 = json2.getJSONObject("selfInfo");
            // The player's own entry is parsed with the same helper, so ownInfo is null if
            // selfInfo is empty.
            info.ownInfo = SaveChooseEnemy(json4,info.rankBefore);

            if (ReCallUpdataRank != null)
            {
                ReCallUpdataRank(info);
            }
        }
    }
    /// <summary>
    /// 保存挑战对手信息
    /// </summary>
    /// <param name="json2"></param>
    /// <returns></returns>
    UIArenaGamePanel.ChooseEnemyInformation SaveChooseEnemy(JSONObject json2,int num)
    {
        UIArenaGamePanel.ChooseEnemyInformation m_information = null;
        // An empty JSON object gives null. The callers skip null entries in the lists.
        if (json2.Count() == 0)
        {
            return m_information;
        }
        m_information = new UIArenaGamePanel.ChooseEnemyInformation();
        m_information.playId = json2.getLong("id");
        m_information.fightView = json2.getString("fight");
        m_information.type = json2.getInt("type");
        m_information.name = json2.getString("name");
        m_information.allRank = json2.getInt("rank");
        // For example, rank 57 with rankBefore 50 gives a dunRank of 7.
        m_information.dunRank = m_information.allRank - num;
        JSONArray array2 = json2.getJSONArray("heroInfos");
        UIArenaGamePanel.HeroInfo temp;
        for (int i = 0; i < array2.Count(); i++)
        {
            temp = new UIArenaGamePanel.HeroInfo();
            JSONObject json3 = array2.getJSONObject(i);
            temp.heroId = json3.getString("heroId");
            m_information.heroList.Add(temp);
        }
        return m_information;
    }

    /// <summary>
    /// 购买挑战
    /// </summary>
    public void SendBuyTime()
    {
        SendAgreement((int)(NetProtoDefine.ARENA_BUY_TIMES));
    }

    private void ReciveBuy(Packet packet)
    {
        int code = packet.jsonObj.getInt("code");
        if (code == (int)ResultType.OK)
        {
            int times = packet.jsonObj.getInt("content");
            if (ReCallUpdataTime != null)
            {
                ReCallUpdataTime(times);
                // The buy callback is one-shot. After the first reply it is cleared, so a panel
                // must assign it again before it can get a later buy result.
                ReCallUpdataTime = null;
            }     
        }
    }
    /// <summary>
    /// 请求和排名前一名挑战
    /// </summary>
    public void SendInterUpGame()
    {
        SendAgreement((int)(NetProtoDefine.ARENA_PK_CHECK_UP_FORGRADE));
    }

    public void RecivePkCheck(Packet packet)
    {
        int code = packet.jsonObj.getInt("code");
        if (code == (int)ResultType.OK)
        {
            JSONObject json2 = packet.jsonObj.getJSONObject("content");            
            DealCheckPlayer(json2);
            // m_type is set after DealCheckPlayer, even when the status was not OK, so a later
            // SendBattleResult sends the grade-up result message.
            m_type = FightType.UpGrade;
        }
        else
        {//报错之后变为空
            // On an error reply the opponent is cleared, but m_type keeps its previous value.
            lastSummonerData = null;
        }

    }
    /// <summary>
    /// 请求和指定玩家挑战
    /// </summary>
    public void SendToPk(int rankNum)
    {
        // The body is {"rank": rankNum}, naming the target by rank position.
        Dictionary<string, object> dti = new Dictionary<string, object>();
        dti.Add("rank", rankNum);
        Packet pack = new Packet((int)NetProtoDefine.ARENA_PK_CHECK, (byte)NetProtoDefine.ARENA, new JSONObject(dti));
        MainThread.instance.net.SocketSend(pack);
    }

    public void ReciveRankPkCheck(Packet packet)
    {
        int code = packet.jsonObj.getInt("code");
        if (code == (int)ResultType.OK)
        {
            JSONObject json2 = packet.jsonObj.getJSONObject("content");
            DealCheckPlayer(json2);
            m_type = FightType.Rank;
        }
        else
        {//报错之后变为空
            lastSummonerData = null;
        }
    }

    private void DealCheckPlayer(JSONObject jsonObj)
    {
        // A status equal to ResultType.OK starts the fight. A status of 1 or 2 shows the
        // rank_game_updata hint and requests a fresh ranking. Any other status does nothing.
        int status = jsonObj.getInt("status");
        if (status == (int)ResultType.OK)
        {
            lastSummonerData = SummonerDataParse.ParseBattle(jsonObj.getJSONObject("battleInfo"));
            // The opponent's name is stored for later display.
            lastFightUnitName = lastSummonerData.name;

            SummonerData self = GameData.instance.summoner;
            List<RoleData> lefts = new List<RoleData>();
            List<RoleData> rights = new List<RoleData>();
            // The left side is the player's battle list and the right side the opponent's, each
            // turned into RoleData through its own summoner.
            foreach (string item in self.GetBattleList())
            {
                lefts.Add(self.GetRoleData(item));
            }
            foreach (string item in lastSummonerData.GetBattleList())
            {
                rights.Add(lastSummonerData.GetRoleData(item));
            }

            // When RingStart completes, its callback loads the "jingjichang" level, where the
            // fight takes place.
            RingStart.Open(lefts, rights, 4, () =>
            {
                MainThread.instance.sceneChange.ChangeLevel("jingjichang", null);
            });
        }
        else if (status == 1)
        {
            ClientCodeMessage.DefaultHint("rank_game_updata");
            SendInterRank();
        }
        else if (status == 2)
        {
            ClientCodeMessage.DefaultHint("rank_game_updata");            
            SendInterRank();
        }
    }

    /// <summary>
    /// 搜索历史记录
    /// </summary>
    public void SendHitoryLong()
    {
        SendAgreement((int)(NetProtoDefine.ARENA_LONG_SEARCH));
    }

    public void ReciveLong(Packet packet)
    {
        int code = packet.jsonObj.getInt("code");
        if (code == (int)ResultType.OK)
        {
            JSONArray array = packet.jsonObj.getJSONArray("content");
            List<UIRankFightHitoryPanel.LogInformation> tempList = new List<UIRankFightHitoryPanel.LogInformation>();
            for (int i = 0; i < array.Count(); i++)
            {
                UIRankFightHitoryPanel.LogInformation info = new UIRankFightHitoryPanel.LogInformation();
                JSONObject json = array.getJSONObject(i);
                info.beAttack = json.getBoolean("beAttack");
                // The server time is converted with UIHelper.JavaTicks2DateTime, and the result is
                // the sort key.
                info.lastDate = UIHelper.JavaTicks2DateTime(json.getLong("lastDate"));
                info.newRank = json.getInt("newRank");
                info.oldRank = json.getInt("oldRank");
                info.parterId = json.getLong("parterId");
                info.parterName = json.getString("parterName");
                info.IsSuccess = json.getBoolean("success");
                info.type = json.getInt("type");
                info.gradeId = json.getInt("gradeId");
                info.level = json.getInt("level");
                info.icon = json.getString("icon");
                info.enemyType = json.getInt("enemyType");
                tempList.Add(info);
            }
            // The entries are sorted newest first by ComparisonShort.
            tempList.Sort(ComparisonShort);
            if (ReCallLong != null)
            {
                // Delivering the history clears the charge indicator and IsShowFlag, but only when
                // a history panel has set ReCallLong.
                UIArenaIndictorManager.Instance.UpdateArenaChargeState(false);
                IsShowFlag = false;
                if (ReCallUpdataFlag!=null)
                {
                    ReCallUpdataFlag();
                }
                ReCallLong(tempList);
            }
        }
    }
    // 按时间从新到旧排序
    int ComparisonShort(UIRankFightHitoryPanel.LogInformation infoOne, UIRankFightHitoryPanel.LogInformation infoTwo)
    {
        // A later first date returns -1, which gives descending order. Equal dates log a message
        // and return 0, and List.Sort does not keep the order of equal items.
        if (infoOne.lastDate > infoTwo.lastDate)
        {
            return (-1);
        }
        else if (infoOne.lastDate < infoTwo.lastDate)
        {
            return 1;
        }
        else
        {
            Debug.Log("怎么出现两个时间一样的！！");
            return 0;
        }
    }

    /// <summary>
    /// 一对一结果
    /// </summary>
    public void SendBattleResult(bool isSuccess)
    {
        JSONObject jSON = new JSONObject();
        // The payload is "succ" plus the battle info that LevelLogicBattle adds.
        jSON.put("succ", isSuccess);
        LevelLogicBattle.AddBattleInfo(jSON);
        Packet pack = null;
        // The message id comes from m_type, which the last successful check set. With None,
        // nothing is sent.
        if (m_type == FightType.Rank)
        {
            pack = new Packet((int)NetProtoDefine.ARENA_PK_RESULT_RANK, (byte)NetProtoDefine.ARENA, new JSONObject(jSON));
        }
        else if (m_type == FightType.UpGrade)
        {
            pack = new Packet((int)NetProtoDefine.ARENA_PK_RESULT_GRADEUP, (byte)NetProtoDefine.ARENA, new JSONObject(jSON));
        }
        else
        {
            return;
        }
        MainThread.instance.net.SocketSend(pack);
    }

    /// <summary>
    /// rewardIdForGrade is filled from each fight result and cleared by Reset.
    /// </summary>
    public string rewardIdForGrade = string.Empty;
    public string lastFightUnitName = string.Empty;

    public void ReceivePkResult(Packet packet)
    {
        int code = packet.jsonObj.getInt("code");
        if (code == (int)ResultType.OK)
        {
            JSONObject jsonObj = packet.jsonObj.getJSONObject("content");
            bool IsSuccess = jsonObj.getBoolean("success");
            string rewardId = jsonObj.getString("rewardId");
            RewardData.Reward mReward = RewardData.GetRewardAutoFillByID(rewardId);

            ArenaOverChageData mData = new ArenaOverChageData();
            mData.isScuccess = IsSuccess;
            mData.type = (int)m_type;
            mData.danRankNum = jsonObj.getInt("newRank");
            // chageNum is oldRank minus newRank, so a rise from 120 to 95 gives +25.
            mData.chageNum = jsonObj.getInt("oldRank") - mData.danRankNum;

            // The grade ids and the success flag are recorded only for grade-up fights. Missing
            // ids default to 0.
            if (mData.type == (int)FightType.UpGrade)
            {
                IsUpSuccess = IsSuccess;
                lastRankId = jsonObj.optInt("oldGradeId", 0);
                nowRankId = jsonObj.optInt("newGradeId", 0);
            }

            RingScore.Cxt context = new RingScore.Cxt();

            context.win = IsSuccess;
            context.fight_mode = RingScore.OverScoreFlag.ARENA_FIGHT;
            context.arentChageData = mData;


            JSONArray dropList = jsonObj.getJSONArray("dropItems");
            RingScore.ItemData tempItemData;
            // The fixed reward items are added first, then the server drops, and context.rewards
            // keeps that order.
            for (int i = 0; i < mReward.itemsList.Count; i++)
            {
                tempItemData = new RingScore.ItemData(mReward.itemsList[i].itemId, mReward.itemsList[i].itemCnt);
                context.rewards.Add(tempItemData);
            }
            for (int i = 0; i < dropList.Count(); i++)
            {
                JSONObject item = dropList.getJSONObject(i);
                string id = item.getString("id");
                int count = item.getInt("nums");
                tempItemData = new RingScore.ItemData(id, count);
                context.rewards.Add(tempItemData);
            }
            context.lefts = GameData.instance.summoner.GetBattleList();
            // The right side comes from the opponent stored by DealCheckPlayer.
            context.rights = (lastSummonerData).GetBattleList();

            //界面关闭后需要的状态调整
            context.onEnd = () =>
            {
                // The score screen's end callback does nothing if the player is already in the
                // main city or a room change is in progress. Otherwise it returns to the main
                // city.
                if (MainThread.instance.IsMainCity() || MainThread.instance.roomManager.isChangeing)
                {
                    Debuger.LogError("回城中，不弹出界面");
                    return;
                }

                MainThread.instance.ChangeZhucheng();
            };

            rewardIdForGrade = jsonObj.optString("rewardIdForGrade");

            // If the current level logic is the rodeo battle, its UI is closed before the score
            // screen opens.
            LevelLogicRodeo rodiBattle = LevelLogicManage.instance.m_curlogic as LevelLogicRodeo;
            if (rodiBattle != null)
            {
                rodiBattle.CloseUI();
            }

            RingScore.Open(context);
        }
        else
        {
            // Any non-OK result returns to the main city after 3 seconds.
            MainThread.instance.sceneChange.ChangeZhuchengWaitSeconds(3f);
        }
    }

    static System.Action m_onRunkEnd;
    static System.Action m_onCrossEnd;

    /// <summary>
    /// 发送播报设置
    /// </summary>
    /// <param name="roleId"></param>
    /// <param name="pos"></param>
    public void SendArenaArray(List<string> roleId, List<int> pos)
    {
        // Copies of the arguments are stored before the check, so they are recorded even when
        // nothing is sent.
        m_roleId = new List<string>(roleId);
        m_pos = new List<int>(pos);
        // Nothing is sent when pos is null or there are no role ids. pos must have at least as
        // many entries as roleId.
        if (pos == null||roleId.Count==0)
        {
            return;
        }
        Dictionary<string, object> a = new Dictionary<string, object>();
        Dictionary<string, object> b = new Dictionary<string, object>();
        for (int i = 0; i < roleId.Count; i++)
        {
            // This builds a map from role id to position, sent under "heroPos".
            b.Add(roleId[i].ToString(), pos[i]);
        }
        JSONObject temp = new JSONObject();
        temp.put("heroPos", b);
        Packet p = new Packet((int)NetProtoDefine.ARENA_BROADCAST, (byte)NetProtoDefine.ARENA, temp);
        MainThread.instance.net.SocketSend(p);
    }

    private List<string> m_roleId;
    private List<int> m_pos;
    public void RecieveArenaArray(Packet packet)
    {
        int code = packet.jsonObj.getInt("code");
        if (code == (int)ResultType.OK)
        {
            JSONObject json = packet.jsonObj.getJSONObject("content");
            JSONObject json1 = json.getJSONObject("heroPos");
            // The summoner's arenaData is re-initialized from the server's heroPos object.
            GameData.instance.summoner.arenaData.Init(json1);
        }
    }


    public void RecieveArenaCharge(Packet packet)
    {
        int code = packet.jsonObj.getInt("code");
        if (code == (int)ResultType.OK)
        {
            // A charge notice sets the flag, shows the indicator and notifies any panel that set
            // ReCallUpdataFlag.
            IsShowFlag = true;
            UIArenaIndictorManager.Instance.UpdateArenaChargeState(true);
            if (ReCallUpdataFlag!=null)
            {
                ReCallUpdataFlag();
            }
        }
    }

    public void UpdateArenaMainIndictor(bool is_show)
    {
        // The indicator updates reach the main arena panel only if one has been registered through
        // RegisterArenaMainPanel.
        if (lastArenaMain != null)
        {
            lastArenaMain.UpdateArenaIndictor(is_show);
        }
    }

    public void UpdateRingMainIndictor(bool is_show)
    {
        if (lastArenaMain != null)
        {
            lastArenaMain.UpdateRingIndictor(is_show);
        }
    }

    public void UpdataCrossFightIndictor(bool is_show)
    {
		if (lastArenaMain != null)
		{
			lastArenaMain.UpataCrossFightIndictor(is_show);
		}
    }

    public FightType m_type = FightType.None;
}
