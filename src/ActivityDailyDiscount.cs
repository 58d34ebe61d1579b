/*
 * Daily discount page. onReceiveDaily checks the server time window, builds discountDataList from
 * the reward config, then subtracts what the player has already bought from each entry's limit.
 * The list template renders each DiscountData through DiscountItem via the two callbacks.
 * receiveGetReward finds the row whose id equals gettingRewardId, lowers its remaining count and
 * shows the reward. discountDataList is rebuilt on each onReceiveDaily inside the window and is
 * null before the first one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ActivityDailyDiscount : ActivityPageBase
{
    public ItemListTemplate dailyDiscountList;
    /// <summary>
    /// Null until onReceiveDaily builds it; canShowNextDailyDiscountItem and receiveGetReward throw
    /// before that.
    /// </summary>
    List<DiscountData> discountDataList;

    public UILabel m_lblDailyTime;

    public UIPanelOperatingActivities m_panel;

    long dayPresentStartTime;
    long dayPresentEndTime;

    public void ShowOrHideFx()
    {
        // Only active rows toggle their effect; inactive objects are skipped.
        for (int i = 0; i < dailyDiscountList.getGameObjectCount(); i++)
        {
            GameObject go = dailyDiscountList.getGameObject(i);
            if (go.activeSelf)
            {
                DiscountItem discountItem = go.GetComponent<DiscountItem>();
                discountItem.ShowOrHideFx();
            }
        }
    }

    public void init()
    {
        if (dailyDiscountList != null)
        {
            dailyDiscountList.init(canShowNextDailyDiscountItem, setDailyDiscountItem);
        }
    }

    public void onReceiveDaily(JSONObject jsonContent)
    {
        dayPresentStartTime = jsonContent.getLong("dayPresentStartTime");
        dayPresentEndTime = jsonContent.getLong("dayPresentEndTime");

        System.DateTime endDate = UIHelper.JavaTicks2DateTime(dayPresentEndTime);
        if (ServerTimeSynch.GetServerTime() > endDate)
        {
            if (m_panel)
            {
                m_panel.hiddenPage(UIPanelOperatingActivities.ActivitiesType.DailyDiscount, true);
            }
            return;
        }
        if (m_panel)
        {
            m_panel.hiddenPage(UIPanelOperatingActivities.ActivitiesType.DailyDiscount, false);
        }
        // The config is parsed first so the limits exist before already-bought counts are
        // subtracted.
        JSONObject jsonDailyDiscount = jsonContent.getJSONObject("dayPresentRewardConfig");
        onReceiveDailyDiscount(jsonDailyDiscount);

        JSONObject getMap = jsonContent.getJSONObject("dayPresentHaveRewardMap");
        var enumerator = getMap.GetEnumerator();
        while (enumerator.MoveNext())
        {
            int buyId;
            // An unparsable key becomes -1 and only matches a config entry whose id is -1.
            if (!int.TryParse(enumerator.Current.Key, out buyId))
            {
                buyId = -1;
            }
            // The unboxing cast needs the parser to store the number as a long; any other boxed
            // type throws here.
            long boughtCount = (long)enumerator.Current.Value;
            for (int i = 0; i < discountDataList.Count; i++)
            {
                if (discountDataList[i].id == buyId)
                {
                    // Example: buyLimit 3 with 2 already bought leaves leftCount 1; only the first
                    // entry with a matching id is reduced.
                    discountDataList[i].leftCount -= (int)boughtCount;
                    break;
                }
            }
        }
    }
    public void updateEndTime()
    {
        updateTime(m_lblDailyTime, dayPresentStartTime, dayPresentEndTime);
    }

    protected override void lateHideDo()
    {
        base.lateHideDo();
        if (m_panel)
        {
            m_panel.hiddenPage(UIPanelOperatingActivities.ActivitiesType.DailyDiscount, true);
            m_panel.selectFirstPage();
        }
    }

    void onReceiveDailyDiscount(JSONObject jsonDailyDiscount)
    {
        // A new list on each call discards the counts from the previous one.
        discountDataList = new List<DiscountData>();
        var enumerator = jsonDailyDiscount.GetEnumerator();
        while (enumerator.MoveNext())
        {
            int key = -1;
            // TryParse writes 0 into key on failure, so an unparsable config key gets id 0, not
            // -1.
            int.TryParse(enumerator.Current.Key, out key);

            JSONObject jsonValue = (JSONObject)enumerator.Current.Value;
            DiscountData discountData = new DiscountData();
            discountDataList.Add(discountData);

            Dictionary<string, int> itemDatas = new Dictionary<string, int>();

            discountData.id = key;
            // leftCount starts at the full limit and onReceiveDaily lowers it afterwards.
            discountData.leftCount = jsonValue.getInt("buyLimit");
            discountData.level = jsonValue.getInt("level");
            discountData.name = jsonValue.getString("name");
            discountData.price = jsonValue.getInt("price");

            JSONObject jsonReward = jsonValue.getJSONObject("rewardMap");
            var enumeratorReward = jsonReward.GetEnumerator();
            while (enumeratorReward.MoveNext())
            {
                long val = (long)enumeratorReward.Current.Value;
                itemDatas.Add(enumeratorReward.Current.Key, (int)val);
            }
            discountData.rewardMap = itemDatas;
        }
    }

    public void receiveGetReward()
    {
        // Data index i is paired with game object i, so this assumes row i shows entry i; only the
        // first matching id is handled.
        for (int i = 0; i < discountDataList.Count; i++)
        {
            GameObject go = dailyDiscountList.getGameObject(i);
            DiscountItem discountItem = go.GetComponent<DiscountItem>();
            if (discountItem != null && discountItem.id == gettingRewardId)
            {
                // The count is lowered locally rather than waiting for new server data.
                discountDataList[i].leftCount--;
                discountItem.updateLeftTime(discountDataList[i].leftCount);
                showGetReward(discountDataList[i].rewardMap, true);
                break;
            }
        }
    }

    public void updatePage()
    {
        if (dailyDiscountList != null)
        {
            dailyDiscountList.updateItem();
        }
    }
    bool canShowNextDailyDiscountItem()
    {
        return dailyDiscountList.currentItemIndex < discountDataList.Count;
    }
    void setDailyDiscountItem(GameObject go)
    {
        // Same index scheme as ActivityConsume: currentItemIndex minus one is the entry that
        // canShowNextDailyDiscountItem just approved.
        var index = dailyDiscountList.currentItemIndex - 1;
        var discountItem = go.GetComponent<DiscountItem>();
        if (discountItem != null)
        {
            discountItem.init(discountDataList[index], this);
        }
    }
}
