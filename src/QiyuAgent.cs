/*
 * Holds the client state of the three qiyu kinds (hero, shop and coffer, indexed 0, 1 and 2 in
 * qiyuNames, m_qiyuTypes and the IsOverTime calls) and exchanges it with the server over the QIYU
 * and SHOP_ZUIHOU modules. The constructor registers main-city entry callbacks and the reply
 * handlers. LevelEndHandle or SendGetAll start a GET, and OnGetAll rebuilds info from the reply;
 * while the shop window is open it chains a shop request that OnGetShop fills in. Abandon, recruit
 * and buy requests share the m_hasReceiveBuyResult busy flag and m_requireBuyIndex, which their
 * reply handlers reset after refreshing any open qiyu panel.
 */
using NetCore;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A single qiyu entry. time defaults to DateTime(0), which is year 1, so with a configured
/// countdown it compares as expired. index stays -1 unless OnGetShop sets it from the server.
/// </summary>
public class QiyuItem
{
    public string id;
    public DateTime time = new DateTime(0);
    public bool bought = false;
    public QiyuRewardCfg cfg;
    public int index = -1;
}

/// <summary>
/// Rebuilt by OnGetAll and OnGetShop. goldAventureTime stays DateTime(0) when no coffer is live,
/// and each shop item copies earthAventureTime as its own time.
/// </summary>
public class QiyuInfo
{
    public List<QiyuItem> heroAdventures = new List<QiyuItem>();
    public DateTime earthAventureTime = new DateTime(0);
    public List<QiyuItem> earthAdventures = new List<QiyuItem>();
    public DateTime goldAventureTime = new DateTime(0);
}

public class QiyuAgent
{
    PackTool.TimerFrame.Frame FrameUpdateFlag;
    private int counter = 0;
    private static Action cdv = null;
    public Dictionary<int, string> qiyuNames = new Dictionary<int, string>();
    public QiyuInfo info = new QiyuInfo();
    /// <summary>
    /// m_requireBuyIndex holds the id or shop index of the request in flight, and -1 means none.
    /// m_hasReceiveBuyResult is false between a send and its reply, and SendAbandonHero,
    /// SendAbandonCoffer, SendRecruit and SendBuy return early while it is false.
    /// </summary>
    public int m_requireBuyIndex = -1;
    public bool m_hasReceiveBuyResult = true;
    /// <summary>
    /// Flags from the last level end, one per kind 0 to 2, which ShowMaincityWnd consumes.
    /// </summary>
    private bool[] m_qiyuTypes = new bool[3];
    /// <summary>
    /// Replies are matched by message type and module. The POST that SendGetShop sends to
    /// SHOP_ZUIHOU lands in OnGetShop, and the DELETE that SendBuy sends lands in OnBuy.
    /// </summary>
    public QiyuAgent()
    {
        qiyuNames[0] = StrUtil.GetStr("英雄相遇");
        qiyuNames[1] = StrUtil.GetStr("地精游商");
        qiyuNames[2] = StrUtil.GetStr("金库看守");

        // 主城功能入口检查
        MainThread.instance.nguiManager.mainCityAgent.AddCheckShowCallback(SystemManager.SystemEnum.adventure, IsHaveQiyu);
		// Clicking the adventure entry only clears the flag that LevelEndHandle raised.
		MainThread.instance.nguiManager.mainCityAgent.AddClickCallback(SystemManager.SystemEnum.adventure, () => 
		{
            MainThread.instance.nguiManager.mainCityAgent.HideFlag(SystemManager.SystemEnum.adventure);
        });
        MainThread.instance.nguiManager.mainCityAgent.AddClickCallback(SystemManager.SystemEnum.qiyuShop, () => MainThread.instance.nguiManager.ShowPanel("qiyuShop"));

        // 发包协议注册
        NetDispatcher.RegisterMessage((int)MessageType.GET, MessageModule.QIYU, OnGetAll);
        NetDispatcher.RegisterMessage((int)MessageType.DELETE, MessageModule.QIYU, OnAbandon);
        NetDispatcher.RegisterMessage((int)MessageType.POST, MessageModule.QIYU, OnRecruit);
        NetDispatcher.RegisterMessage((int)MessageType.CONTROL, MessageModule.QIYU, OnEnterCoffer);

        NetDispatcher.RegisterMessage((int)MessageType.POST, MessageModule.SHOP_ZUIHOU, OnGetShop);
        NetDispatcher.RegisterMessage((int)MessageType.DELETE, MessageModule.SHOP_ZUIHOU, OnBuy);
    }

