/*
 * Mystery shop view with a paid refresh and a countdown. Init first runs the base view init, then
 * keeps the data, sets the refresh cost and countdown, and binds the refresh button. The refresh
 * cost shows the first consume item while the player owns any of it, and the second item
 * otherwise. When the countdown ends it asks the server for the shop data again. The refresh
 * button sends a separate refresh request.
 */
using UnityEngine;

public class UIDuiHuanShenMiData : UIDuiHuanData 
{
    /// <summary>
    /// 剩余时间
    /// </summary>
    public UILabel lastTime;
    /// <summary>
    /// 消耗子好
    /// </summary>
    public UILabel consumeText;
    /// <summary>
    /// 刷新按钮
    /// </summary>
    public UIButton button_refresh;
    /// <summary>
    /// 刷新按钮上显示的数量
    /// </summary>
    public UILabel buttonRefreshNum;
    /// <summary>
    /// 刷新按钮上图标
    /// </summary>
    public UIClipSprite refreshIcon;
    /// <summary>
    /// 倒计时控制
    /// </summary>
    public UITimeCountDown timeCountDown;

    /// <summary>
    /// Countdown target; keeps its old value when new data has lastDate 0.
    /// </summary>
    private long nowTime;
    private ShopConvertInfo nowInfo;

    private bool isInitialize;

    public override void Init(ShopConvertInfo nowInfo)
    {
        base.Init(nowInfo);
        this.nowInfo = nowInfo;
        SetRefreshData(nowInfo);
        EventDelegate.Set(button_refresh.onClick, RefreshRequest);
    }

    public void SetRefreshData(ShopConvertInfo nowInfo)
    {
        if(nowInfo.lastDate!=0)
        {
            nowTime = nowInfo.lastDate;
        }
        // Indexed directly, so a type missing from the shop config throws here.
        UIShopConfig.ConsumeData consumeDataFirst = UIShopConfigLoad.shopConfigDic[nowInfo.type].refreshFirstConsumeData;
        UIShopConfig.ConsumeData consumeDataSecond = UIShopConfigLoad.shopConfigDic[nowInfo.type].refreshSecondConsumeData;
        string itemNameO = MainThread.instance.itemManager.GetItemName(consumeDataFirst.itemId);

        consumeText.text = StrUtil.GetStr("[7e94a5]刷新令：[7ed259]{0}[7e94a5]个", UIGetItemNum.GetitemNumText(consumeDataFirst.itemId));
        // For example, owning 0 of the first item shows the second item's icon and count on the
        // button.
        if (UIGetItemNum.GetitemNum(consumeDataFirst.itemId) > 0)
        {
            UIHelper.AutoSetItemIconByID(refreshIcon, consumeDataFirst.itemId, true);
            buttonRefreshNum.text = consumeDataFirst.itemNum.ToString();
        }
        else
        {
            UIHelper.AutoSetItemIconByID(refreshIcon, consumeDataSecond.itemId, true);
            buttonRefreshNum.text = consumeDataSecond.itemNum.ToString();
        }

        // Refresh re-requests shop data when the countdown ends, which leads to a fresh Init.
        timeCountDown.Init(nowTime, Refresh, "[7ed259]");
    }

    private void RefreshRequest()
    {
        // Asks the server to refresh the stock, not just to resend it.
        Singleton<DuihuanNetMessage>.Instance.RefreshShopDataRequest(nowInfo.type);
    }

    private void Refresh()
    {
        Singleton<DuihuanNetMessage>.Instance.SendShopDataRequest(nowInfo.type);
    }
}
