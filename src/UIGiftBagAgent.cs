/*
 * Tracks two server-driven offers shown in the main city: a gift bag and an adventure gift. The
 * constructor registers the main city show and click callbacks and the network handlers. Server
 * replies and pushes update the ids, end times and active flags, and the main city show checks
 * read that state. When an offer has expired but its id is still below the config count, a show
 * check sends one refresh request and keeps the icon visible until a reply rearms the one-shot
 * flags. Open panels are redrawn through m_mainGiftPanel and the recallPanel delegate.
 */
using System;
using System.Collections.Generic;
using NetCore;
using UnityEngine;

public class UIGiftBagAgent
{
    /// <summary>
    /// Callback used to refresh the adventure panel: true asks it to close, false asks it to
    /// redraw.
    /// </summary>
    public delegate void RecallToUpAdventureP(bool isClose);

    public int m_bigId;
    public bool IsActivety;
    public DateTime m_timeEnd;
    private UIGiftBagPanel m_mainGiftPanel;

    /// <summary>
    /// Adventure gift id from the last push. m_aInfo is its config row, or null when the id is not
    /// in the table.
    /// </summary>
    public int m_AGiftId;
    public bool m_isGiftActivety;
    public DateTime m_giftTimeEnd;
    public GiftBagInfo.AdventureInfo m_aInfo;
    public GiftBagInfo.AdventureInfo m_buyInfo;

    /// <summary>
    /// m_isFirstGetAdvent makes the next ShowPanel open the adventure panel by itself.
    /// m_isReturnBuy marks a purchase that is waiting for the following push.
    /// </summary>
    public bool m_isFirstGetAdvent;
    public bool m_isReturnBuy;
    public bool m_isClickAdvent;

    public RecallToUpAdventureP recallPanel;

    /// <summary>
    /// One-shot flags. The two request flags allow one refresh request per expiry, and the two icon
    /// flags allow one sprite change per reply. Replies and Reset set them back to true.
    /// </summary>
    public bool IsSendAgreement = true;
    public bool IsUpdateIcon = true;

    public bool IsSend = true;

    public bool UpdateIcon = true;
    
   

    public UIGiftBagAgent()
    {
        AddModuleListener();
        AddAdventureModuleListener();
        // The gift bag push and the reply to its request both go to ReceivePack. The adventure
        // push and the adventure request reply both go to ReciveAdventurePush.
        Singleton<NetDispatcher>.Instance.registerMessage((int)NetMesType.NetCmd.SMSG_GIFT_BEGIN_PUSH, (int)NetMesType.NetModule.GIFT_BAG, ReceiveGiftPush);
        Singleton<NetDispatcher>.Instance.registerMessage((int)NetMesType.NetCmd.CMSG_GIFT_BEGIN_REQUEST, (int)NetMesType.NetModule.GIFT_BAG, ReceiveGiftResult);
        Singleton<NetDispatcher>.Instance.registerMessage((int)NetMesType.NetCmd.SMSG_EVENT_GIFT_BEGIN_PUSH, (int)NetMesType.NetModule.GIFT_BAG, ReciveAdventurePush);
        Singleton<NetDispatcher>.Instance.registerMessage((int)NetMesType.NetCmd.CMSG_EVENT_GIFT_BEGIN_REQUEST, (int)NetMesType.NetModule.GIFT_BAG, ReciveAdventurePush);
        Singleton<NetDispatcher>.Instance.registerMessage((int)NetMesType.NetCmd.CMSG_EVENT_GIFT_BUY, (int)NetMesType.NetModule.GIFT_BAG, ReciveBuyResult);
    }

    public void AddModuleListener()
    {
        MainThread.instance.nguiManager.mainCityAgent.AddCheckShowCallback(SystemManager.SystemEnum.GiftBag, IsShowIcon);
        MainThread.instance.nguiManager.mainCityAgent.AddClickCallback(SystemManager.SystemEnum.GiftBag, () =>
        {
            MainThread.instance.nguiManager.ShowPanel("UiGiftBag", null);
        });
    }


    public void InitPanel(UIGiftBagPanel panel = null)
    {
        this.m_mainGiftPanel = panel;
    }

    /// <summary>
    /// Rearms every one-shot flag and clears the click flag, so the next show check may send a
    /// request and redraw the icon again.
    /// </summary>
    public void Reset()
    {
        IsSendAgreement = true;
        IsUpdateIcon = true;
        IsSend = true;
        UpdateIcon = true;
        m_isClickAdvent = false;
    }

