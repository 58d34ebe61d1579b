/*
 * Keeps the client-side state for the operating-activities screens in step with the server. The
 * constructor registers one handler per ACTIVE and PHONE sub-message. getBussinessInfo sends the
 * requests whose ACTIVE sub-message 1 reply lands in onReceiveBussinessInfo, which rebuilds every
 * activity's static data list from one shared "content" object, caches it, and then either opens
 * the activities panel or refreshes the consume page. Per-action reply handlers patch those same
 * static lists and call the callbacks the UI pages register through the set methods. checkShowFlag
 * reads the lists to decide whether the main-city activities entry is flagged.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using NetCore;
using System.Linq;

public class OperatingActivitiesAgent
{
    /// <summary>
    /// Callback shape for replies whose payload the page reads itself: the handler passes the
    /// message's "content" object through unchanged.
    /// </summary>
    public delegate void ReceiveNetJOSONObjectCallBack(JSONObject jsonObject);

    /// <summary>
    /// Each receive field holds at most one listener, because its set method assigns and replaces
    /// it. The matching packet handler invokes it only when the reply has code 0 and a non-empty
    /// body.
    /// </summary>
    private ReceiveNetJOSONObjectCallBack receiveFeed;
    private Action <int> receiveBuyInvest;
    private Action receiveInvestmentReward;
    private Action receiveAllPeopleGift;
    private Action receiveFightReward;
    private Action receiveRechargeContinuousReward;
    private Action receiveRechargeAccumulatedReward;
    private Action receiveConsumeReward;
    private Action receiveDiscountReward;
    private ReceiveNetJOSONObjectCallBack receiveCheckCode;


    /// <summary>
    /// The static lists are shared by every instance and by checkShowFlag. The business-info
    /// handlers rebuild them wholesale on each full refresh, and the per-action handlers patch them
    /// in place.
    /// </summary>
    public static List<ActivitiesPresentData> rechargeContinuousDataList;
    public static List<ActivitiesPresentData> rechargeAccumulatedDataList;
    public static List<ActivitiesPresentData> consumeRewardDataList;
    public static List<ActivitiesPresentData> investmentRewardDataList;
    public static List<ActivitiesPresentData> allPeopleGiftDataList;
    /// <summary>
    /// buyLimiteDataList and fightCompareDataList are read and indexed here but never assigned in
    /// this class, so they must already be filled before the limited-buy and fight-compare replies
    /// arrive.
    /// </summary>
    public static List<BuyLimiteItem> buyLimiteDataList;                             // 超值福利
    public static List<FightCompareInfo> fightCompareDataList;                       //战斗力比拼活动
    public static uiFiveStarPanel.FiveStarState fiveStarState;                       //五星好评活动
    public static bool bOpenInvestment;
    public static bool bOpenMasterVip;
    /// <summary>
    /// Holds the last full activity payload, replaced by both the reply to getBussinessInfo and the
    /// server's pushed refresh.
    /// </summary>
    public JSONObject cacheActivityJsonData = null;                                  // <服务器的运营活动所有数据>
    /// <summary>
    /// Set just before getBussinessInfo is re-sent after a discount or limited-buy purchase. The
    /// next business-info reply then refreshes the open consume page instead of re-opening the
    /// panel, and clears the flag.
    /// </summary>
    public bool isOpenConsume = false;                                               // 是否打开消费有礼

    /// <summary>
    /// Page to open on the next business-info reply. onReceiveBussinessInfo writes it into the
    /// payload as "interfaceIndex".
    /// </summary>
    private UIPanelOperatingActivities.ActivitiesType type = UIPanelOperatingActivities.ActivitiesType.LevelUp;
    public UIPanelOperatingActivities operatingPanel;
    public static DateTime feedLLEndTime { get; set; }    // 喂食萝莉活动的结束时间
    public static int feedCount { get; set; }             // 剩余喂食次数
    public static int investmentRewardCount { get; set; } // 累计投资奖励的投资数
    /// <summary>
    /// Bounded first-in, first-out list of mystery-gift notices. OnReceiveShenMiGiftPushMsg appends
    /// to it, and Reset empties it.
    /// </summary>
    public List<MysteryNoticeInfo> noticeInfoCache = new List<MysteryNoticeInfo>();// 神秘大礼宝箱轮播提示缓存

    /// <summary>
    /// Each registration pairs a sub-message id with an operate index. The handlers at -1, -2 and
    /// -7 are the ones labelled as server pushes, and the byte ids are replies to requests. The
    /// same sub id can appear under both ACTIVE and PHONE, so the operate index is part of the key.
    /// </summary>
    public OperatingActivitiesAgent()
    {
        NetDispatcher.Instance.registerMessage(-1, (byte)NetCore.OperateIdx.ACTIVE, new NetDispatcher.OnMessage(onReceivePushBussinessInfo));            // 推送英雄信息-> 后端Level监听
        NetDispatcher.Instance.registerMessage(-2, (byte)NetCore.OperateIdx.ACTIVE, new NetDispatcher.OnMessage(onReceivePushAddMoneyInfo));            // 推送充值数据
        NetDispatcher.Instance.registerMessage((byte)0x01, (byte)NetCore.OperateIdx.ACTIVE, new NetDispatcher.OnMessage(onReceiveBussinessInfo));
        NetDispatcher.Instance.registerMessage((byte)0x07, (byte)NetCore.OperateIdx.ACTIVE, new NetDispatcher.OnMessage(onReceiveBuyInvest));
        NetDispatcher.Instance.registerMessage((byte)0x05, (byte)NetCore.OperateIdx.ACTIVE, new NetDispatcher.OnMessage(onReceiveFeed));
        NetDispatcher.Instance.registerMessage((byte)0x08, (byte)NetCore.OperateIdx.ACTIVE, new NetDispatcher.OnMessage(onReceiveInvestReward));
        NetDispatcher.Instance.registerMessage((byte)0x0A, (byte)NetCore.OperateIdx.ACTIVE, new NetDispatcher.OnMessage(onReceiveAllPeopleGift));
        NetDispatcher.Instance.registerMessage((byte)0x02, (byte)NetCore.OperateIdx.ACTIVE, new NetDispatcher.OnMessage(onReceiveRechargeContinuousReward));
        NetDispatcher.Instance.registerMessage((byte)0x03, (byte)NetCore.OperateIdx.ACTIVE, new NetDispatcher.OnMessage(onReceiveRechargeAccumulatedReward));
        NetDispatcher.Instance.registerMessage((byte)0x04, (byte)NetCore.OperateIdx.ACTIVE, new NetDispatcher.OnMessage(onReceiveConsumeReward));
        NetDispatcher.Instance.registerMessage((byte)0x09, (byte)NetCore.OperateIdx.ACTIVE, new NetDispatcher.OnMessage(onReceiveDiscountReward));
        NetDispatcher.Instance.registerMessage((byte)0x0B, (byte)NetCore.OperateIdx.ACTIVE, new NetDispatcher.OnMessage(onReceiveBuyLimiteInfo));
        NetDispatcher.Instance.registerMessage((byte)0x0C, (byte)NetCore.OperateIdx.ACTIVE, new NetDispatcher.OnMessage(onReceiveBuyLimiteBuy));
        NetDispatcher.Instance.registerMessage((byte)0x0D, (byte)NetCore.OperateIdx.ACTIVE, new NetDispatcher.OnMessage(onReceiveFightCompareInfo));
        NetDispatcher.Instance.registerMessage((byte)0x0E, (byte)NetCore.OperateIdx.ACTIVE, new NetDispatcher.OnMessage(onReceiveFightCompareGet));
        NetDispatcher.Instance.registerMessage((byte)0x0F, (byte)NetCore.OperateIdx.ACTIVE, new NetDispatcher.OnMessage(onReceiveDoubuleRewardInfo));
        NetDispatcher.Instance.registerMessage((byte)0x10, (byte)NetCore.OperateIdx.ACTIVE, new NetDispatcher.OnMessage(onReceiveFinishSpriteTask));
        NetDispatcher.Instance.registerMessage((byte)0x11, (byte)NetCore.OperateIdx.ACTIVE, new NetDispatcher.OnMessage(onReceiveSpriteReward));
        NetDispatcher.Instance.registerMessage((byte)0x14, (byte)NetCore.OperateIdx.ACTIVE, new NetDispatcher.OnMessage(onReceiveOnceChargeReward));
        NetDispatcher.Instance.registerMessage((byte)0x22, (byte)NetCore.OperateIdx.ACTIVE, new NetDispatcher.OnMessage(OnReceiveShenMiGiftGetResult));       // 神秘礼包领取
        NetDispatcher.Instance.registerMessage(-7, (byte)NetCore.OperateIdx.ACTIVE, new NetDispatcher.OnMessage(OnReceiveShenMiGiftPushMsg));        // 神秘礼包轮播消息
        NetDispatcher.Instance.registerMessage((byte)0x24, (byte)NetCore.OperateIdx.ACTIVE, new NetDispatcher.OnMessage(OnReciveFiveStarEvaluate));          // 五星好评评价
        NetDispatcher.Instance.registerMessage((byte)0x25, (byte)NetCore.OperateIdx.ACTIVE, new NetDispatcher.OnMessage(OnReciveFiveStarReward));            // 五星好评领奖

        NetDispatcher.Instance.registerMessage((byte)0x01, (byte)NetCore.OperateIdx.PHONE, new NetDispatcher.OnMessage(onReceiveRequestCode));
        NetDispatcher.Instance.registerMessage((byte)0x02, (byte)NetCore.OperateIdx.PHONE, new NetDispatcher.OnMessage(onReceiveCheckCode));

        // A main-city click always lands on the sign-reward page. It does this by setting type
        // before requesting fresh data, so the reply opens the panel there.
        MainThread.instance.nguiManager.mainCityAgent.AddClickCallback(SystemManager.SystemEnum.operateActivities, delegate()
        {
            type = UIPanelOperatingActivities.ActivitiesType.SignReward;
            getBussinessInfo();
        });
        // The feed entry's visibility comes from checkShowLL, and the activities entry's flag
        // comes from checkShowFlag.
        MainThread.instance.nguiManager.mainCityAgent.AddCheckShowCallback(SystemManager.SystemEnum.feedLL, this.checkShowLL);
        MainThread.instance.nguiManager.mainCityAgent.SetCheckShowFlag(SystemManager.SystemEnum.operateActivities, checkShowFlag);

        // The static open flags are cleared on construction and again in Reset.
        bOpenInvestment = false;
        bOpenMasterVip = false;
    }

    /// <summary>
    /// Rebuilt by parseDoubleReward, keeping only the configured entries whose multiplier is at
    /// least 2.
    /// </summary>
    public static List<DoubleRewardInfo> doubleRewardDataList = new List<DoubleRewardInfo>(); // 双倍奖励信息

    /// <summary>
    /// Rebuilt on every business-info payload by onReceiveOnceCharge and kept sorted by ascending
    /// id.
    /// </summary>
    public static List<OnceChargeInfo> onceChargeRewardDataList = new List<OnceChargeInfo>();//一次充值
    public static bool bStatusFightRankForFight = false;// 每日领取
    public static bool bStatusFightRankForRank = false;	// 达成领取
    public static int curFightNum = 0;				// 当前战力
    public static int curFightRank = -1;						// 当前名次

    /// <summary>
    /// Must be called before the consume refresh, purchase-result or five-star handlers reach into
    /// the panel. onReceiveBussinessInfo and OnReceiveShenMiGiftGetResult dereference
    /// operatingPanel without a null check.
    /// </summary>
    public void InitPanel(UIPanelOperatingActivities panel)
    {
        operatingPanel = panel;
    }

    public void setReceiveFeed(ReceiveNetJOSONObjectCallBack callback)
    {
        receiveFeed = callback;
    }

    public void setReceiveBuyInvest(Action<int> callback)
    {
        receiveBuyInvest = callback;
    }

    public void setReceiveInvestmentReward(Action callback)
    {
        receiveInvestmentReward = callback;
    }

    public void setReceiveAllPeopleGift(Action callback)
    {
        receiveAllPeopleGift = callback;
    }

    public void setReceiveFightReward(Action callback)
    {
        receiveFightReward = callback;
    }

    public void setReceiveRechargeContinuousReward(Action callback)
    {
        receiveRechargeContinuousReward = callback;
    }

    public void setReceiveRechargeAccumulatedReward(Action callback)
    {
        receiveRechargeAccumulatedReward = callback;
    }

    public void setReceiveConsumeReward(Action callback)
    {
        receiveConsumeReward = callback;
    }

    public void setReceiveDiscountReward(Action callback)
    {
        receiveDiscountReward = callback;
    }
    public void setReceiveCheckCode(ReceiveNetJOSONObjectCallBack callback)
    {
        receiveCheckCode = callback;
    }

    /// <summary>
    /// Returns the static flags and fight-rank values to their starting values, calls
    /// ConfigBussness.Init and ActivityDoubleReward.ResetOpenCnt, and empties the notice cache. The
    /// static data lists are left as they are.
    /// </summary>
    public void Reset()
    {
        bOpenInvestment = false;
        bOpenMasterVip = false;
        bStatusFightRankForFight = false;
        bStatusFightRankForRank = false;
        curFightNum = 0;
        curFightRank = -1;
        ConfigBussness.Init();

        ActivityDoubleReward.ResetOpenCnt();
        noticeInfoCache.Clear();
    }

    /// <summary>
    /// Records which page to show, then requests the data. The page is actually opened only when
    /// the reply reaches onReceiveBussinessInfo.
    /// </summary>
    public void onOpenActivityPage(UIPanelOperatingActivities.ActivitiesType pageType)
    {
        type = pageType;
        getBussinessInfo();
    }

    /// <summary>
    /// Sends up to three requests. The shop-gift list is asked for only while it is still empty,
    /// the birth-milestone request always goes out, and last comes ACTIVE sub-message 1, whose
    /// reply is onReceiveBussinessInfo.
    /// </summary>
    public void getBussinessInfo()
    {
        List<ShopGiftData> shopData = MainThread.instance.nguiManager.shopInfoAgent.shopGiftDataList;
        if ((MainThread.instance != null)
            && (shopData.Count == 0))
        {
            Packet shopPacket = new Packet(5, (byte)NetCore.OperateIdx.SHOP_GIFT, null);
            MainThread.instance.net.SocketSend(shopPacket);
        }

        JSONObject json = new JSONObject();
        Packet btPacket = new Packet(7, (byte)(NetCore.OperateIdx.BIRTH_MILESTONE), json);
        if (MainThread.instance != null)
            MainThread.instance.net.SocketSend(btPacket);

        json = new JSONObject();
        btPacket = new Packet(1, (byte)(NetCore.OperateIdx.ACTIVE), json);
        if (MainThread.instance != null)
            MainThread.instance.net.SocketSend(btPacket);
    }

    /// <summary>
    /// Handles the full activity refresh. Every parser below reads the same content object and
    /// overwrites its own static state, and the share agent's tasks come from this payload too.
    /// </summary>
    private void onReceiveBussinessInfo(Packet packet)
    {
        int code = packet.jsonObj.getInt("code");
        if (packet.jsonObj.Count() > 0 && code == 0)
        {
            JSONObject jsonContent = packet.jsonObj.getJSONObject("content");
            // Stamped into the payload so the panel receives the page selected by
            // onOpenActivityPage or the main-city click.
            jsonContent.put("interfaceIndex", (int)type);
            // 缓存下来
            cacheActivityJsonData = jsonContent;

            onReceiveRechargeContinuous(jsonContent);
            onReceiveRechargeAccumulated(jsonContent);
            onReceiveConsumeReward(jsonContent);
            onReceiveInverst(jsonContent);
            onReceiveAllPeopleGift(jsonContent);
            // The fight-rank block is passed as its own sub-object, because onReceiveFightCompare
            // is also fed the bare content of the fight-compare replies.
            onReceiveFightCompare(jsonContent.getJSONObject("fightRankVO"));
            onReceiveDoubleReward(jsonContent);
            onReceiveSpriteTask(jsonContent);
            onReceiveOnceCharge(jsonContent);
            OnReceiveShenMiGiftJson(jsonContent);
            NGUIManager.instance.shareAgent.OnGetTasks(jsonContent);
            OnReceiveFiveStar(jsonContent);

            // The normal path opens the activities panel with the whole payload. After a discount
            // or limited-buy purchase, only the consume page is refreshed, and the one-shot flag
            // is reset so the next refresh opens the panel again.
            if (!isOpenConsume)
            {
                NGUIManager.instance.ShowPanel(UIPanelName.PanelNameType.PANEL_OPERATINGACTIVITIES, jsonContent);
            }
            else
            {
                operatingPanel.m_pgeActivityConsume.onReceiveConsumeReward(jsonContent);
                isOpenConsume = false;
            }
        }
    }
    //推送英雄等级，领取奖励签到功能需要
    private void onReceivePushBussinessInfo(Packet packet)
    {
        int code = packet.jsonObj.getInt("code");
        if (packet.jsonObj.Count() > 0 && code == 0)
        {
            JSONObject jsonContent = packet.jsonObj.getJSONObject("content");

            // 缓存下来
            cacheActivityJsonData = jsonContent;
            onReceiveFeedLL(jsonContent);
            onReceiveRechargeContinuous(jsonContent);
            onReceiveRechargeAccumulated(jsonContent);
            onReceiveConsumeReward(jsonContent);
            onReceiveInverst(jsonContent);
            onReceiveAllPeopleGift(jsonContent);
            onReceiveFightCompare(jsonContent.getJSONObject("fightRankVO"));
            onReceiveSpriteTask(jsonContent);
            onReceiveOnceCharge(jsonContent);
            OnReceiveShenMiGiftJson(jsonContent);
            NGUIManager.instance.shareAgent.OnGetTasks(jsonContent);
        }
    }
    //推送充值数据
    private void onReceivePushAddMoneyInfo(Packet packet)
    {
        int code = packet.jsonObj.getInt("code");
        if (packet.jsonObj.Count() > 0 && code == 0)
        {
            JSONObject jsonContent = packet.jsonObj.getJSONObject("content");
            int waveNum = jsonContent.getInt("moneyTotal");
            int totalWaveNum = jsonContent.getInt("waveNum");
            for (int i = 0; i < rechargeAccumulatedDataList.Count; i++)
            {
                rechargeAccumulatedDataList[i].count = waveNum;
            }
            for (int i = 0; i < rechargeContinuousDataList.Count; i++)
            {
                rechargeContinuousDataList[i].count = totalWaveNum;
            }
        }
    }

    /// <summary>
    /// The feed entry is shown only while feeds remain and server time has not passed the end time.
    /// For example, feedCount 2 with the end time still ahead gives true.
    /// </summary>
    private bool checkShowLL(bool isFirst)
    {
        if( (feedCount > 0)
            && ( ServerTimeSynch.GetServerTime() <= feedLLEndTime) )
            return true;

        // Once the entry stops qualifying, the count is pinned to -1, so later checks fail on the
        // first test.
        feedCount = -1;
        return false;
    }

    public static void CheckLevelCondition(int currentLevel)
    {
    }

    /// <summary>
    /// A negative count hides the feed entry in the main city. Any other value keeps it and
    /// refreshes the end time, which is converted with UIHelper.JavaTicks2DateTime.
    /// </summary>
    private void onReceiveFeedLL(JSONObject jsonObject)
    {
        feedCount = jsonObject.getInt("feedCount");
        // 喂食萝莉 
        if ( feedCount < 0)
        {
            MainThread.instance.nguiManager.mainCityAgent.Hide(SystemManager.SystemEnum.feedLL);
        }
        else
        {
            var endTime = jsonObject.getLong("feedLLEndTime");
            feedLLEndTime = UIHelper.JavaTicks2DateTime(endTime);
        }
    }

    /// <summary>
    /// Turns a config object keyed by threshold strings into reward rows, all sharing the same
    /// progress count nCount. Each key is parsed to an int maxCount; a key that does not parse
    /// becomes 0. Rows are inserted in ascending maxCount order, so the list comes back sorted
    /// regardless of the JSON key order.
    /// </summary>
    public static List<ActivitiesPresentData> onReceiveReward(JSONObject waveRewardConfig, int nCount, UIPanelOperatingActivities.ActivitiesType type)
    {
        List<ActivitiesPresentData> list = new List<ActivitiesPresentData>();
        var waveList = waveRewardConfig.GetEnumerator();
        while (waveList.MoveNext())
        {
            int maxCount = 0;
            int.TryParse(waveList.Current.Key, out maxCount);
            JSONObject jsonObj = (JSONObject)waveList.Current.Value;
            ActivitiesPresentData data = new ActivitiesPresentData();
            Dictionary<string, int> rewardDic = new Dictionary<string, int>();
            data.isUnlock = true;
            data.activitiesType = type;
            data.count = nCount;
            data.maxCount = maxCount;
            data.id = jsonObj.getInt("id");
            data.name = jsonObj.getString("name");
            JSONObject jsonRewardMap = jsonObj.getJSONObject("rewardMap");
            var rewardList = jsonRewardMap.GetEnumerator();
            while (rewardList.MoveNext())
            {
                // Reward amounts are read as long and narrowed to int.
                long rewardCount = (long)rewardList.Current.Value;
                rewardDic.Add(rewardList.Current.Key, (int)rewardCount);
            }
            data.rewardMap = rewardDic;
            int j = 0;
            // Finds the first row with a strictly larger threshold, so a repeated threshold lands
            // after the existing equal rows. For example, inserting 5 into thresholds [3,5,8]
            // stops at index 2 and gives [3,5,5,8].
            for (j = 0; j < list.Count; j++)
            {
                if (list[j].maxCount > maxCount)
                    break;
            }

            list.Insert(j, data);
        }
        return list;
    }
    

    /// <summary>
    /// Marks a row as claimed when its maxCount appears among the ints in the named array. Every
    /// row is reset to false first, so claims missing from the new payload are cleared. For
    /// example, rows [10,30,100] with array [30] leave only the 30 row marked.
    /// </summary>
    public static void haveReward(JSONObject jsonContent, List<ActivitiesPresentData> dataList, string haveReward)
    {
        JSONArray jsonArray = (JSONArray)jsonContent.getJSONArray(haveReward);
        for (int i = 0; i < dataList.Count; ++i)
        {
            dataList[i].haveReward = false;
            for (int j = 0; j < jsonArray.Count(); ++j)
            {
                int wave = jsonArray.getInt(j);
                if (dataList[i].maxCount == wave)
                {
                    dataList[i].haveReward = true;
                    break;
                }
            }
        }
    }
    /// <summary>
    /// Counts the rows that are unclaimed, unlocked and whose progress has reached the threshold.
    /// For example, count 50 with thresholds [10,30,100] where 10 is claimed gives 1.
    /// </summary>
    public static int getCanGetCount(List<ActivitiesPresentData> dataList)
    {
        int count = 0;
        for (int i = 0; i < dataList.Count; ++i)
        {
            if (!dataList[i].haveReward && dataList[i].isUnlock && dataList[i].count >= dataList[i].maxCount)
                count++;
        }
        return count;
    }

    /// <summary>
    /// True as soon as any fight-compare row is flagged claimable.
    /// </summary>
    public static bool getCanGetFightReward()
    {
        for (int i = 0; i < fightCompareDataList.Count; ++i)
        {
            if (fightCompareDataList[i].bCanGet)
            {
                return true;
            }
        }
        return false;
    }

    public void setConsumeCount(int count)
    {
        // Local spend is added to every row, since all rows track the same spending total.
        for (int i = 0; i < consumeRewardDataList.Count; ++i)
        {
            consumeRewardDataList[i].count += count;
        }
    }
    /// <summary>
    /// Rebuilds the continuous-recharge rows with "waveNum" as every row's progress.
    /// </summary>
    private void onReceiveRechargeContinuous(JSONObject jsonContent)
    {
        int waveNum = jsonContent.getInt("waveNum");
        JSONObject waveRewardConfig = jsonContent.getJSONObject("waveRewardConfig");
        rechargeContinuousDataList = onReceiveReward(waveRewardConfig, waveNum, UIPanelOperatingActivities.ActivitiesType.RechargeContinuous);
        // 显示连续充值时，把最后一个数据，插在第一位, 用来统计历史累计充值总额
        int Count = rechargeContinuousDataList.Count;
        // With no rows there is nothing to rotate or mark, so the method returns early.
        if (Count <= 0)
        {
            return;
        }
        ActivitiesPresentData data = new ActivitiesPresentData();
        // Moves the highest-threshold row from the end to the front; the insert followed by
        // removing the last index is a one-step rotation. For example, thresholds [1,3,7] become
        // [7,1,3].
        data = rechargeContinuousDataList[Count - 1];
        rechargeContinuousDataList.Insert(0, data);
        rechargeContinuousDataList.RemoveAt(rechargeContinuousDataList.Count - 1);
        
        // Claim marks are applied after the rotation. They match on maxCount, not on position, so
        // the new order does not affect them.
        haveReward(jsonContent, rechargeContinuousDataList, "waveHaveReward");
    }

    private void onReceiveRechargeAccumulated(JSONObject jsonContent)
    {
        int totalWaveNum = jsonContent.getInt("moneyTotal");
        JSONObject moneyTotalRewardConfig = jsonContent.getJSONObject("moneyTotalRewardConfig");

        rechargeAccumulatedDataList = onReceiveReward(moneyTotalRewardConfig, totalWaveNum, UIPanelOperatingActivities.ActivitiesType.RechargeAccumulation);
        haveReward(jsonContent, rechargeAccumulatedDataList, "moneyTotalHaveReward");
    }
    /// <summary>
    /// Consume rows all share "consumeTotal" as progress and the same number type from
    /// "consumeType", which is cast straight to the enum.
    /// </summary>
    private void onReceiveConsumeReward(JSONObject jsonContent)
    {
        int consumeTotal = jsonContent.getInt("consumeTotal");
        ActivitiesPresentData.NumberType numberType = (ActivitiesPresentData.NumberType)jsonContent.getInt("consumeType");
        JSONObject consumeTotalRewardConfig = jsonContent.getJSONObject("consumeTotalRewardConfig");
        consumeRewardDataList = onReceiveReward(consumeTotalRewardConfig, consumeTotal, UIPanelOperatingActivities.ActivitiesType.Consume);
        haveReward(jsonContent, consumeRewardDataList, "consumeTotalHaveReward");
        for (int i = 0; i < consumeRewardDataList.Count; ++i)
        {
            consumeRewardDataList[i].numberType = numberType;
        }
    }
    /// <summary>
    /// Builds the investment rows from the local config rather than from the payload. Progress is
    /// the summoner's current level, and every row is unlocked only if "buyInverst" is true.
    /// </summary>
    private void onReceiveInverst(JSONObject jsonContent)
    {
        // 初始化累积投资
        bool isUnlock = jsonContent.getBoolean("buyInverst");
        investmentRewardDataList = new List<ActivitiesPresentData>();
        int currentLevel = (int)GameData.instance.summoner.level;
        // Each row rewards a single item, whose name is looked up from the config with a fixed
        // key.
        string giveBackItemName = MainThread.instance.config.GetValue("钻石");
        var list = ConfigBussness.instance.getInvestRewardEnumerator();
        while(list.MoveNext())
        {
            int maxCount = list.Current.Key;
            int value = list.Current.Value;
            ActivitiesPresentData data = new ActivitiesPresentData();
            data.isUnlock = isUnlock;
            data.activitiesType = UIPanelOperatingActivities.ActivitiesType.InvestReward;
            data.id = 0;
            data.name = string.Empty;
            data.count = currentLevel;
            data.maxCount = maxCount;
            data.rewardMap = new Dictionary<string, int>();
            data.rewardMap.Add(giveBackItemName, value);
            int j = 0;
            // Uses the same ascending, stable insertion as onReceiveReward.
            for (j = 0; j < investmentRewardDataList.Count; j++)
            {
                if (maxCount < investmentRewardDataList[j].maxCount)
                    break;
            }
            investmentRewardDataList.Insert(j, data);
        }
        haveReward(jsonContent, investmentRewardDataList, "investReward");
        // investmentRewardCount becomes the sum of the reward values of the claimed rows. For
        // example, claimed rows paying 100 and 200 give 300. onReceiveInvestReward then adds to
        // this total.
        int _inverstCount = 0;
        JSONArray jsonArray = (JSONArray)jsonContent.getJSONArray("investReward");
        for (int i = 0; i < investmentRewardDataList.Count; ++i)
        {
            if (investmentRewardDataList[i].haveReward)
            {
                investmentRewardDataList[i].haveReward = true;
                var enumerator = investmentRewardDataList[i].rewardMap.GetEnumerator();
                if(enumerator.MoveNext())
                    _inverstCount += enumerator.Current.Value;
            }
        }
        investmentRewardCount = _inverstCount;
    }
    /// <summary>
    /// Progress is the number of players who bought the investment, "buyInverstNum". A row unlocks
    /// once that number reaches its threshold, for example 120 buyers unlocks thresholds 50 and 100
    /// but not 200.
    /// </summary>
    private void onReceiveAllPeopleGift(JSONObject jsonContent)
    {
        var buyInverst = jsonContent.getInt("buyInverstNum");
        allPeopleGiftDataList = new List<ActivitiesPresentData>();
        var list = ConfigBussness.instance.getAllGiftEnumerator();
        while (list.MoveNext())
        {
            int maxCount = list.Current.Key;
            ActivitiesPresentData data = new ActivitiesPresentData();
            data.isUnlock = (buyInverst >= maxCount);
            data.activitiesType = UIPanelOperatingActivities.ActivitiesType.AllPeopleGift;
            data.id = 0;
            data.name = string.Empty;
            data.count = buyInverst;
            data.maxCount = maxCount;
            data.rewardMap = new Dictionary<string, int>();
            // Reward items come from the reward table entry whose id is the config value, copied
            // as item id to count.
            List<RewardData.ItemData> rewardList = RewardData.GetRewardAutoFillByID(list.Current.Value).itemsList;
            for (int i = 0; i < rewardList.Count; i++)
                data.rewardMap.Add(rewardList[i].itemId, rewardList[i].itemCnt);

            int j = 0;
            for (j = 0; j < allPeopleGiftDataList.Count; j++)
            {
                if (maxCount < allPeopleGiftDataList[j].maxCount)
                    break;
            }

            allPeopleGiftDataList.Insert(j, data);
        }
        // Claims for this activity are read from the "inverstCount" array.
        haveReward(jsonContent, allPeopleGiftDataList, "inverstCount");
    }
    /// <summary>
    /// The last row of fightCompareDataList is the fight-power goal, and the rows before it are
    /// rank brackets from stage1 to stage2. "rank", "fight" and "endDate" are optional and keep
    /// their previous values when absent, while both status fields are required.
    /// </summary>
    private void onReceiveFightCompare(JSONObject jsonObj)
    {
        if (jsonObj.has("rank"))
            curFightRank = jsonObj.getInt("rank");
        if (jsonObj.has("fight"))
            curFightNum = jsonObj.getInt("fight");
        if (jsonObj.has("endDate"))
        {
            var endTime = jsonObj.getLong("endDate");
            ActivityFightCompare.timeLimitEndDate = UIHelper.JavaTicks2DateTime(endTime);
        }
        int i32StatusForFight = jsonObj.getInt("statusFightRankForFight");
        int i32StatusForRank  = jsonObj.getInt("statusFightRankForRank");
        bStatusFightRankForFight = (i32StatusForFight == 1) ? true : false;
        bStatusFightRankForRank =  (i32StatusForRank == 1) ? true : false;        

        List<FightCompareInfo> dataList = fightCompareDataList;
        int j32Count = fightCompareDataList.Count;
        // Status 1 means the fight-power reward was already taken. Otherwise the reward becomes
        // claimable once the current power reaches the row's fight value.
        if (i32StatusForFight == 1)
        {
            dataList[j32Count - 1].haveReward = true;
            dataList[j32Count - 1].bCanGet = false;
        }
        else if (curFightNum >= dataList[j32Count - 1].fight)
        {
            dataList[j32Count - 1].bCanGet = true;
        }

        DateTime timeNow = ServerTimeSynch.GetServerTime();
        // Only the first bracket containing the current rank is touched. Its reward is claimable
        // only after the time-limited end date has passed and while the rank status is not 1. For
        // example, rank 4 in bracket 4–10 after the end date becomes claimable.
        for (int i = 0; i < (j32Count - 1); ++i)
        {
            if (curFightRank >= dataList[i].stage1 && curFightRank <= dataList[i].stage2)
            {
                if (i32StatusForRank == 1)
                {
                    dataList[i].haveReward = true;
                    dataList[i].bCanGet = false;
                }
                else if( timeNow > ActivityFightCompare.timeLimitEndDate)
                {
                    dataList[i].bCanGet = true;
                    dataList[i].haveReward = false;
                }
                break;
            }
        }
    }
    /// <summary>
    /// The payload's "moneyDoubleConfig" object goes to parseDoubleReward, which also handles the
    /// empty case.
    /// </summary>
    private void onReceiveDoubleReward(JSONObject jsonContent)
    {
        JSONObject doubleObj = jsonContent.getJSONObject("moneyDoubleConfig");
        parseDoubleReward(doubleObj);
    }
    private void onReceiveSpriteTask(JSONObject jsonContent)
    {
        // The raw "fairyTask" int is cast straight to SpriteAnswerType.
        ActivitySpriteAnswer.finishState = (SpriteAnswerType)jsonContent.getInt("fairyTask");
    }

    /// <summary>
    /// The buy-limit map defines which one-time-charge rows exist. Each key gives both the id and
    /// the charge amount, and the claimed, spend-count and reward-config maps are then merged into
    /// those rows by id. Keys missing from the buy-limit map are dropped.
    /// </summary>
    private void onReceiveOnceCharge(JSONObject jsonObj)
    {
        // Cleared first, so the list reflects only this payload.
        onceChargeRewardDataList.Clear();
        //配置活动开始和结束的时间
        ActivityOnceCharge.startTime = UIHelper.JavaTicks2DateTime(jsonObj.getLong("moneyUnqiueStartTime"));                 // 开始时间
        ActivityOnceCharge.endTime = UIHelper.JavaTicks2DateTime(jsonObj.getLong("moneyUnqiueEndTime"));                        // 结束时间
        //购买限制次数
        JSONObject moneyUniqueBuyLimitMap = jsonObj.getJSONObject("moneyUniqueBuyLimitMap");
        string[] moneyUniqueBuyLimitMapKeys = JSONObject.getNames(moneyUniqueBuyLimitMap);
        foreach (string key in moneyUniqueBuyLimitMapKeys)
        {
            OnceChargeInfo itemInfo = new OnceChargeInfo();
            {
                // int.Parse throws on a non-numeric key in the first three maps. The reward-config
                // loop below uses TryParse, so an unparsable key there becomes -1 and matches no
                // row.
                itemInfo.id = int.Parse(key);
                itemInfo.limitGetNum = moneyUniqueBuyLimitMap.getInt(key);
                itemInfo.chargeMoney = int.Parse(key);
            }
            onceChargeRewardDataList.Add(itemInfo);
        }
        //已经领取奖励的
        JSONObject moneyUniqueHaveReward = jsonObj.getJSONObject("moneyUniqueHaveReward");
        moneyUniqueBuyLimitMapKeys = JSONObject.getNames(moneyUniqueHaveReward);
        foreach (string key in moneyUniqueBuyLimitMapKeys)
        {
            OnceChargeInfo itemInfo = null;
            int id = int.Parse(key);
            for (int i = 0; i < onceChargeRewardDataList.Count; i++)
            {
                if (id == onceChargeRewardDataList[i].id)
                {
                    itemInfo = onceChargeRewardDataList[i];
                    break;
                }
            }
            if ( itemInfo != null)
                itemInfo.haveGetNum = moneyUniqueHaveReward.getInt(key);
        }
        //充值或者消费次数
        JSONObject moneySpendTime = jsonObj.getJSONObject("moneySpendTime");
        moneyUniqueBuyLimitMapKeys = JSONObject.getNames(moneySpendTime);
        foreach (string key in moneyUniqueBuyLimitMapKeys)
        {
            OnceChargeInfo itemInfo = null;
            int id = int.Parse(key);
            for (int i = 0; i < onceChargeRewardDataList.Count; i++)
            {
                if (id == onceChargeRewardDataList[i].id)
                {
                    itemInfo = onceChargeRewardDataList[i];
                    break;
                }
            }
            if (itemInfo != null)
                itemInfo.chargeRecordNum = moneySpendTime.getInt(key);
        }
        //领取的奖励内容配置
        JSONObject moneyUniqueRewardConfig = jsonObj.getJSONObject("moneyUniqueRewardConfig");
        var list = moneyUniqueRewardConfig.GetEnumerator();
        while (list.MoveNext())
        {
            int id = -1;
            int.TryParse(list.Current.Key, out id);
            OnceChargeInfo itemInfo = null;
            for (int i = 0; i < onceChargeRewardDataList.Count; i++)
            {
                if (id == onceChargeRewardDataList[i].id)
                {
                    itemInfo = onceChargeRewardDataList[i];
                    break;
                }
            }
            if (itemInfo != null)
                itemInfo.rewardMap = (JSONObject)list.Current.Value;
        }

        // 排序
        onceChargeRewardDataList.Sort(
        delegate(OnceChargeInfo x, OnceChargeInfo y)
        {
            return x.id == y.id ? 0 : x.id > y.id ? 1 : -1;
        });
    }

    private void OnReceiveShenMiGiftJson(JSONObject jsonObj)
    {
        // Only the available mystery-gift count is taken from the full payload; the notices arrive
        // separately through the -7 push.
        ActivityShenMiGift.SetCanGetNum(jsonObj.getInt("mysteryNum"));
    }

    private void OnReceiveFiveStar(JSONObject jsonObj)
    {
        int state = jsonObj.getInt("state");
        // State 0 means not yet evaluated and state 2 means evaluated and claimed. Any other value
        // leaves the previous state in place.
        switch(state)
        {
            case 0:
                fiveStarState = uiFiveStarPanel.FiveStarState.NoEvaluate;
                break;
            // State 1 maps to EvaluateGet, the same state OnReciveFiveStarEvaluate sets after a
            // successful evaluation.
            case 1:
                fiveStarState = uiFiveStarPanel.FiveStarState.EvaluateGet;
                break;
            case 2:
                fiveStarState = uiFiveStarPanel.FiveStarState.EvaluateAndGet;
                break;
        }
    }

    /// <summary>
    /// On success, the returned gift id is handed to the open mystery-gift page to play its quality
    /// effect.
    /// </summary>
    private void OnReceiveShenMiGiftGetResult(Packet packet)
    {
        JSONObject jsonObj = packet.jsonObj;
        if (jsonObj.getInt("code") == 0)
        {
            JSONObject jsonContent = jsonObj.getJSONObject("content");
            operatingPanel.m_pageActivityShenMiGift.giftOpen.DealQualityEffect(jsonContent.getInt("id"));
        }
    }

    private void OnReceiveShenMiGiftPushMsg(Packet packet)
    {
        JSONObject jsonObj = packet.jsonObj;
        if (jsonObj.getInt("code") == 0)
        {
            JSONObject jsonContent = jsonObj.getJSONObject("content");
            MysteryNoticeInfo notice = new MysteryNoticeInfo(jsonContent.getString("name"), jsonContent.getInt("id"));
            // The cache limit is mysteryNoticeMaxNum when positive and 15 otherwise. When full,
            // the oldest notice is dropped before appending; for example, with 15 cached the 16th
            // push removes index 0 and the count stays 15.
            if (noticeInfoCache.Count < (ConfigBussness.instance.mysteryNoticeMaxNum > 0 ? ConfigBussness.instance.mysteryNoticeMaxNum : 15))
            {
                noticeInfoCache.Add(notice);
            }
            else
            {//超出最大缓存数量,移除第一条
                noticeInfoCache.RemoveAt(0);
                noticeInfoCache.Add(notice);
            }

            // Every notice is cached; the visible page is also updated live, but only while it is
            // active.
            if (operatingPanel != null && operatingPanel.m_pageActivityShenMiGift != null && operatingPanel.m_pageActivityShenMiGift.gameObject.activeSelf)
            {//正在显示更新
                operatingPanel.m_pageActivityShenMiGift.AddPushMsg(notice);
            }
        }
    }

    /// <summary>
    /// A true content moves the five-star state to EvaluateGet and refreshes the page if it exists;
    /// false only logs.
    /// </summary>
    private void OnReciveFiveStarEvaluate(Packet packet)
    {
        JSONObject jsonObj = packet.jsonObj;
        if (jsonObj.getInt("code") == 0)
        {
            bool bResult = jsonObj.getBoolean("content");
            if (bResult)
            {
                fiveStarState = uiFiveStarPanel.FiveStarState.EvaluateGet;
                if (operatingPanel != null && operatingPanel.m_pageFiveStar != null)
                {
                    operatingPanel.m_pageFiveStar.UpdateState();
                }
            }
            else
            {
                Debug.Log("评价失败");
            }
        }
    }

    /// <summary>
    /// On success it plays the completion sound, shows the reward panel with the configured
    /// five-star reward, and marks the state EvaluateAndGet.
    /// </summary>
    private void OnReciveFiveStarReward(Packet packet)
    {
        JSONObject jsonObj = packet.jsonObj;
        if (jsonObj.getInt("code") == 0)
        {
            if (jsonObj.getInt("code") == 0)
            {
                bool bResult = jsonObj.getBoolean("content");
                if (bResult)
                {

                    SndManage.PlayUISnd(SndManage.UISndType.ui_mission_complete);
                    MainThread.instance.nguiManager.ShowPanel(UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_GETREWARD_NEW), ConfigBussness.instance.fiveStar);

                    fiveStarState = uiFiveStarPanel.FiveStarState.EvaluateAndGet;
                    if (operatingPanel != null && operatingPanel.m_pageFiveStar != null)
                    {
                        operatingPanel.m_pageFiveStar.updatePageShow();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Reads "rewardMap" from the given object into a name-to-count map, narrowing each long count
    /// to int the same way onReceiveReward does.
    /// </summary>
    private Dictionary<string, int> getRewardMapByJson(JSONObject jsonObj)
    {
        Dictionary<string, int> tmpMap = new Dictionary<string, int>();
        JSONObject json = jsonObj.getJSONObject("rewardMap");
        var list = json.GetEnumerator();
        while (list.MoveNext())
        {
            long rewardCount = (long)list.Current.Value;
            tmpMap.Add(list.Current.Key, (int)rewardCount);
        }
        return tmpMap;
    }

    /// <summary>
    /// Decides whether the main-city activities entry is flagged, checking sources in order and
    /// stopping at the first hit. Without panel data it is always false, and the panel's own
    /// indicator wins outright. The reward lists it reads are built by the business-info handlers,
    /// so one of them must have run first.
    /// </summary>
    public static bool checkShowFlag(bool isFirst)
    {
        if (UIActivityManager.Instance.activityPanelData == null)
        {
            return false;
        }

        if (UIActivityManager.Instance.activityPanelData.isShowMainCityIndictor)
        {
            return true;
        }
        int count = getCanGetCount(rechargeContinuousDataList);
        if (count > 0)
        {
            return true;
        }
        count = getCanGetCount(rechargeAccumulatedDataList);
        if (count > 0)
        {
            return true;
        }
        count = getCanGetCount(consumeRewardDataList);
        if (count > 0)
        {
            return true;
        }

        // Investment and all-people-gift counts are summed and tested together.
        count = getCanGetCount(investmentRewardDataList);
        count += getCanGetCount(allPeopleGiftDataList);
        if (count > 0)
        {
            return true;
        }
        bool canGetReward = getCanGetFightReward();
        if (canGetReward)
        {
            return true;
        }
        if (ActivitySpriteAnswer.finishState == SpriteAnswerType.NotGetReward)
        {//仙女竞猜完成未领奖励
            return true;
        }

        if (ActivityShare.canGetReward())
        {//分享好友
            return true;
        }

        if (ActivityDoubleReward.instance.IsHasRedFlag())
        {//双倍掉落
            return true;
        }

        if (ActivityOnceCharge.CanGetReward())
        {//一次充值
            return true;
        }

        if (ActivityShenMiGift.IsMainCityShowRedFlag())
        {//神秘礼包
            return true;
        }
        return false;
    }

    /// <summary>
    /// Hands the int "content" to the buy-invest listener, then plays the completion sound. The
    /// sound plays even when no listener is set.
    /// </summary>
    private void onReceiveBuyInvest(Packet packet)
    {
        int code = packet.jsonObj.getInt("code");
        if (packet.jsonObj.Count() > 0 && code == 0)
        {
            int gold = packet.jsonObj.getInt("content");

            if (receiveBuyInvest != null)
                receiveBuyInvest(gold);
            SndManage.PlayUISnd(SndManage.UISndType.ui_mission_complete);
        }
    }
    /// <summary>
    /// Passes the content object straight to the feed listener.
    /// </summary>
    private void onReceiveFeed(Packet packet)
    {
        int code = packet.jsonObj.getInt("code");
        if (packet.jsonObj.Count() > 0 && code == 0)
        {
            JSONObject jsonContent = packet.jsonObj.getJSONObject("content");
            if (receiveFeed != null)
                receiveFeed(jsonContent);
        }
    }
    private void onReceiveInvestReward(Packet packet)
    {
        int code = packet.jsonObj.getInt("code");
        if (packet.jsonObj.Count() > 0 && code == 0)
        {
            // The claimed amount is added to the running investment total from
            // onReceiveInvestReward's parser, before the listener runs so it can read the updated
            // value.
            int investReward = packet.jsonObj.getInt("content");
            investmentRewardCount += investReward;
            if (receiveInvestmentReward != null)
                receiveInvestmentReward();
        }
    }
    /// <summary>
    /// The reward replies below only signal success to their listener; the "content" array is read
    /// but not passed on.
    /// </summary>
    private void onReceiveAllPeopleGift(Packet packet)
    {
        int code = packet.jsonObj.getInt("code");
        if (packet.jsonObj.Count() > 0 && code == 0)
        {
            JSONArray jsonContent = packet.jsonObj.getJSONArray("content");
            if (receiveAllPeopleGift != null)
                receiveAllPeopleGift();
        }
    }
    private void onReceiveRechargeContinuousReward(Packet packet)
    {
        int code = packet.jsonObj.getInt("code");
        if (packet.jsonObj.Count() > 0 && code == 0)
        {
            JSONArray jsonContent = packet.jsonObj.getJSONArray("content");
            if (receiveRechargeContinuousReward != null)
                receiveRechargeContinuousReward();
        }
    }
    private void onReceiveRechargeAccumulatedReward(Packet packet)
    {
        int code = packet.jsonObj.getInt("code");
        if (packet.jsonObj.Count() > 0 && code == 0)
        {
            JSONArray jsonContent = packet.jsonObj.getJSONArray("content");
            if (receiveRechargeAccumulatedReward != null)
                receiveRechargeAccumulatedReward();
        }
    }
    private void onReceiveConsumeReward(Packet packet)
    {
        int code = packet.jsonObj.getInt("code");
        if (packet.jsonObj.Count() > 0 && code == 0)
        {
            JSONArray jsonContent = packet.jsonObj.getJSONArray("content");
            if (receiveConsumeReward != null)
                receiveConsumeReward();
        }
    }
    /// <summary>
    /// After notifying the listener, it re-requests the full data with isOpenConsume set. The reply
    /// then refreshes the consume page in place rather than reopening the panel.
    /// </summary>
    private void onReceiveDiscountReward(Packet packet)
    {
        int code = packet.jsonObj.getInt("code");
        if (packet.jsonObj.Count() > 0 && code == 0)
        {
            JSONArray jsonContent = packet.jsonObj.getJSONArray("content");
            if (receiveDiscountReward != null)
                receiveDiscountReward();
            isOpenConsume = true;
            getBussinessInfo();
        }
    }
    /// <summary>
    /// Every limited-buy row first gets its full allowance back, and then the server's per-id use
    /// counts are subtracted. For example, a limit of 3 with 1 use recorded leaves 2, and ids not
    /// in the list are ignored.
    /// </summary>
    private void onReceiveBuyLimiteInfo(Packet packet)
    {
        int code = packet.jsonObj.getInt("code");
        if (packet.jsonObj.Count() > 0 && code == 0)
        {
            JSONObject jsonContent = packet.jsonObj.getJSONObject("content");
            var endTime = jsonContent.getLong("endDate");
            ActivityBuyLimite.instance.timeLimitEndDate = UIHelper.JavaTicks2DateTime(endTime);
            for (int i = 0; i < buyLimiteDataList.Count; ++i )
            {
                buyLimiteDataList[i].leftTimes = buyLimiteDataList[i].limiteTimes;
            }
            JSONObject jsonObjRewardTimes = jsonContent.getJSONObject("getRewTimeMap");
            string[] rewardIDs = JSONObject.getNames(jsonObjRewardTimes);
            foreach (string rewardID in rewardIDs)
            {
                int id = int.Parse(rewardID);
                for (int i = 0; i < buyLimiteDataList.Count; ++i)
                {
                    if (buyLimiteDataList[i].id == id)
                    {
                        buyLimiteDataList[i].leftTimes = buyLimiteDataList[i].limiteTimes - jsonObjRewardTimes.getInt(rewardID);
                        break;
                    }
                }
            }
            ActivityBuyLimite.instance.UpdatePanel();
        }
    }
    /// <summary>
    /// Collects the granted items as "id|nums" strings for the reward panel, and updates remaining
    /// counts for the ids the server reports.
    /// </summary>
    private void onReceiveBuyLimiteBuy(Packet packet)
    {
        int code = packet.jsonObj.getInt("code");
        if (packet.jsonObj.Count() > 0 && code == 0)
        {
            List<string> giftList = new List<string>();

            JSONObject jsonContent = packet.jsonObj.getJSONObject("content");
            JSONArray arrItem = jsonContent.getJSONArray("rewItems");
            for (int i = 0; i < arrItem.Count(); i++)
            {
                JSONObject jsonItem = arrItem.getJSONObject(i);
                int itemID = jsonItem.getInt("id");
                int itemNum = jsonItem.getInt("nums");
                giftList.Add(itemID+"|"+itemNum);
            }

            JSONObject jsonObjRewardTimes = jsonContent.getJSONObject("getRewTimeMap");
            string[] rewardIDs = JSONObject.getNames(jsonObjRewardTimes);
            foreach (string rewardID in rewardIDs)
            {
                int id = int.Parse(rewardID);
                for (int i = 0; i < buyLimiteDataList.Count; ++i)
                {
                    if (buyLimiteDataList[i].id == id)
                    {
                        buyLimiteDataList[i].leftTimes = buyLimiteDataList[i].limiteTimes - jsonObjRewardTimes.getInt(rewardID);
                        break;
                    }
                }
            }

            // Requests a consume-page refresh the same way the discount purchase does, then shows
            // the rewards and redraws the limited-buy page.
            isOpenConsume = true;
            getBussinessInfo();

            GiftShowData data = new GiftShowData(giftList);
            MainThread.instance.nguiManager.ShowPanel(UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_GETREWARD_NEW), data);
            ActivityBuyLimite.instance.UpdatePanel();
        }
    }
    /// <summary>
    /// Both fight-compare replies reuse onReceiveFightCompare on the bare content object and redraw
    /// the page.
    /// </summary>
    private void onReceiveFightCompareInfo(Packet packet)
    {
        int code = packet.jsonObj.getInt("code");
        if (packet.jsonObj.Count() > 0 && code == 0)
        {
            JSONObject jsonContent = packet.jsonObj.getJSONObject("content");
            onReceiveFightCompare(jsonContent);
            ActivityFightCompare.instance.UpdatePanel();
        }
    }
    private void onReceiveFightCompareGet(Packet packet)
    {
        int code = packet.jsonObj.getInt("code");
        if (packet.jsonObj.Count() > 0 && code == 0)
        {
            JSONObject jsonContent = packet.jsonObj.getJSONObject("content");
            onReceiveFightCompare(jsonContent);
            ActivityFightCompare.instance.UpdatePanel();
            // Shows the reward list of the first row whose rewardID matches the "rewId" in the
            // reply.
            string rewardID = jsonContent.getString("rewId");
            for (int i = 0; i < fightCompareDataList.Count; ++i)
            {
                if (fightCompareDataList[i].rewardID == rewardID)
                {
                    MainThread.instance.nguiManager.ShowPanel(UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_GETREWARD_NEW), fightCompareDataList[i].rewardList);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds the double-reward state from the reply and redraws the page only when it exists and
    /// is active.
    /// </summary>
    private void onReceiveDoubuleRewardInfo(Packet packet)
    {
        int code = packet.jsonObj.getInt("code");
        if (packet.jsonObj.Count() > 0 && code == 0)
        {
            JSONObject jsonObj = packet.jsonObj.getJSONObject("content");
            parseDoubleReward(jsonObj);

            if (ActivityDoubleReward.instance != null && ActivityDoubleReward.instance.gameObject.activeSelf)
            {
                ActivityDoubleReward.instance.UpdatePanel();
            }
        }
    }

    /// <summary>
    /// Both sprite replies overwrite finishState with the raw "state" int; the reward reply also
    /// shows the reward.
    /// </summary>
    private void onReceiveFinishSpriteTask(Packet packet)
    {
        int code = packet.jsonObj.getInt("code");
        if (packet.jsonObj.Count() > 0 && code == 0)
        {
            JSONObject jsonObj = packet.jsonObj.getJSONObject("content");
            ActivitySpriteAnswer.finishState = (SpriteAnswerType)jsonObj.getInt("state");
        }
    }

    private void onReceiveSpriteReward(Packet packet)
    {
        int code = packet.jsonObj.getInt("code");
        if (packet.jsonObj.Count() > 0 && code == 0)
        {
            JSONObject jsonObj = packet.jsonObj.getJSONObject("content");
            
            ActivitySpriteAnswer.finishState = (SpriteAnswerType)jsonObj.getInt("state");
            ActivitySpriteAnswer.instance.onShowReward();
        }
    }

    private void onReceiveOnceChargeReward(Packet packet)
    {
        int code = packet.jsonObj.getInt("code");
        if (packet.jsonObj.Count() > 0 && code == 0)
        {
            if (packet.jsonObj.Count() > 0 && code == 0)
            {
                JSONObject jsonContent = packet.jsonObj.getJSONObject("content");

                JSONArray arrItem = jsonContent.getJSONArray("rewards");

                // Every row with the claimed id has its claimed count raised by one locally, with
                // no server count taken from this reply.
                int id = jsonContent.getInt("id");
                for (int i = 0; i < onceChargeRewardDataList.Count; i++)
                {
                    if( onceChargeRewardDataList[i].id ==  id)
                    {
                        onceChargeRewardDataList[i].haveGetNum++;
                    }
                }

                // Builds the reward panel's "id|nums" strings from the "rewards" array, in the
                // same format as the limited-buy reward.
                List<string> rewardList = new List<string>();
                for (int i = 0; i < arrItem.Count(); i++)
                {
                    JSONObject jsonItem = arrItem.getJSONObject(i);
                    int itemID = jsonItem.getInt("id");
                    int itemNum = jsonItem.getInt("nums");
                    rewardList.Add(itemID + "|" + itemNum);
                }
                MainThread.instance.nguiManager.ShowPanel(UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_GETREWARD_NEW), rewardList);
                ActivityOnceCharge.instance.UpdatePanel();
            }
        }

    }

    /// <summary>
    /// Both the enabled-activity map and the data list are cleared first, so a null or empty config
    /// leaves every double-reward activity off.
    /// </summary>
    private void parseDoubleReward(JSONObject jsonObj)
    {
        ActivityDoubleReward.doubleActivityMap.Clear();
        doubleRewardDataList.Clear();
        if (jsonObj == null || jsonObj.Count() == 0)
        {
            return;
        }
        ActivityDoubleReward.startTime = UIHelper.JavaTicks2DateTime(jsonObj.getLong("startTime"));
        ActivityDoubleReward.endTime = UIHelper.JavaTicks2DateTime(jsonObj.getLong("endTime"));
        Dictionary<int, DoubleRewardInfo> cfgMap = ConfigBussness.instance.doubleRewardCfgMap;
        JSONObject cfgObj = jsonObj.getJSONObject("doubleMap");
        string[] awardNameKeys = JSONObject.getNames(cfgObj);
        foreach (string name in awardNameKeys)
        {
            // Only entries with a multiplier of at least 2 are kept, and each must exist in the
            // config table under its int key. TryGetValue sets item to null when the key is
            // missing, which takes the logging branch.
            int multiplier = cfgObj.getInt(name);
            if (multiplier >= 2)
            {
                DoubleRewardInfo item = new DoubleRewardInfo();
                cfgMap.TryGetValue(int.Parse(name), out item);
                if (item != null)
                {
                    doubleRewardDataList.Add(item);
                }
                else
                {
                    Debug.LogError(string.Format("双倍奖励id:{0}没有配置在表中", int.Parse(name)));
                }
            }
        }

        DateTime now = ServerTimeSynch.GetServerTime();
        // Activities are switched on only while server time is strictly between the start and end
        // times; outside that window the map stays empty from the clear above. Ids with no case
        // below are listed but never switched on.
        if (now > ActivityDoubleReward.startTime && now < ActivityDoubleReward.endTime)
        {
            for (int i = 0; i < doubleRewardDataList.Count; i++)
            {
                switch (doubleRewardDataList[i].id)
                {
                    case DoubleActivity.ROBGOLD:
                        ActivityDoubleReward.doubleActivityMap[DoubleType.ROBGOLD] = true;
                        break;
                    case DoubleActivity.TEAM:
                        ActivityDoubleReward.doubleActivityMap[DoubleType.TEAM] = true;
                        break;
                    case DoubleActivity.FLAGON:
                        ActivityDoubleReward.doubleActivityMap[DoubleType.FLAGON] = true;
                        break;
                    case DoubleActivity.SEEK:
                        ActivityDoubleReward.doubleActivityMap[DoubleType.SEEK] = true;
                        break;
                    case DoubleActivity.ROBRUNE:
                        ActivityDoubleReward.doubleActivityMap[DoubleType.ROBRUNE] = true;
                        break;
                    case DoubleActivity.GOLDROAL:
                        ActivityDoubleReward.doubleActivityMap[DoubleType.GOLDROAL] = true;
                        break;
                    case DoubleActivity.HARDLEVELDAYTIMES:
                        ActivityDoubleReward.doubleActivityMap[DoubleType.HARDLEVELDAYTIMES] = true;
                        break;
                    case DoubleActivity.HARDLEVELTIMES:
                        ActivityDoubleReward.doubleActivityMap[DoubleType.HARDLEVELTIMES] = true;
                        break;
                    case DoubleActivity.NORMALLEVEL:
                        ActivityDoubleReward.doubleActivityMap[DoubleType.NORMALLEVEL] = true;
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Shows a sent or failed hint based on the boolean "result" in the reply content.
    /// </summary>
    private void onReceiveRequestCode(Packet packet)
    {
        int code = packet.jsonObj.getInt("code");
        if (packet.jsonObj.Count() > 0 && code == 0)
        {
            JSONObject json = packet.jsonObj.getJSONObject("content");
            bool result = json.getBoolean("result");
            if (result)
            {
                NGUIManager.instance.hintPanel.ShowHint(StrUtil.GetStr("发送成功"), 0);
            }
            else
            {
                NGUIManager.instance.hintPanel.ShowHint(StrUtil.GetStr("发送失败"), 0);
            }
        }
    }

    /// <summary>
    /// Passes the content to the check-code listener on success. The button is re-enabled whatever
    /// the reply code, so a failed check still lets the user retry.
    /// </summary>
    private void onReceiveCheckCode(Packet packet)
    {
        int code = packet.jsonObj.getInt("code");
        if (packet.jsonObj.Count() > 0 && code == 0)
        {
            JSONObject jsonContent = packet.jsonObj.getJSONObject("content");

            if (receiveCheckCode != null)
                receiveCheckCode(jsonContent);
        }
        //设置可点击（在ActivityBindMobil中设置不可点击）
        ActivityBindMobil.Instance.SetBtnEnable(true);
    }
}