    public static int obtainGold = 0;

    /// <summary>
    /// isFirst is not read. Returns false until all config is loaded, because IsOverTime reads
    /// QiyuConfig.eventTriggers.
    /// </summary>
    public bool IsHaveQiyu(bool isFirst)
    {
        if(!AllConfigLoad.instance.isDone)
            return false;
        if (IsHaveQiyuHero())
            return true;
        if (IsHaveQiyuShop())
            return true;
        if (IsHaveQiyuCoffer())
            return true;
        return false;
    }

    public bool IsHaveQiyuHero()
    {
        foreach(var item in info.heroAdventures)
        {
            if (! IsOverTime(item.time, 0))
                return true;
        }
        return false;
    }

    public bool IsHaveQiyuShop()
    {
        foreach (var item in info.earthAdventures)
        {
            if (!IsOverTime(item.time, 1))
                return true;
        }
        return false;
    }

    public bool IsHaveQiyuCoffer()
    {
        return !IsOverTime(info.goldAventureTime, 2);
    }

    /// <summary>
    /// Matches are collected first and removed in a second loop, because removing from a List while
    /// a foreach walks it throws InvalidOperationException. The coffer time is left as it is.
    /// </summary>
    public void CheckEventOverTime()
    {
        List<QiyuItem> deleteList = new List<QiyuItem>();
        foreach (var item in info.heroAdventures)
        {
            if (IsOverTime(item.time, 0))
                deleteList.Add(item);
        }
        foreach (var item in deleteList)
        {
            info.heroAdventures.Remove(item);
        }

        deleteList.Clear();
        foreach (var item in info.earthAdventures)
        {
            if (IsOverTime(item.time, 1))
                deleteList.Add(item);
        }
        foreach (var item in deleteList)
        {
            info.earthAdventures.Remove(item);
        }
    }

    /// <summary>
    /// An entry expires downCount minutes after t, judged against server time. For the coffer kind
    /// the window is shortened by cofferLevelTime / 60 (integer division) plus one: downCount 60
    /// with cofferLevelTime 120 gives 60 - 2 - 1 = 57 minutes. A type with no loaded trigger row
    /// makes the dictionary throw KeyNotFoundException.
    /// </summary>
    public bool IsOverTime(DateTime t, int type)
    {
        int span = type != (int)QiyuEnum.coffer ? QiyuConfig.eventTriggers[type].downCount :
            QiyuConfig.eventTriggers[type].downCount - QiyuConfig.cofferLevelTime / 60 - 1;
        return t.AddMinutes(span).Ticks < ServerTimeSynch.GetServerTime().Ticks;
    }

    public void RemoveCoffer()
    {
        info.goldAventureTime = new DateTime(0);
    }

    /// <summary>
    /// Copies up to three booleans, and slots past the server array keep their earlier value. If
    /// any kind fired, raises the adventure flag and refetches every event.
    /// </summary>
    public void LevelEndHandle(JSONArray qiyuJsonTypes, bool notShowInMaincity = false)
    {
        for (int i = 0; i < qiyuJsonTypes.Count() && i < m_qiyuTypes.Length; i++)
        {
            m_qiyuTypes[i] = qiyuJsonTypes.getBoolean(i);
        }
        if (m_qiyuTypes[0] || m_qiyuTypes[1] || m_qiyuTypes[2])
        {
            MainThread.instance.nguiManager.mainCityAgent.ShowFlag(SystemManager.SystemEnum.adventure);
            SendGetAll();
        }
    }

