/*
 * Five-star rating activity page: it lists the reward items and shows a button whose state mirrors
 * OperatingActivitiesAgent.fiveStarState. In NoEvaluate, a click opens the download page through
 * the SDK and reports the rating when the SDK calls back. In EvaluateGet, a click asks the server
 * for the reward. The page hides its own tab on the host panel when the state is EvaluateAndGet or
 * the activity is switched off.
 */
using System;
using UnityEngine;

public class uiFiveStarPanel : ActivityPageBase
{
    public static uiFiveStarPanel instance = null; 
    /// <summary>
    /// The values are used directly as the button's state index, and 2 is the server state that
    /// hides the tab.
    /// </summary>
    public enum FiveStarState
    {
        NoEvaluate = 0,//去评价
        EvaluateGet=1,//评价领取
        EvaluateAndGet=2,//已评价领取 
        None =3, //无（关闭活动）
    }
    public UIPanelOperatingActivities m_panel;
    public UIItemEx m_btnEx;
    public UIItemExGroup m_itemGroup;
    public UIScrollView m_scrollView;

    public void init()
    {
        instance = this;
    }

    public void UpdatePanel()
    {
        UpdateState();
        // The click handler is added again on every refresh.
        m_btnEx.AddClick(OnClickBtn, false);
        RewardData.Reward reward = RewardData.GetRewardByID(ConfigBussness.instance.fiveStar);
        if (reward != null)
        {
            var itemDatas = reward.itemsList;
            m_itemGroup.SetGroupItemCount(reward.itemsList.Count);
            for (int i = 0; i < reward.itemsList.Count;i++ )
            {
                UIItemIcon itemIcon = m_itemGroup.GetItem<UIItemIcon>(i);
                itemIcon.Init(reward.itemsList[i].itemId, reward.itemsList[i].itemCnt, false, false, ItemTipsType.ItemSmallTips);
            }
        }
        m_scrollView.ResetPosition();
    }

    public void UpdateState()
    {
       
        // The enum value is passed as the button state index; for example, EvaluateGet selects
        // state 1.
        m_btnEx.SetState((int)OperatingActivitiesAgent.fiveStarState, true, true);
       
    }

    public void updatePageShow()
    {
        if (OperatingActivitiesAgent.fiveStarState == FiveStarState.EvaluateAndGet
            || (!ConfigBussness.instance.isOpenFiveStar))
        {
            m_panel.hiddenPage(UIPanelOperatingActivities.ActivitiesType.FiveStar, true);
            // After hiding its tab, the page has the host select its first visible tab so that
            // this hidden page is not left as the current one.
            m_panel.selectFirstPage();
        }
    }

    private void OnClickBtn(UIItemEx ex)
    {
        if (OperatingActivitiesAgent.fiveStarState == FiveStarState.NoEvaluate)
        {
            GotoOpenGameDownload();
        }
        else if (OperatingActivitiesAgent.fiveStarState == FiveStarState.EvaluateGet)
        {
            SendMessgeFiveStar(37);
        }
        else
        {
            Debug.Log("已经评价过了");
        }
    }

    public void OnReciveFiveStarInfo(JSONObject jsonObject)
    {
        int state = jsonObject.getInt("state");
        // Server state 2, which matches EvaluateAndGet, or the activity being switched off hides
        // the tab; any other state shows it.
        if ( state == 2 || (!ConfigBussness.instance.isOpenFiveStar))
        {
            m_panel.hiddenPage(UIPanelOperatingActivities.ActivitiesType.FiveStar, true);
        }
        else 
        {
            m_panel.hiddenPage(UIPanelOperatingActivities.ActivitiesType.FiveStar, false);
        }
    }

    private void SendMessgeFiveStar(int i)
    {
        JSONObject message = new JSONObject();
        // Sends an empty JSON body; the first argument is the message id passed in by the caller,
        // which is 36 or 37 here.
        Packet sendPacket = new Packet(i, (byte)46, message);
        if (MainThread.instance != null)
        {
            MainThread.instance.net.SocketSend(sendPacket);
        }
    }


    private void GotoOpenGameDownload()
    {
         FenroTroSDK.OpenGameDownloadUrl(FiveStarFinishCallback);
    }

    void FiveStarFinishCallback()
    {
        // The rating report is sent only if the state is still NoEvaluate when the SDK calls back.
        if (OperatingActivitiesAgent.fiveStarState == FiveStarState.NoEvaluate)
        {
            SendMessgeFiveStar(36);
        }
    }

}
