/*
 * Limited-time purchase page. The server sends an end time, and each updateEndTime call shows a
 * countdown, hides the page once the end has passed, and asks the server for fresh data whenever
 * the server-time hour changes. UpdatePanel fills one ActivityBuyLimiteItem per entry in
 * OperatingActivitiesAgent.buyLimiteDataList and records the current hour, so the next refresh
 * waits for an hour change. BuyLimiteItem carries one offer's prices, remaining and total purchase
 * limits, and contents.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuyLimiteItem
{
    public string itemName;
    public int oldPrice;
    public int curPrice;
    public int leftTimes;
    public int limiteTimes;
    /// <summary>
    /// Each array is one content entry, handed to UIShopGiftShow by the row's show button.
    /// </summary>
    public List<string[]> itemList = new List<string[]>();
    public int id;
}

public class ActivityBuyLimite : ActivityPageBase
{
    public UILabel m_lbTimeShow;
    public System.DateTime timeLimitEndDate;
    public UIItemExGroup m_group;
    public static ActivityBuyLimite instance;
    public UIPanelOperatingActivities m_panel;
    /// <summary>
    /// Last server hour seen; it is 0 until UpdatePanel or updateEndTime sets it.
    /// </summary>
    int curHour;

    public void init()
    {
        instance = this;
    }

    public void onReceiveBuyLimiteData(JSONObject jsonObject)
    {
        long timeLimitEndDate = jsonObject.getLong("timeLimitEndDate");
        this.timeLimitEndDate = UIHelper.JavaTicks2DateTime(timeLimitEndDate);

        System.DateTime curTime = ServerTimeSynch.GetServerTime();
        // This only hides the page; a future end time does not unhide it here.
        if (curTime > this.timeLimitEndDate)
        {
            m_panel.hiddenPage(UIPanelOperatingActivities.ActivitiesType.BuyLimite, true);
        }
    }

    public void onReceiveBuy(JSONObject jsonObject)
    {
    }

    public void showBuyLimite()
    {
        JSONObject jsonOjbect = new JSONObject();
        Packet pkt = new Packet(11, 46, jsonOjbect);
        if (MainThread.instance != null)
        {
            MainThread.instance.net.SocketSend(pkt);
        }
    }

    public void updateEndTime()
    {
        System.DateTime curTime = ServerTimeSynch.GetServerTime();
        // Any change of hour triggers a data request, e.g. going from 13:59:59 to 14:00:00, and
        // also from 23 to 0 at midnight.
        if (curHour != curTime.Hour)
        {
            showBuyLimite();
            curHour = curTime.Hour;
        }
        if (curTime > timeLimitEndDate)
        {
            m_lbTimeShow.text = string.Format("00:00:00");
            m_panel.hiddenPage(UIPanelOperatingActivities.ActivitiesType.BuyLimite, true);
            m_panel.selectFirstPage();
        }
        else
        {
            var ts = this.timeLimitEndDate - curTime;
            // Example: 1 day, 2 h, 3 min and 4 s left prints the day count followed by 02, 03 and
            // 04.
            m_lbTimeShow.text = StrUtil.GetStr("{0}天{1:D2}时{2:D2}分{3:D2}秒", ts.Days, ts.Hours, ts.Minutes, ts.Seconds);
        }
        // Runs on every call, whatever the countdown state, to set the gift preview's title while
        // that panel is active.
        UIShopGiftShow shopGiftShow = MainThread.instance.nguiManager.GetPanel("UIShopGiftShow") as UIShopGiftShow;
        if (shopGiftShow && shopGiftShow.gameObject.activeSelf)
        {
            shopGiftShow.title.gameObject.SetActive(true);
            shopGiftShow.title.text = StrUtil.GetStr("购买礼包可随机获得以下奖励中的一个");
        }
    }

    public void UpdatePanel()
    {
        m_group.SetGroupItemCount(OperatingActivitiesAgent.buyLimiteDataList.Count);
        for (int i = 0; i < OperatingActivitiesAgent.buyLimiteDataList.Count; i++)
        {
            m_group.GetItem<ActivityBuyLimiteItem>(i).updateItem(OperatingActivitiesAgent.buyLimiteDataList[i]);
        }
        curHour = ServerTimeSynch.GetServerTime().Hour;
    }
}