    /// <summary>
    /// The tip receives the current array, and then a fresh all-false array replaces it. Later
    /// calls therefore return false until LevelEndHandle sets flags again.
    /// </summary>
    public bool ShowMaincityWnd(Action cb)
    {
        for (int i = 0; i < m_qiyuTypes.Length; i++)
        {
            if (m_qiyuTypes[i])
            {
                UIPanelQiyuTongguanTip.Open(m_qiyuTypes, cb);
                m_qiyuTypes = new bool[3];
                return true;
            }
        }
        return false;
    }

    public void SendGetAll()
    {
        MainThread.instance.StartCoroutine(WaitServerTime());
    }

    /// <summary>
    /// Polls once per frame until server time is synchronised, because OnGetAll decides expiry from
    /// ServerTimeSynch.GetServerTime().
    /// </summary>
    IEnumerator WaitServerTime()
    {
        while (!Singleton<ServerTimeSynch>.Instance.isDone)
        {
            yield return 0;
        }
        MainThread.instance.net.SocketSend(new Packet((int)MessageType.GET, (byte)MessageModule.QIYU, null));
    }

    void SendGetShop()
    {
        MainThread.instance.net.SocketSend(new Packet((int)MessageType.POST, (byte)MessageModule.SHOP_ZUIHOU, null));
    }

    /// <summary>
    /// item.id must parse as an int; otherwise int.Parse throws before the busy flag is set.
    /// OnAbandon handles the reply.
    /// </summary>
    public void SendAbandonHero(QiyuItem item)
    {
        if (!m_hasReceiveBuyResult)
            return;
        m_requireBuyIndex = int.Parse(item.id);
        m_hasReceiveBuyResult = false;

        JSONObject jsonObject = new JSONObject();
        jsonObject.put("eventDataId", item.id);
        jsonObject.put("type", (int)QiyuEnum.hero);

        MainThread.instance.net.SocketSend(new Packet((int)MessageType.DELETE, (byte)MessageModule.QIYU, jsonObject));
    }

    /// <summary>
    /// Same exchange as SendAbandonHero, but for the coffer reward row chosen by QiyuConfig.Init.
    /// </summary>
    public void SendAbandonCoffer()
    {
        if (!m_hasReceiveBuyResult)
            return;
        m_requireBuyIndex = int.Parse(QiyuConfig.cofferRewardCfg.id);
        m_hasReceiveBuyResult = false;

        JSONObject jsonObject = new JSONObject();
        jsonObject.put("eventDataId", QiyuConfig.cofferRewardCfg.id);
        jsonObject.put("type", (int)QiyuEnum.coffer);

        MainThread.instance.net.SocketSend(new Packet((int)MessageType.DELETE, (byte)MessageModule.QIYU, jsonObject));
    }

    /// <summary>
    /// Sends the row's own type rather than a fixed one. The reply lands in OnRecruit.
    /// </summary>
    public void SendRecruit(QiyuItem item)
    {
        if (!m_hasReceiveBuyResult)
            return;
        m_requireBuyIndex = int.Parse(item.id);
        m_hasReceiveBuyResult = false;

        JSONObject jsonObject = new JSONObject();
        jsonObject.put("eventDataId", item.id);
        jsonObject.put("type", item.cfg.type);

        MainThread.instance.net.SocketSend(new Packet((int)MessageType.POST, (byte)MessageModule.QIYU, jsonObject));
    }

