/*
 * Switches the shop's gift page between the VIP gift list (showEx 0) and the weekly gift list
 * (showEx 1). Each tab either requests its data from the server or, when the shop agent already
 * holds fresh data, fills its UIItemList from the agent's list. The Refresh methods later update
 * one visible row. The weekly tab also runs a countdown to next Monday midnight server time; when
 * it expires, the code either requests the data again or marks it stale.
 */
using UnityEngine;

public class UIShopGiftManager : MonoBehaviour
{
    public UIShopInfo shopInfo;

    public UIItemList itemList_enjoy;
    public UIItemList itemList_week;

    public UIButton button_enjoyGift;
    public UIButton button_weekGift;

    public UIItemEx showEx;

    public UITimeCountDown countDownText;

    /// <summary>
    /// 周礼包红点
    /// </summary>
    public GameObject redWeekFlag = null;
    public GameObject redEnjoyFlag = null;

    private bool isReset = false;

    public void Init()
    {
        UIShopInfoAgent Agent = MainThread.instance.nguiManager.shopInfoAgent;
        showEx.SetState(0);
        if (!Agent.isGetNewGiftData)
        {
            // Sets the static code to 1 before this request, whereas ShowVipPower in UIShopInfo
            // sets 2 before the same request.
            UIShopInfoAgent.getGiftDataCode = 1;
            StoreItemTempletNetMessage.Instance.SendGetVipGiftGoodsData();
        }
        else
        {
            SetGiftData(Agent.shopGiftDataList);
        }
    }

    public void SetGiftData(System.Collections.Generic.List<ShopGiftData> shopGiftDataList)
    {
        itemList_enjoy.SetList(shopGiftDataList);
        itemList_enjoy.ResetPosition();
    }

    public void RefreshOneGiftData(ShopGiftData itemData, int i)
    {
        // Index i counts the list's active rows, and that row must carry a UIShopGiftData
        // component.
        UIShopGiftData tempData = itemList_enjoy.GetOneActive<UIShopGiftData>(i);
        tempData.Refresh(itemData);
    }

    public void SetWeekGiftData(System.Collections.Generic.List<ShopWeekGiftData> shopWeekGiftDataList)
    {
        itemList_week.SetList(shopWeekGiftDataList);
        itemList_week.ResetPosition();
    }

    public void RefreshOneWeekGiftData(ShopWeekGiftData itemData, int i)
    {
        UIShopWeekGiftData tempData = itemList_week.GetOneActive<UIShopWeekGiftData>(i);
        tempData.Refresh(itemData);
    }

    void Awake()
    {
        EventDelegate.Set(button_enjoyGift.onClick, delegate()
        {
            SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
            showEx.SetState(0);
            UIShopInfoAgent Agent = MainThread.instance.nguiManager.shopInfoAgent;
            if (!Agent.isGetNewGiftData)
            {
                UIShopInfoAgent.getGiftDataCode = 1;
                StoreItemTempletNetMessage.Instance.SendGetVipGiftGoodsData();
            }
            else
            {
                SetGiftData(Agent.shopGiftDataList);
            }
        });
        EventDelegate.Set(button_weekGift.onClick, delegate()
        {
            SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);

            // Opening the weekly tab clears its red point through the agent when the red point is
            // showing.
            if (redWeekFlag.activeSelf)
            {
                MainThread.instance.nguiManager.shopInfoAgent.CheckVipWeekGiftRedPoint(false);
            }
            showEx.SetState(1);
            UIShopInfoAgent Agent = MainThread.instance.nguiManager.shopInfoAgent;
            SetCountDownTime();
            if (!Agent.isGetNewWeekGiftData)
            {
                StoreItemTempletNetMessage.Instance.SendGetVipWeekGiftGoodsData();
            }
            else
            {
                SetWeekGiftData(Agent.shopWeekGiftDataList);
            }
        });
    }

    void SetCountDownTime()
    {
        if (countDownText == null)
        {
            return;
        }
        //设置下时间
        UIShopInfoAgent shopAgent = MainThread.instance.nguiManager.shopInfoAgent;
        System.DateTime serverDateTime = ServerTimeSynch.GetServerTime();
        // DayOfWeek numbers Sunday as 0; mapping it to 7 makes Monday 1 through Sunday 7.
        double dayOfWeek = (int)serverDateTime.DayOfWeek == 0 ? 7 : (int)serverDateTime.DayOfWeek;
        // Adds 8 - dayOfWeek days to today's midnight, landing on the next Monday: Wednesday adds
        // 5, Sunday adds 1, Monday adds 7.
        System.DateTime show = new System.DateTime(serverDateTime.Year, serverDateTime.Month, serverDateTime.Day, 0, 0, 0).AddDays((1.0 - dayOfWeek) + 7);
        countDownText.InitOther(show, weekFirstDayCheck);
    }

    /// <summary>
    /// 重置时间方法，目前该方法只会针对 周礼包界面的时间重置使用。
    /// </summary>
    public void ReSetCountDownTime()
    {
        // Restarts the countdown only after weekFirstDayCheck has set isReset, and clears the flag
        // so further calls do nothing until the next expiry.
        if (isReset)
        {
            isReset = false;
            SetCountDownTime();
        }
    }

    void weekFirstDayCheck(object o)
    {
        // If the weekly list is visible, the data is requested again at once. Otherwise the cached
        // data is marked stale, so the next tab opening requests it, and the red point is raised.
        if (gameObject != null && gameObject.activeInHierarchy && itemList_week != null && itemList_week.gameObject != null && itemList_week.gameObject.activeInHierarchy)
        {
            isReset = true;
            StoreItemTempletNetMessage.Instance.SendGetVipWeekGiftGoodsData();
        }
        else
        {
            UIShopInfoAgent shopAgent = MainThread.instance.nguiManager.shopInfoAgent;
            shopAgent.isGetNewWeekGiftData = false;
            MainThread.instance.nguiManager.shopInfoAgent.CheckVipWeekGiftRedPoint(true);
        }
    }
}