    private bool IsShowIcon(bool isFoot)
    {
        if (IsActivety)
        {
            DateTime curTime = ServerTimeSynch.GetServerTime();
            // Offer is active and not yet expired: the icon sprite changes once per reply, and the
            // icon is shown.
            if (m_timeEnd > curTime)
            {
                if (IsUpdateIcon)
                {
                    var info =  GiftBagInfo.GetGiftInfo(m_bigId);
                    if (info != null )
                    {
                        MainThread.instance.nguiManager.mainCityAgent.ChageFalgSprite(SystemManager.SystemEnum.GiftBag, info.m_iconId);
                        IsUpdateIcon = false;
                    }
                }
                return true;
            }
            else
            {
                //再发一次请求 刷新礼包的状态
                if ((m_bigId >= 0) && (m_bigId < GiftBagInfo.m_allCount))
                {
                    // Only the first expired check sends a request. Later checks keep the icon
                    // visible without resending until ReceivePack rearms IsSendAgreement. For
                    // example, with m_allCount 5, id 4 sends a request while id 5 hides the icon.
                    if (IsSendAgreement)
                    {
                        SendGift();
                        IsSendAgreement = false;
                    }
                    return true;
                }

                return false;
            }
        }
        return false;
    }

    public void SendGift()
    {
        JSONObject jsonObject = new JSONObject();
        // Sends an empty body. The reply comes back under CMSG_GIFT_BEGIN_REQUEST and is handled
        // by ReceiveGiftResult.
        MainThread.instance.net.SocketSend(new Packet((int)NetMesType.NetCmd.CMSG_GIFT_BEGIN_REQUEST, (byte)NetMesType.NetModule.GIFT_BAG, jsonObject));
    }

    void ReceiveGiftResult(Packet packet)
    {
        ReceivePack(packet);
    }

    void ReceiveGiftPush(Packet packet)
    {
        ReceivePack(packet);
    }

    void ReceivePack(Packet packet, bool isSend = true)
    {
        int code = packet.jsonObj.getInt("code");

        // Non-zero codes are ignored. An isShow value other than 0 or 1 leaves IsActivety
        // unchanged, so an earlier true still causes the new time and id to be read.
        if (code == 0)
        {
            JSONObject jsonObject = packet.jsonObj.getJSONObject("content");
            int isShow = jsonObject.getInt("isShow");
            if (isShow == 0)
            {
                IsActivety = false;
            }
            else if(isShow == 1)
            {
                IsActivety = true;
            }

            if (IsActivety)
            {
                // The end time arrives as Java-style ticks and UIHelper converts it. The open
                // panel is then redrawn, and both flags are rearmed for the new offer.
                long time = jsonObject.getLong("time");
                m_timeEnd = UIHelper.JavaTicks2DateTime(time);
                m_bigId = jsonObject.getInt("id");//id 
                if (m_mainGiftPanel != null)
                {
                    m_mainGiftPanel.UpDatePanel();
                }
                IsSendAgreement = true;
                IsUpdateIcon = true;
            }

        }
    }

    // -------下面为奇遇礼包的事件

    public void AddAdventureModuleListener()
    {
        MainThread.instance.nguiManager.mainCityAgent.AddCheckShowCallback(SystemManager.SystemEnum.AdventureGiftBag, IsShowAdventureIcon);
        MainThread.instance.nguiManager.mainCityAgent.AddClickCallback(SystemManager.SystemEnum.AdventureGiftBag, () =>
        {
            m_isClickAdvent = true;
            MainThread.instance.nguiManager.ShowPanel("UiQiYun", null);
        });
    }

    private bool IsShowAdventureIcon(bool isFoot)
    {
        if (m_isGiftActivety)
        {
            DateTime curTime = ServerTimeSynch.GetServerTime();
            if (m_giftTimeEnd > curTime)
            {

                if (UpdateIcon && m_aInfo!=null)
                {
                    MainThread.instance.nguiManager.mainCityAgent.ChageFalgSprite(SystemManager.SystemEnum.AdventureGiftBag, m_aInfo.m_icon);
                    UpdateIcon = false;
                }

                return true;
            }
            else
            {
                // Uses the same expiry rule as the gift bag, bounded by
                // GiftBagInfo.m_allAdventrue. IsSend limits it to one request until the next push.
                if ((m_AGiftId >= 0) && (m_AGiftId < GiftBagInfo.m_allAdventrue))
                {
                    if (IsSend)
                    {
                        SendAdventureGift();
                        IsSend = false;
                    }

                    return true;
                }

                return false;
            }
        }
        return false;
    }

