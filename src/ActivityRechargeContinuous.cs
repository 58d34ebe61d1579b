/*
 * Runs the continuous-recharge activity page. init hooks the item list to two callbacks that read
 * OperatingActivitiesAgent.rechargeContinuousDataList. onReceiveRechargeContinuous stores the wave
 * window from a server JSON payload, hides or shows the page depending on whether server time is
 * past the window's end, and refreshes the can-get count only while the window is open.
 * updateEndTime renders whatever window was last stored. Reward claims go through ActivityPageBase
 * helpers that share the same data list, label and badge object.
 */
using UnityEngine;

public class ActivityRechargeContinuous : ActivityPageBase
{
    public ItemListTemplate rechargeContinuousList;
    public UILabel m_lblRechargeContinuousTime;
    public UILabel m_lblRechargeContinuousCanGetCount;
    public GameObject m_objRechargeContinuousCanGetCount;

    public UIPanelOperatingActivities m_panel;

    /// <summary>
    /// Raw values from the payload. They are converted with UIHelper.JavaTicks2DateTime only when
    /// checking expiry; updateTime receives them unconverted.
    /// </summary>
    long waveStartTime;
    long waveEndTime;
    public void init()
    {
        if (null != rechargeContinuousList)
        {
            // Registers both callbacks below. They read the list's currentItemIndex against the
            // same agent list, so the rows shown follow that list's length.
            rechargeContinuousList.init(canShowNextRechargeContinuousItem, setRechargeContinuousItem);
        }
    }

    public void onReceiveRechargeContinuous(JSONObject jsonContent)
    {
        // A null or empty payload returns early, leaving the previous times and page visibility
        // unchanged.
        if (null == jsonContent || jsonContent.Count() == 0)
        {
            return;
        }

        waveStartTime = jsonContent.getLong("waveStartTime");
        waveEndTime = jsonContent.getLong("waveEndTime");

        Debug.Log("parse recharge time");
        System.DateTime endTime = UIHelper.JavaTicks2DateTime(waveEndTime);
        // Once server time is past the end, the tab is hidden and the method returns before the
        // can-get count is refreshed.
        if (ServerTimeSynch.GetServerTime() > endTime)
        {
            if (null != m_panel)
            {
                m_panel.hiddenPage(UIPanelOperatingActivities.ActivitiesType.RechargeContinuous, true);
            }
            Debug.Log("recharge activity end");
            return;
        }
        else
        {
            if (null != m_panel)
            {
                // While the window is still open the tab is explicitly re-shown, so a page hidden
                // by an earlier expired payload comes back.
                m_panel.hiddenPage(UIPanelOperatingActivities.ActivitiesType.RechargeContinuous, false);
            }
        }

        Debug.Log("set recharge data");
        updateCanGetCount(OperatingActivitiesAgent.rechargeContinuousDataList, m_objRechargeContinuousCanGetCount, m_lblRechargeContinuousCanGetCount);
        Debug.Log("set recharge data end");
    }
    public void updateEndTime()
    {
        updateTime(m_lblRechargeContinuousTime, waveStartTime,  waveEndTime);
    }
    /// <summary>
    /// Hiding the page also hides its tab and selects the first page, so the panel does not stay on
    /// a hidden tab.
    /// </summary>
    protected override void lateHideDo()
    {
        base.lateHideDo();
        if (m_panel)
        {
            m_panel.hiddenPage(UIPanelOperatingActivities.ActivitiesType.RechargeContinuous, true);
            m_panel.selectFirstPage();
        }
    }

    public void receiveGetReward()
    {
        onReceiveGetReward(rechargeContinuousList, OperatingActivitiesAgent.rechargeContinuousDataList, m_lblRechargeContinuousCanGetCount, m_objRechargeContinuousCanGetCount);
    }

    public void updatePage()
    {
        if (null != rechargeContinuousList)
        {
            rechargeContinuousList.updateItem();
        }
    }

    private bool canShowNextRechargeContinuousItem() 
    {
        // True while the list's index is below the data count. With 3 entries, indexes 0, 1 and 2
        // allow another row and 3 stops it.
        return rechargeContinuousList.currentItemIndex < OperatingActivitiesAgent.rechargeContinuousDataList.Count;
    }

    private void setRechargeContinuousItem(GameObject go)
    {
        // Reads currentItemIndex minus one, so the index is expected to already point one past the
        // row being filled. For example, index 1 fills data element 0.
        int curDataIndex = rechargeContinuousList.currentItemIndex - 1;
        ActivitiesPresentItem item = go.GetComponent<ActivitiesPresentItem>();
        // A row object without ActivitiesPresentItem is left unfilled.
        if (null != item)
        {
            item.init(OperatingActivitiesAgent.rechargeContinuousDataList[curDataIndex], this);
        }
    }
}
