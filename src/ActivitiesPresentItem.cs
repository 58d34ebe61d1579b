/*
 * Turns one ActivitiesPresentData record into a reward row. init copies the activity type,
 * threshold and owning page, then writes the count labels and fills the item list from rewardMap.
 * It then picks one of four button states from the unlock flag, the claimed flag and progress. The
 * item list pulls rewards through canShowNextItem and setItem, which share one dictionary
 * enumerator that init resets before updateItem runs. The enabled get button sends a claim packet
 * keyed by activity type and records maxCount on the page. The disabled button is wired to a hint
 * instead.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActivitiesPresentData
{
    public UIPanelOperatingActivities.ActivitiesType activitiesType;
    public NumberType numberType;
    /// <summary>
    /// When true, init shows the claimed state; this is checked after isUnlock but before progress,
    /// so a claimed row never returns to the claimable state.
    /// </summary>
    public bool haveReward;
    public int count;
    public int maxCount;
    public string name;
    public int id;
    public bool isUnlock;
    public Dictionary<string, int> rewardMap;

    public enum NumberType
    {
        Coin,
        Diamond,
    }
}

public class ActivitiesPresentItem : MonoBehaviour
{
    /// <summary>
    /// Threshold copied from the data in init; getPresent sends it as the claim value and stores it
    /// on the page as gettingRewardId.
    /// </summary>
    public int maxCount
    {
        get;
        private set;
    }

    public UILabel m_lblCount;
    public UILabel m_lblMaxCount;
    public UILabel m_lblType;

    public ItemListTemplate m_itemList;
    public UIButton m_btnGet;
    public UILabel m_lblGet;
    public UIButton m_btnCantGet;
    public UILabel m_lblCantGet;
    public UISprite m_spHadGet;

    /// <summary>
    /// Shared cursor over the current rewardMap: canShowNextItem advances it and setItem reads
    /// Current, so calls must alternate advance then read. Dictionary enumerators are structs, so
    /// it lives in a field to keep its position between the two callbacks.
    /// </summary>
    Dictionary<string, int>.Enumerator enumeratorItem;

    UIPanelOperatingActivities.ActivitiesType type;

    ActivityPageBase m_page;

    public void init(ActivitiesPresentData data, ActivityPageBase page)
    {
        this.type = data.activitiesType;
        this.maxCount = data.maxCount;
        this.m_page = page;

        if (m_lblCount != null)
        {
            // This label shows the threshold, not the player's progress.
            m_lblCount.text = data.maxCount.ToString();
        }
        if (m_lblMaxCount != null)
        {
            // Progress is capped at the threshold, e.g. count 7 with maxCount 5 shows "5/5", and
            // count 3 shows "3/5".
            int count = data.count < data.maxCount ? data.count : data.maxCount;
            m_lblMaxCount.text = count + "/" + data.maxCount;
        }
        if (m_lblType != null)
        {
            if (data.numberType == ActivitiesPresentData.NumberType.Diamond)
            {
                m_lblType.text = StrUtil.GetStr("钻石");
            }
            else if (data.numberType == ActivitiesPresentData.NumberType.Coin)
            {
                m_lblType.text = StrUtil.GetStr("金币");
            }
        }
        if (m_itemList != null)
        {
            // Callbacks are registered, the enumerator is reset, then updateItem pulls entries, so
            // each init re-renders from the first reward.
            m_itemList.init(canShowNextItem, setItem);
            // A new enumerator sits before the first entry, so the first canShowNextItem call
            // moves onto it; rewardMap must be non-null here or GetEnumerator throws.
            enumeratorItem = data.rewardMap.GetEnumerator();
            m_itemList.updateItem();
        }

        // State priority is locked, then claimed, then short of the threshold, then claimable.
        // Example: unlocked, not claimed, count 3 and maxCount 5 go to unSatisfy.
        if (!data.isUnlock)
        {
            locked();
        }
        else if (data.haveReward)
        {
            haveReward();
        }
        else if (data.count < data.maxCount)
        {
            unSatisfy();
        }
        else
        {
            satisfy();
        }
    }

    /// <summary>
    /// Shows the disabled button, whose click gives a type-specific unlock hint, and hides the
    /// claimed mark; the buttons are only touched when both exist.
    /// </summary>
    void locked()
    {
        if (m_btnGet != null && m_btnCantGet != null)
        {
            m_btnGet.gameObject.SetActive(false);
            m_btnCantGet.gameObject.SetActive(true);
            // EventDelegate.Set replaces earlier handlers, so a row re-initialised into another
            // state keeps only the current click action.
            EventDelegate.Set(m_btnCantGet.onClick, unLockHint);
        }
        if (m_lblCantGet != null)
        {
            m_lblCantGet.text = StrUtil.GetStr("领 取");
        }
        if (m_spHadGet != null)
        {
            m_spHadGet.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The claimed state has two looks: with a claimed sprite it shows that and hides both buttons;
    /// without one, the disabled button stays visible with a claimed label and a click hint.
    /// </summary>
    public void haveReward()
    {
        if (m_spHadGet != null)
        {
            m_spHadGet.gameObject.SetActive(true);
            if (m_btnGet != null)
            {
                m_btnGet.gameObject.SetActive(false);
            }
            if (m_btnCantGet != null)
            {
                m_btnCantGet.gameObject.SetActive(false);
            }
        }
        else
        {

            if (m_btnGet != null && m_btnCantGet != null)
            {
                m_btnGet.gameObject.SetActive(false);
                m_btnCantGet.gameObject.SetActive(true);
                EventDelegate.Set(m_btnCantGet.onClick, showHaveReward);
            }
            if (m_lblCantGet != null)
            {
                m_lblCantGet.text = StrUtil.GetStr("已领取");
            }
        }
    }

    /// <summary>
    /// Same layout as locked, but the click explains the unmet condition per type, and for recharge
    /// types it offers the payment panel.
    /// </summary>
    void unSatisfy()
    {
        if (m_btnGet != null && m_btnCantGet != null)
        {
            m_btnGet.gameObject.SetActive(false);
            m_btnCantGet.gameObject.SetActive(true);
            EventDelegate.Set(m_btnCantGet.onClick, showCantGetHint);
        }
        if (m_lblCantGet != null)
        {
            m_lblCantGet.text = StrUtil.GetStr("领 取");
        }
        if (m_spHadGet != null)
        {
            m_spHadGet.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The only state that shows the active button, wired to getPresent.
    /// </summary>
    void satisfy()
    {
        if (m_btnGet != null && m_btnCantGet != null)
        {
            m_btnGet.gameObject.SetActive(true);
            m_btnCantGet.gameObject.SetActive(false);
            EventDelegate.Set(m_btnGet.onClick, getPresent);
        }
        if (m_spHadGet != null)
        {
            m_spHadGet.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Advances the shared enumerator and returns false once past the last reward entry.
    /// </summary>
    bool canShowNextItem()
    {
        return enumeratorItem.MoveNext();
    }

    /// <summary>
    /// Reads the entry that canShowNextItem just moved to, so it relies on being called right after
    /// a true result; the reward key and count go to the icon.
    /// </summary>
    void setItem(GameObject go)
    {
        var itemIcon = go.GetComponent<UIItemIcon>();
        if (itemIcon != null)
        {
            itemIcon.Init(this.enumeratorItem.Current.Key, this.enumeratorItem.Current.Value, false, false, ItemTipsType.ItemSmallTips);
        }
    }

    /// <summary>
    /// Maps the activity type to an event number and a JSON field name, then sends the threshold
    /// under that field. Types without a case, such as DailyDiscount or BindMobile, log an error
    /// and send nothing.
    /// </summary>
    void getPresent()
    {
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
        byte eventNumber;
        string key;
        switch (this.type)
        {
            case UIPanelOperatingActivities.ActivitiesType.RechargeContinuous:
                eventNumber = 2;
                key = "day";
                break;
            case UIPanelOperatingActivities.ActivitiesType.RechargeAccumulation:
                eventNumber = 3;
                key = "moneyTotal";
                break;
            case UIPanelOperatingActivities.ActivitiesType.Consume:
                eventNumber = 4;
                key = "consumeTotal";
                break;
            case UIPanelOperatingActivities.ActivitiesType.InvestReward:
                eventNumber = 8;
                key = "level";
                break;
            case UIPanelOperatingActivities.ActivitiesType.AllPeopleGift:
                eventNumber = 10;
                key = "count";
                break;
            default:
                Debug.LogError("error type");
                return;
        }
        // Records which threshold is being claimed so the page can use it when the reply arrives;
        // a null page still lets the packet go out.
        if (this.m_page != null)
        {
            this.m_page.gettingRewardId = maxCount;
        }
        JSONObject json = new JSONObject();
        json.put(key, maxCount);
        Packet pkt = new Packet(eventNumber, 46, json);
        // Without a main thread instance the claim is dropped without notice, after the page id
        // has already been set.
        if (MainThread.instance != null)
        {
            MainThread.instance.net.SocketSend(pkt);
        }
    }

    /// <summary>
    /// Types not listed here, such as AllPeopleGift, get only the click sound.
    /// </summary>
    void showCantGetHint()
    {
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
        if (this.type == UIPanelOperatingActivities.ActivitiesType.RechargeContinuous)
        {
            // Recharge shortfalls offer to open payment through goRecharge; consume and level
            // shortfalls only show a message.
            NGUIManager.instance.hintPanel.ShowComfirm(StrUtil.GetStr("所需累计充值天数不足，是否前往充值？"), UIPanelHint.ComfirmType.OKAndCancel, goRecharge, null, StrUtil.GetStr("是"), StrUtil.GetStr("否"));
        }
        else if (this.type == UIPanelOperatingActivities.ActivitiesType.RechargeAccumulation)
        {
            NGUIManager.instance.hintPanel.ShowComfirm(StrUtil.GetStr("所需累计充值金额不足，是否前往充值？"), UIPanelHint.ComfirmType.OKAndCancel, goRecharge, null, StrUtil.GetStr("是"), StrUtil.GetStr("否"));
        }
        else if (this.type == UIPanelOperatingActivities.ActivitiesType.Consume)
        {
            NGUIManager.instance.hintPanel.ShowHint(StrUtil.GetStr("未达成领取条件，请前往消费"));
        }
        else if (this.type == UIPanelOperatingActivities.ActivitiesType.InvestReward)
        {
            NGUIManager.instance.hintPanel.ShowHint(StrUtil.GetStr("等级不足，无法领取"));
        }
    }

    void goRecharge()
    {
        // Passes PanelNameType.NONE as the first argument, unlike ActivityBuyLimiteItem, which
        // passes the activities panel name.
        MainThread.instance.nguiManager.paymentOrderAgent.OpenPaymentPanel(UIPanelName.PanelNameType.NONE, null);
    }

    /// <summary>
    /// The hint depends on type, with one generic message for every type other than InvestReward
    /// and AllPeopleGift.
    /// </summary>
    void unLockHint()
    {
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
        if (this.type == UIPanelOperatingActivities.ActivitiesType.InvestReward)
        {
            NGUIManager.instance.hintPanel.ShowHint(StrUtil.GetStr("请先购买投资计划，才可领取奖励"));
        }
        else if (this.type == UIPanelOperatingActivities.ActivitiesType.AllPeopleGift)
        {
            NGUIManager.instance.hintPanel.ShowHint(StrUtil.GetStr("购买人数不足，无法领取"));
        }
        else
        {
            NGUIManager.instance.hintPanel.ShowHint(StrUtil.GetStr("不符合领取条件无法领取"));
        }
    }

    void showHaveReward()
    {
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
        NGUIManager.instance.hintPanel.ShowHint(StrUtil.GetStr("已经领取"));
    }
}