    public void SendAdventureGift()
    {
        JSONObject jsonObject = new JSONObject();
        MainThread.instance.net.SocketSend(new Packet((int)NetMesType.NetCmd.CMSG_EVENT_GIFT_BEGIN_REQUEST, (byte)NetMesType.NetModule.GIFT_BAG, jsonObject));
    }

    //-------------------------协议----------

    void ReciveAdventurePush(Packet packet)
    {
        int code = packet.jsonObj.getInt("code");

        if (code == 0)
        {
            JSONObject jsonObject = packet.jsonObj.getJSONObject("content");
            int isShow = jsonObject.getInt("isShow");
            if (isShow == 0)
            {
                m_isGiftActivety = false;
                m_isFirstGetAdvent = false;
            }
            else if (isShow == 1)
            {
                m_isGiftActivety = true;
            }

            if (m_isGiftActivety)
            {
                long time = jsonObject.getLong("time");
                m_giftTimeEnd = UIHelper.JavaTicks2DateTime(time);
                m_AGiftId = jsonObject.getInt("id");
                // Null when the id has no config row; both the panel and the icon check guard
                // against that.
                m_aInfo = GiftBagInfo.GetAdventureInfo(m_AGiftId);

                // isFirst decides whether ShowPanel opens the panel by itself; any value other
                // than 0 or 1 keeps the previous flag.
                int firstInt = jsonObject.optInt("isFirst");
                if (firstInt == 0)
                {
                    m_isFirstGetAdvent = false;
                }
                else if (firstInt == 1)
                {
                    m_isFirstGetAdvent = true;
                }

                // Redraws an open adventure panel before the flags are rearmed and before the
                // automatic open is decided.
                if (recallPanel != null)
                {
                    recallPanel(false);
                }

                IsSend = true;
                UpdateIcon = true;

                // A push that arrives after a purchase cancels the automatic open, so buying does
                // not pop the panel up again. It also clears the pending-buy marker.
                if (m_isReturnBuy)
                {
                    m_isFirstGetAdvent = false;
                    m_isReturnBuy = false;
                }

                ShowPanel();
            }
            else
            {
                // The offer is no longer active, so an open adventure panel is asked to close.
                if (recallPanel != null)
                {
                    recallPanel(true);
                }
            }
        }
    }

    void ShowPanel()
    {
        // Opens only in the main city and only while no guide is playing. Otherwise the flag stays
        // set.
        if (m_isFirstGetAdvent && MainThread.instance.IsMainCity() && !UIGuideMgr.IsGuidePlaying)
        {
            MainThread.instance.nguiManager.ShowPanel("UiQiYun", null);
            m_isFirstGetAdvent = false;
        }
    }

    //购买奇遇礼包
    public void SendBuyAdventure(GiftBagInfo.AdventureInfo info)
    {
        if (info == null)
        {
            return;
        }
        // Stored so that ReciveBuyResult can show this gift's reward, because the reply content is
        // only a boolean.
        m_buyInfo = info;
        Dictionary<string, object> dataDic = new Dictionary<string, object>();
        dataDic.Add("giftId", m_buyInfo.id);
        Packet packet = new Packet((int)NetMesType.NetCmd.CMSG_EVENT_GIFT_BUY, (byte)NetMesType.NetModule.GIFT_BAG, new JSONObject(dataDic));
        // Set before sending, so the next adventure push suppresses the automatic panel open.
        m_isReturnBuy = true;
        MainThread.instance.net.SocketSend(packet);
    }

    //购买奇遇礼包返回
    void ReciveBuyResult(Packet pack)
    {
        int code = pack.jsonObj.getInt("code");
        if (code == 0)
        {
            // A false result or a non-zero code shows nothing.
            bool result = pack.jsonObj.getBoolean("content");
            if (result == true)
            {
                MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("购买成功"));
                if (m_buyInfo == null)
                {
                    return;
                }
                RewardData.Reward reward = RewardData.GetRewardByID(m_buyInfo.m_reward);
                List<string> data = new List<string>();
                for (int i = 0; i < reward.itemsList.Count; i++)
                {
                    // Each reward item becomes an id|count string; for example, item 1001 with
                    // count 5 becomes 1001|5. GiftShowData receives these strings for the reward
                    // panel.
                    data.Add(reward.itemsList[i].itemId + "|" + reward.itemsList[i].itemCnt);
                }

                if (data!=null)
                {
                    GiftShowData gsData = new GiftShowData(data);
                    MainThread.instance.nguiManager.ShowPanel(UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_GETREWARD_NEW), gsData);
                }
            }

        }
    }
}
