/*
 * Holds shared logic for the activity pages: marking a claimed reward and showing the reward
 * popup, updating the can-get badge from OperatingActivitiesAgent.getCanGetCount, writing a date
 * range or countdown into a label, and opening the payment panel. updateTime counts repeated calls
 * after an activity ends and then calls the virtual lateHideDo, which subclasses override to hide
 * their page.
 */
using UnityEngine;
using System.Collections.Generic;
public class ActivityPageBase : MonoBehaviour
{
    /// <summary>
    /// Set before a claim reply is handled; onReceiveGetReward finds the claimed row by comparing
    /// it with each item's maxCount.
    /// </summary>
    public int gettingRewardId
    {
        get;
        set;
    }
    int lateHide;
    /// <summary>
    /// Walks the rows in step with itemDataList and stops at the first item whose maxCount equals
    /// gettingRewardId. It marks that entry claimed, updates the item and shows its rewards, then
    /// always refreshes the badge, even when nothing matched. The template must have a game object
    /// for every data index.
    /// </summary>
    protected void onReceiveGetReward(ItemListTemplate itemList,List<ActivitiesPresentData> itemDataList, UILabel lblCount, GameObject objCanGet,bool buy = false)
    {
        for (int i = 0; i < itemDataList.Count; i++)
        {
            GameObject go = itemList.getGameObject(i);
            ActivitiesPresentItem item = go.GetComponent<ActivitiesPresentItem>();
            if (item != null)
            {
                if (item.maxCount == gettingRewardId)
                {
                    itemDataList[i].haveReward = true;
                    item.haveReward();
                    showGetReward(itemDataList[i].rewardMap, buy);
                    break;
                }
            }
        }
        updateCanGetCount(itemDataList, objCanGet, lblCount);
    }

    /// <summary>
    /// Each reward becomes a "key|value" string for the reward panel; when buy is true, a
    /// "showBuySeccess" entry goes first.
    /// </summary>
    protected void showGetReward(Dictionary<string, int> rewardList, bool buy=false)
    {
        List<string> showTextList = new List<string>();
        if (buy)
        {
            showTextList.Add("showBuySeccess");
        }
        Dictionary<string, int>.Enumerator enumerator = rewardList.GetEnumerator();
        while (enumerator.MoveNext())
        {
            string info = enumerator.Current.Key + "|" + enumerator.Current.Value;
            showTextList.Add(info);
        }
        SndManage.PlayUISnd(SndManage.UISndType.ui_cheer);

        MainThread.instance.nguiManager.ShowPanel(UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_GETREWARD_NEW), showTextList, false);
    }
    /// <summary>
    /// With a positive count, the badge object is shown and the label cleared; with zero, only the
    /// object is hidden. The count is returned to the caller.
    /// </summary>
    protected int updateCanGetCount(List<ActivitiesPresentData> dataList, GameObject go, UILabel lblCount)
    {
        int allCanGetCount = OperatingActivitiesAgent.getCanGetCount(dataList);
        if (allCanGetCount > 0)
        {
            if (go != null)
            {
                go.SetActive(true);
            }
            if (lblCount != null)
            {
                lblCount.text = string.Empty;
            }
        }
        else
        {
            if (go != null)
            {
                go.SetActive(false);
            }
        }
        return allCanGetCount;
    }
    /// <summary>
    /// The end check uses local DateTime.Now; a zero or inverted range then gives empty text, and
    /// otherwise both ends are shown as year, month, day, hour and minute.
    /// </summary>
    protected void setLabelDate(UILabel label, long startTime, long endTime)
    {
        System.DateTime endTimeDate = UIHelper.JavaTicks2DateTime(endTime);
        if (System.DateTime.Now > endTimeDate)
        {
            label.text = label.text = ClientCodeMessage.GetText("activity_end");
        }
        else
        {
            if (startTime == 0 || endTime == 0 || startTime >= endTime)
            {
                label.text = string.Empty;
                return;
            }
            System.DateTime startTimeDate = UIHelper.JavaTicks2DateTime(startTime);
            label.text = StrUtil.GetStr("{0}年{1}月{2}日{3}点{4}分—{5}年{6}月{7}日{8}点{9}分", startTimeDate.Year, startTimeDate.Month, startTimeDate.Day, startTimeDate.Hour, startTimeDate.Minute, endTimeDate.Year, endTimeDate.Month, endTimeDate.Day, endTimeDate.Hour, endTimeDate.Minute);
        }
    }
    /// <summary>
    /// While the activity runs, the countdown is shown and lateHide is reset. Once it has ended or
    /// the times are invalid, each call raises lateHide: the end hint shows when it equals 40, and
    /// once it passes 100 it is reset and lateHideDo runs, the first time on the 102nd consecutive
    /// call.
    /// </summary>
    protected void updateTime(UILabel label, long startTime, long endTime)
    {
        System.DateTime endTimeDate = UIHelper.JavaTicks2DateTime(endTime);
        System.DateTime nowTimeDate = ServerTimeSynch.GetServerTime();
        if (nowTimeDate > endTimeDate || startTime == 0 || endTime == 0 || startTime >= endTime)
        {
            label.text = label.text = ClientCodeMessage.GetText("activity_end");
            if (lateHide == 40)
            {
                NGUIManager.instance.hintPanel.ShowHint(label.text, 0f);
            }
            else if (lateHide > 100)
            {
                lateHide = 0;
                lateHideDo();

            }
            lateHide++;
        }
        else
        {
            lateHide = 0;
            System.TimeSpan nowTime =  endTimeDate - nowTimeDate;
            label.text = StrUtil.GetStr("{0}天{1:D2}时{2:D2}分{3:D2}秒", nowTime.Days, nowTime.Hours, nowTime.Minutes,nowTime.Seconds);
        }
    }
    /// <summary>
    /// Does nothing here; pages override it to hide themselves once updateTime sees the activity
    /// has ended.
    /// </summary>
    protected virtual void lateHideDo()
    {

    }
    protected void GoToShop()
    {
        MainThread.instance.nguiManager.paymentOrderAgent.OpenPaymentPanel(UIPanelName.PanelNameType.PANEL_OPERATINGACTIVITIES, null);
    }
}