    /// <summary>
    /// Codes -1 to -4 return and leave info unchanged.
    /// </summary>
    void OnGetAll(Packet packet)
    {
        int code = packet.jsonObj.getInt("code");
        if (code != 0)
        {
            if (code == -1)
                return;
            if (code == -2)
                return;
            if (code == -3)
                return;
            if (code == -4)
                return;
        }

        JSONObject content = packet.jsonObj.getJSONObject("content");

        // A new list replaces the old one, so references taken earlier still see the previous
        // entries. rewardCfgs[temp.id] throws KeyNotFoundException for an id missing from the
        // reward table.
        info.heroAdventures = new List<QiyuItem>();
        JSONArray heros = content.getJSONArray("heroAdventures");
        for (int i = 0; i < heros.Count(); i++)
        {
            JSONObject heroInfo = heros.getJSONObject(i);
            QiyuItem temp = new QiyuItem();
            temp.id = heroInfo.getString("eventDateId");
            temp.time = UIHelper.JavaTicks2DateTime(heroInfo.getLong("triggerDate"));
            temp.cfg = QiyuConfig.rewardCfgs[temp.id];
            info.heroAdventures.Add(temp);
        }

        // The shop is requested only while this window is open. OnGetShop copies this time into
        // each item, which is why it is set before the request.
        info.earthAventureTime = UIHelper.JavaTicks2DateTime(content.getLong("earthAventureTime"));
        if (!IsOverTime(info.earthAventureTime, (int)QiyuEnum.shop))
            SendGetShop();

        // Starts from DateTime(0). The first unexpired entry, in the order getNames returns the
        // names, becomes the live coffer; if none is live, the reset value stays.
        info.goldAventureTime = new DateTime(0);
        if (content.has("goldAdventures"))
        {
            JSONObject golds = content.getJSONObject("goldAdventures");
            string[] names = JSONObject.getNames(golds);
            foreach (var name in names)
            {
                DateTime time = UIHelper.JavaTicks2DateTime(golds.getLong(name));
                if (!IsOverTime(time, (int)QiyuEnum.coffer))
                {
                    info.goldAventureTime = time;
                    break;
                }
            }
        }
    }

    void OnGetShop(Packet packet)
    {
        int code = packet.jsonObj.getInt("code");
        if (code != 0)
        {
            if (code == -3)
                return;
            if (code == -4)
                return;
            if (code == -1)
                return;
            if (code == -2)
                return;
        }

        // Clears and refills the same list in place, unlike the hero list in OnGetAll.
        info.earthAdventures.Clear();

        JSONObject content = packet.jsonObj.getJSONObject("content");
        JSONArray goods = content.getJSONArray("rewardShopGoods");
        for (int i = 0; i < goods.Count(); i++)
        {
            JSONObject goodsInfo = goods.getJSONObject(i);

            QiyuItem temp = new QiyuItem();
            temp.id = goodsInfo.getString("id");                        // 根据此ID查询QiyuConfig.rewardCfgs中的各项详情
            temp.index = goodsInfo.getInt("index");                     // 用于发送购买请求
            temp.cfg = QiyuConfig.rewardCfgs[temp.id];                  // 服务器的临时ID是指向本地配置文件中的各ID
            temp.time = info.earthAventureTime;                         // 此日期是相遇最后时间的表征
            temp.bought = goodsInfo.getInt("buyTimes") != 0;            // 0购买 1已购买
            info.earthAdventures.Add(temp);
        }
    }

    /// <summary>
    /// The reward row's type decides the outcome. A hero entry is removed with a hint for backCount
    /// of backItemId, or the coffer time is cleared. An id missing from rewardCfgs is logged and
    /// returns early.
    /// </summary>
    void OnAbandon(Packet packet)
    {
        int code = packet.jsonObj.getInt("code");
        if (code != 0)
        {
            if (code == -4)
                return;
        }
        else
        {
            JSONObject content = packet.jsonObj.getJSONObject("content");
            string id = content.getString("eventDataId");
            QiyuRewardCfg cfg;
            if (!QiyuConfig.rewardCfgs.TryGetValue(id, out cfg))
            {
                Debuger.LogError("奇遇无视，找不到奖励配置 id =" + id);
                return;
            }
            bool success = content.getBoolean("success");
            if (success)
            {
                if (cfg.type == (int)QiyuEnum.hero)
                {
                    QiyuItem temp = null;
                    foreach (var item in info.heroAdventures)
                    {
                        if (item.id == id)
                        {
                            temp = item;
                            break;
                        }
                    }
                    // Even when the entry is already gone, the busy state is cleared so that later
                    // requests are not blocked.
                    if (temp == null)
                    {
                        Debuger.LogError("奇遇无视，找不到对应的项");
                        FlashHeroWnd();
                        m_requireBuyIndex = -1;
                        m_hasReceiveBuyResult = true;
                        return;
                    }
                    info.heroAdventures.Remove(temp);
                    MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("获得{0}个{1}", temp.cfg.backCount, MainThread.instance.itemManager.GetItemName(temp.cfg.backItemId)), 0);
                }
                else if (cfg.type == (int)QiyuEnum.coffer)
                {
                    RemoveCoffer();
                }
            }
        }

