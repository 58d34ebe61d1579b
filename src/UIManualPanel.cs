/*
 * Panel for buying and using an energy item. UpdatePanel passes parms to InitData, which picks a
 * path by its runtime type. An int[] sets up a purchase and enables buying. An int or a string
 * only shows the item, with the buy button in the sellout state, so BuyEnergy does nothing. The
 * use button sends an item-use request for nowUseItemId with the agent's PanelInitialize as
 * callback. OnDispose detaches the panel from the agent.
 */
using UnityEngine;

/// <summary>
/// 体力包购买面板
/// </summary>
public class UIManualPanel : UIPanelBase
{
    public UIItemIcon itemIcon;
    public UIClipSprite costImage;
    public UILabel costNum;
    public UILabel nowHaveNumText;
    public UILabel nowBuyNumLimit;


    public UIButton button_buy;
    public UIItemEx button_buyEx;
    public UIButton button_use;

    UIManualAgent manualAgent;

    StoreItemTempletConfig nowItemTempletConfigData;
    string nowUseItemId;
    int nowCanBuyNum;

    protected override void InitImp(MainThread thread, object parms)
    {
        mainThread = thread;
        isLayerOne = false;
        manualAgent = mainThread.nguiManager.manualAgent;
        manualAgent.InitPanel(this);

        // EventDelegate.Set replaces existing handlers, so a repeated InitImp does not stack
        // clicks.
        EventDelegate.Set(button_buy.onClick, BuyEnergy);
        EventDelegate.Set(button_use.onClick, UseEnergy);
    }

    public override void UpdatePanel(object parms) {
        InitData(parms);
    }

    public void InitData(object parms)
    {
        // Expects at least three entries: [0] store key, [1] remaining buys, [2] price.
        if (parms is int[])
        {
            int[] instanceParms = (int[])parms;
            StoreItemTempletConfig configData = StoreItemTempletConfigLoad.GetStoreItemTempletConfigByKey(instanceParms[0]);
            if (configData != null)
            {
                nowUseItemId = configData.sellItemId;
                // The argument order differs from the array: price is [2] and canBuyNum is [1].
                InitBasicDataByConfig(configData, instanceParms[2], instanceParms[1]);
                button_buyEx.SetState((int)enumState.normal, true, true);
            }
        }
        else if (parms is int)
        {
            int id = (int)parms;
            StoreItemTempletConfig configData = StoreItemTempletConfigLoad.GetStoreItemTempletConfigByKey(id);
            if (configData != null)
            {
                nowUseItemId = configData.sellItemId;
                // A bare key shows a price of -1 and zero buys.
                InitBasicDataByConfig(configData, -1, 0);
                button_buyEx.SetState((int)enumState.sellout, true, true);
            }
        }
        else if (parms is string)
        {
            string itemId = (string)parms;
            nowUseItemId = itemId;
            InitBasicDataByItemId(nowUseItemId);
            button_buyEx.SetState((int)enumState.sellout, true, true);
        }
    }

    void InitBasicDataByConfig(StoreItemTempletConfig data, int price, int canBuyNum)
    {
        nowCanBuyNum = canBuyNum;
        itemIcon.Init(data.itemContent.itemId, data.itemContent.itemNum, false, false, ItemTipsType.ItemSmallTips);
        // ZuanShi prices show the RmbItemId icon; any other price type shows GoldItemId.
        string itemId = data.priceType == StoreItemTempletConfig.PriceType.ZuanShi ? Money.RmbItemId : Money.GoldItemId;
        UIHelper.AutoSetItemIconByID(costImage, itemId);
        costNum.text = price.ToString();

        // NGUI colour tags mark the count; for example 3 gives "[f8e9bb]3次", while 0 or less turns
        // the number red.
        if (canBuyNum > 0)
        {
            nowBuyNumLimit.text = StrUtil.GetStr("[f8e9bb]{0}次", canBuyNum.ToString());
        }
        else
        {
            nowBuyNumLimit.text = StrUtil.GetStr("[ff0000]{0}[f8e9bb]次", canBuyNum);
        }

        int curHaveItemNum = UIGetItemNum.GetitemNum(data.sellItemId);
        // An owned count of 0 is drawn red; positive counts use the normal colour.
        if (curHaveItemNum > 0){
            nowHaveNumText.text = StrUtil.GetStr("[f8e9bb]{0}个", curHaveItemNum);
        }
        else{
            nowHaveNumText.text = StrUtil.GetStr("[ff0000]{0}[f8e9bb]个", curHaveItemNum);
        }
    }

    void InitBasicDataByItemId(string itemId)
    {
        // Passes 0 as the icon count since no store entry is involved.
        itemIcon.Init(itemId, 0, false, false, ItemTipsType.ItemSmallTips);
        int curHaveItemNum = UIGetItemNum.GetitemNum(itemId);
        if (curHaveItemNum > 0){
            nowHaveNumText.text = StrUtil.GetStr("[f8e9bb]{0}个", curHaveItemNum);
        }
        else{
            nowHaveNumText.text = StrUtil.GetStr("[ff0000]{0}[f8e9bb]个", curHaveItemNum);
        }
    }
    void BuyEnergy()
    {
        // Only the int[] path sets the normal state, so other paths make this a no-op.
        if (button_buyEx.m_curState == (int)enumState.normal){
            if (nowCanBuyNum > 0){
                // Always buys one unit of StoreItemTempletConfigLoad.manualId at the JinBi price
                // type, whatever config was shown.
                Singleton<StoreItemTempletNetMessage>.Instance.SendBuyOneItemGoods(StoreItemTempletConfigLoad.manualId, (int)StoreItemTempletConfig.PriceType.JinBi, 1);
            }
            else{
                // Below max VIP, confirming opens the shop and closes this panel; at max VIP only
                // a hint is shown.
                if (GameData.instance.summoner.VipLevel < VipConfig.maxVipLevel){
                    MainThread.instance.nguiManager.hintPanel.ShowComfirm(StrUtil.GetStr("购买次数不足，提高vip等级可以获得更多购买次数，是否前往充值"), UIPanelHint.ComfirmType.OKAndCancel, delegate() { Show<UIShopInfo>(0); ClosePanel(); });
                }
                else{
                    mainThread.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("购买次数不足，无法购买"), 0);
                }
            }
        }
    }

    void UseEnergy()
    {
        // Uses one item; on a reply code of 0, PanelInitialize runs with a null argument.
        Singleton<ItemUseNetMessage>.Instance.SendItemUseRequest(nowUseItemId, 1, manualAgent.PanelInitialize);
    }

    protected override void OnDispose()
    {
        // Clears the agent's reference so it no longer points at the disposed panel.
        manualAgent.InitPanel(null);
    }
    public override void ClosePanel()
    {
        base.ClosePanel();
    }
}