        // Both panels are refreshed because the reply may concern either kind, and the busy state
        // resets last.
        FlashHeroWnd();
        FlashCofferWnd();

        m_requireBuyIndex = -1;
        m_hasReceiveBuyResult = true;
    }

    /// <summary>
    /// On success, removes the matching hero entry and shows a hint. With a non-empty roleId the
    /// hint names count of itemId; otherwise it names the fujiangId prototype. A non-zero code goes
    /// straight to the refresh and the reset.
    /// </summary>
    void OnRecruit(Packet packet)
    {
        int code = packet.jsonObj.getInt("code");
        if (code == 0)
        {
            JSONObject content = packet.jsonObj.getJSONObject("content");
            string id = content.getString("eventDataId");
            bool success = content.getBoolean("success");

            // The busy state is cleared here because the return skips the reset at the end.
            if (!success)
            {
                MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("无视英雄奇遇失败"), 0);
                FlashHeroWnd();
                m_requireBuyIndex = -1;
                m_hasReceiveBuyResult = true;
                return;
            }

            QiyuItem temp = null;
            foreach (var item in info.heroAdventures)
            {
                if (item.id == id)
                {
                    temp = item;
                    break;
                }
            }
            if (temp == null)
            {
                Debuger.LogError("奇遇招募，找不到对应的项");
                FlashHeroWnd();
                m_requireBuyIndex = -1;
                m_hasReceiveBuyResult = true;
                return;
            }
            if (temp.cfg.roleId != string.Empty)
            {
                MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("获得{0}个{1}", temp.cfg.count, MainThread.instance.itemManager.GetItemName(temp.cfg.itemId)), 0);
            }
            else
            {
                MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("获得{0}", RolePrototype.Get(temp.cfg.fujiangId).name), 0);
            }
            info.heroAdventures.Remove(temp);
        }

        FlashHeroWnd();

        m_requireBuyIndex = -1;
        m_hasReceiveBuyResult = true;
    }

    /// <summary>
    /// An unparsable or zero progress node is sent as 1, so "0" becomes 1. This does not touch the
    /// busy flag. OnEnterCoffer handles the reply, since both use CONTROL on QIYU.
    /// </summary>
    public void SendCofferFinish(int cutHp)
    {
        JSONObject jo = new JSONObject();
        jo.put("hp", cutHp);

        int maxLevel;
        string levelStr = GameData.instance.summoner.battleRecord.GetCurrentLevelNode(true);
        if (!int.TryParse(levelStr, out maxLevel))
        {
            Debuger.ErrorLog("金库看守解析最高关卡出错");
            maxLevel = 1;
        }
        if (0 == maxLevel)
            maxLevel = 1;
        jo.put("maxProgress", maxLevel);
        LevelLogicBattle.AddBattleInfo(jo);

        MainThread.instance.net.SocketSend(new Packet((int)MessageType.CONTROL, (byte)MessageModule.QIYU, jo));
    }

    /// <summary>
    /// The coffer is cleared before the code is checked, so even a failed reply ends it locally. On
    /// success obtainGold is stored, and a current LevelLogicQiyuCoffer finishes through WaitToEnd;
    /// any other code calls ChangeZhucheng.
    /// </summary>
    void OnEnterCoffer(Packet packet)
    {
        MainThread.instance.nguiManager.qiyuAgent.RemoveCoffer();
        int code = packet.jsonObj.getInt("code");
        if (code == 0)
        {
            obtainGold = packet.jsonObj.getJSONObject("content").getInt("obtainGold");
            LevelLogicQiyuCoffer logic = LevelLogicManage.instance.m_curlogic as LevelLogicQiyuCoffer;
            if (logic == null)
                return;
            MainThread.instance.StartCoroutine(logic.WaitToEnd());
        }
        else
        {
            MainThread.instance.ChangeZhucheng();
        }
    }

    /// <summary>
    /// Shop items are identified by their server index. OnBuy finds the item again through
    /// m_requireBuyIndex, because it reads no index from the reply.
    /// </summary>
    public void SendBuy(QiyuItem item)
    {
        if (!m_hasReceiveBuyResult)
            return;
        m_requireBuyIndex = item.index;
        m_hasReceiveBuyResult = false;

        JSONObject jsonObject = new JSONObject();
        jsonObject.put("index", item.index);

        MainThread.instance.net.SocketSend(new Packet((int)MessageType.DELETE, (byte)MessageModule.SHOP_ZUIHOU, jsonObject));
    }

    /// <summary>
    /// Flags every shop item whose index matches, not only the first.
    /// </summary>
    public void OnBuy(Packet packet)
    {
        int code = packet.jsonObj.getInt("code");
        if (code == 0)
        {
            JSONObject content = packet.jsonObj.getJSONObject("content");
            if (content.getBoolean("success"))
            {
                bool find = false;
                foreach (var item in info.earthAdventures)
                {
                    if (item.index == m_requireBuyIndex)
                    {
                        find = true;
                        item.bought = true;
                    }
                }
                if (!find)
                {
                    Debuger.LogError("奇遇找不到购买完找不到商品");
                }
            }
        }
        FlashShopWnd();

        m_requireBuyIndex = -1;
        m_hasReceiveBuyResult = true;
    }

    /// <summary>
    /// Each Flash method refreshes its panel only when the panel exists and is active in the
    /// hierarchy. Otherwise a reply changes only info.
    /// </summary>
    void FlashHeroWnd()
    {
        UIPanelBase panel = MainThread.instance.nguiManager.GetPanel("qiyuFujiang");
        if (panel != null && panel.gameObject.activeInHierarchy)
        {
            panel.UpdatePanel(null);
        }
    }

    void FlashCofferWnd()
    {
        UIPanelBase panel = MainThread.instance.nguiManager.GetPanel("qiyuCoffer");
        if (panel != null && panel.gameObject.activeInHierarchy)
        {
            panel.UpdatePanel(null);
        }
    }

    void FlashShopWnd()
    {
        UIPanelBase panel = MainThread.instance.nguiManager.GetPanel("qiyuShop");
        if (panel != null && panel.gameObject.activeInHierarchy)
        {
            panel.UpdatePanel(null);
        }
    }

    #region 金库看守掉落金币和boss属性

    /// <summary>
    /// Each band is open at bloodLeft and closed at bloodRight: with bands (0,30] and (30,60], 30
    /// falls in the first and 31 in the second. Returns null for 0 and for values past the last
    /// band.
    /// </summary>
    public QiyuCofferDrop FindConfig(int hpCutPercent)
    {
        for (int i = 0; i < QiyuConfig.cofferDrops.Count; i++)
        {
            QiyuCofferDrop d = QiyuConfig.cofferDrops[i];
            if (hpCutPercent > d.bloodLeft && hpCutPercent <= d.bloodRight)
                return d;
        }
        return null;
    }

    /// <summary>
    /// Every band fully passed adds its width times goldValue / percent, and the band holding
    /// hpCutPercent adds only the part reached. With bands (0,30] and (30,60], goldValue 300 and
    /// 600 and percent 30, hpCutPercent 45 gives 30*300/30 + 15*600/30 = 600. Integer division
    /// drops fractions per band, and values past the last band sum every band.
    /// </summary>
    public int CofferDropGold(int hpCutPercent)
    {
        int sum = 0;
        if (hpCutPercent == 0)
            return 0;
        for (int i = 0; i < QiyuConfig.cofferDrops.Count; i++)
        {
            QiyuCofferDrop d = QiyuConfig.cofferDrops[i];
            // The band's reward id is column rewardIdx of the boss row matched to the player's
            // current level.
            RewardData.Reward reward = RewardData.GetRewardByID(QiyuConfig.GetMonsterProp().rewards[d.rewardIdx]);
            if (hpCutPercent > d.bloodLeft && hpCutPercent <= d.bloodRight)
            {
                sum += (hpCutPercent - d.bloodLeft) * reward.goldValue / d.percent;
                return sum;
            }
            else
            {
                sum += (d.bloodRight - d.bloodLeft) * reward.goldValue / d.percent;
            }
        }
        return sum;
    }

    #endregion
}
