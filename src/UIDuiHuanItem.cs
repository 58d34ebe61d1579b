/*
 * One goods row in an exchange list. Init keeps the shop entry and draws the goods icon, quantity
 * and cost icons. It binds the exchange, compose and tip buttons, and sets the exchange button's
 * state from the remaining exchange count. In the FightSprit shop, a type-21 item the player owns
 * enough of to compose swaps the exchange button for a compose button. That button sends a compose
 * packet and redraws the row when the reply comes. The exchange button opens the quantity chooser
 * on the normal-style view. For non-FightSprit/Equip shops it passes BoolIsShowRuneOrFahion as the
 * callback that sends the request.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIDuiHuanItem : MonoBehaviour
{
    /// <summary>
    /// 商品名称
    /// </summary>
    public UILabel goodsName;
    /// <summary>
    /// 商品图标
    /// </summary>
    public UIItemIcon goodsIcon;

    /// <summary>
    /// 碎片图标
    /// </summary>
    public UIItemEx goodsIconEx;
    /// <summary>
    /// 商品图标二
    /// </summary>
    public UIClipSprite goodsImage;
    /// <summary>
    /// symbolspirit
    /// </summary>
    public UIClipSprite runeImage;
    /// <summary>
    /// 商品数量
    /// </summary>
    public UILabel goodsNum;

    /// <summary>
    /// 材料数量
    /// </summary>
    public UILabel SoulShardsGoodsNum;
    /// <summary>
    /// 消耗（1个或多个)
    /// </summary>
    public List<UIClipSprite> costIcon;
    /// <summary>
    /// 今日兑换次数限制
    /// </summary>
    public UILabel todayLimit;
    /// <summary>
    /// 兑换按钮
    /// </summary>
    public UIButton button_duihuan;

    /// <summary>
    /// 进化按钮
    /// </summary>
    public UIButton button_soulCompose;
    /// <summary>
    /// 物品提示区域
    /// </summary>
    public UIButton buttonArea;
    /// <summary>
    /// 第一个消耗位置X坐标
    /// </summary>
    public float firstPositionX;
    /// <summary>
    /// 垂直数值
    /// </summary>
    public float verticalX;


    /// <summary>
    /// Matched against the goods id by UIDuiHuanData.RefreshPanel to find the row to update.
    /// </summary>
    public int id;
    public string suipianString;
    /// <summary>
    /// Set by Init. Refresh, GetTips, UpdateLimitTime, DuiHuan and BoolIsShowRuneOrFahion read it,
    /// so Init must run first.
    /// </summary>
    private ShopConvertInfo.shopInfo nowShopInfo;
    /// <summary>
    /// Replaced by SetCostIcon; IsConsumeItemEnough checks ownership against it.
    /// </summary>
    private List<UIShopItemConfig.Cost> nowCost = new List<UIShopItemConfig.Cost>();

    private bool isSoulShardsCanCompose;
    /// <summary>
    /// Rebuilds the whole row from the stored entry, so owned and compose counts are reread.
    /// </summary>
    public void Refresh()
    {
        Init(nowShopInfo);
    }
    /// <summary>
    /// 获取兑换所需材料 （可合成的兑换）
    /// </summary>
    public void Init(ShopConvertInfo.shopInfo shopInfo)
    {
        id = shopInfo.id;
        nowShopInfo = shopInfo;
        // Starts with the exchange button visible; SetIcon may then switch to the compose button.
        SetButtonState(false);
        SetIcon(shopInfo);
        // A quantity of 1 or less shows no number.
        if (shopInfo.goodsNum > 1)
        {
            goodsNum.gameObject.SetActive(true);
            goodsNum.text = shopInfo.goodsNum.ToString();
        }
        else
        {
            goodsNum.gameObject.SetActive(false);
        }
        SetCostIcon(shopInfo.costItem);
        
        EventDelegate.Set(button_duihuan.onClick, DuiHuan);
        if (button_soulCompose != null)
        {
            EventDelegate.Set(button_soulCompose.onClick, () =>
            {
                // Both reply callbacks are registered before the packet is sent. The first shows
                // the compose effect for one of the composed soul; the second redraws this row.
                NGUIManager.instance.soulAgent.setReceiveComposeSoulCallBack(() =>
                {
                    UIPanelHintEffect.HintType hintType = new UIPanelHintEffect.HintType
                    {
                        effectPanel = null,
                        effectType = UIPanelHintEffect.EffectType.ComposeSoul,
                        itemIDAndCount = new Dictionary<string, int>()
                        {
                            {ConfigSoul.instance.getSoulOddOther(shopInfo.goodsId).id,1}
                        }
                    };
                    UIPanelBase.Show<UIPanelHintEffect>(hintType);
                });
                NGUIManager.instance.duihuanAgent.SetComposeSoulRefsCallBack(Refresh);
                JSONObject sendOb = new JSONObject();
                sendOb.put("soulId", ConfigSoul.instance.getSoulOddOther(shopInfo.goodsId).id);

                // Sent only when MainThread.instance exists; otherwise the click registers
                // callbacks but sends nothing.
                Packet packet = new Packet(5, 43, sendOb);
                if (MainThread.instance != null)
                {
                    MainThread.instance.net.SocketSend(packet);
                }
            });
        }
        var canConvertEx = button_duihuan.GetComponent<UIItemEx>();
        // Zero exchanges left puts the button in state 1. DuiHuan opens the chooser only in state
        // 0, except in other shops when the button has no UIItemEx.
        if (shopInfo.canConvertTimes == 0)
        {//已达最大次数
            if (canConvertEx != null)
                canConvertEx.SetState(1);
        }
        else
        {
            if (canConvertEx != null)
                canConvertEx.SetState(0);
        }
        EventDelegate.Set(buttonArea.onClick, GetTips);


    }

    private void GetTips()
    {
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);

        var item = ItemPrototypeLoad.GetItemPrototype(nowShopInfo.goodsId);
        // The FightSprit shop uses the default tips. Other shops use rune tips for item type 24
        // and small tips for everything else.
        if (UIDuiHuanPanel.nowShopCode == ShopCode.FightSprit)
            UIItemTipsManager.GetTips(nowShopInfo.goodsId);
        else
        {
            if (ItemTypeLoad.Get(nowShopInfo.goodsId).id == 24)//符文
                UIItemTipsManager.GetTips(nowShopInfo.goodsId, ItemTipsType.RuneItemTips);
            else
                UIItemTipsManager.GetTips(nowShopInfo.goodsId, ItemTipsType.ItemSmallTips);
        }
            
    }

    /// <summary>
    /// 控制每个界面上下间隔， 让它们左右居中
    /// </summary>
    /// <param name="cost"></param>
    private void SetCostIcon(List<UIShopItemConfig.Cost> cost)
    {
        nowCost = cost;
        // Centers the cost icons on firstPositionX at a spacing of 2*verticalX. For example, with
        // firstPositionX 0, verticalX 50 and 3 costs, the start is 0-2*50 = -100, giving x = -100,
        // 0 and 100.
        float verticalXZhongji = firstPositionX - (cost.Count - 1) * verticalX;
        int useCount = 0;
        // costIcon must hold at least as many icons as there are cost entries; the index is not
        // checked.
        for (int i = 0; i < cost.Count; i++)
        {
            UIHelper.AutoSetItemIconByID(costIcon[i], cost[i].itemId, true);
            // Each cost icon needs a child named "Label" for its count.
            UILabel costItemNumLable = costIcon[i].transform.FindChild("Label").GetComponent<UILabel>();
            var cc = cost[i];
            costItemNumLable.text = cc.itemNum.ToString(); 
            // With verticalX of 0 or less, the icons keep their scene positions.
            if (verticalX > 0)
                costIcon[i].transform.localPosition = new Vector3(verticalXZhongji + i * 2 * verticalX, costIcon[i].transform.localPosition.y, 0);
            if (!costIcon[i].gameObject.activeSelf)
            {
                costIcon[i].gameObject.SetActive(true);
            }

            useCount = i + 1;
        }

        // Hides the icons left over from a row that had more costs.
        for (int i = useCount; i < costIcon.Count; i++)
        {
            if (costIcon[i].gameObject.activeSelf)
            {
                costIcon[i].gameObject.SetActive(false);
            }
        }

       
      

    }
    /// <summary>
    /// 设置图标
    /// </summary>
    /// <param name="shopInfo"></param>
    private void SetIcon(ShopConvertInfo.shopInfo shopInfo)
    {
        int itemType = ItemPrototypeLoad.GetTypeByItemId(shopInfo.goodsId);
        // Type 21 in the FightSprit shop and type 7 in the Equip shop show "owned/needed" and put
        // goodsIconEx in state 1. Only type 21 can switch to the compose button.
        if ((itemType == 21 && UIDuiHuanPanel.nowShopCode == ShopCode.FightSprit) || (itemType == 7 && UIDuiHuanPanel.nowShopCode == ShopCode.Equip))
        {
            int nowNum = UIGetItemNum.GetitemNum(shopInfo.goodsId);
            int composeNum = GetComposeNum(itemType, shopInfo.goodsId);
            if (itemType == 21 && UIDuiHuanPanel.nowShopCode == ShopCode.FightSprit)
            {
                // For example, 30 owned with 20 needed shows the compose button, while 10 owned
                // keeps the exchange button.
                if (nowNum >= composeNum)
                {
                    isSoulShardsCanCompose = true;
                    SetButtonState(isSoulShardsCanCompose);

                }
                else
                {
                    isSoulShardsCanCompose = false;
                    SetButtonState(isSoulShardsCanCompose);
                }
            }
            if (SoulShardsGoodsNum != null)
            {
                SoulShardsGoodsNum.text = nowNum + "/" + composeNum;
            }
            if (goodsIconEx != null)
            {
                goodsIconEx.SetState(1);
            }
        }
        else
        {
            if (goodsIconEx != null)
            {
                goodsIconEx.SetState(0);
            }
        }

        // The rune image is always hidden; goodsIcon shows every item.
        runeImage.gameObject.SetActive(false);


        goodsIcon.Init(shopInfo.goodsId, shopInfo.goodsNum, false, false);
        goodsIcon.gameObject.SetActive(true);
    }

    /// <summary>
    /// Type 21 reads the soul config's compose count and type 7 reads the evolve shard count. Any
    /// other type returns 0.
    /// </summary>
    public static int GetComposeNum(int type, string itemId)
    {
        int composeNum = 0;
        switch (type)
        {
            case 21:
                composeNum = ConfigSoul.instance.getSoulOddOther(itemId).composeItemNum;
                break;
            case 7:
                composeNum = ItemEvolveLoad.GetConsumeSuipianNum(itemId);
                break;
        }
        return composeNum;
    }

    /// <summary>
    /// 更新今日限购次数
    /// </summary>
    /// <param name="data"></param>
    public void UpdateLimitTime(string data)
    {
        // If the row has its own limit label, only its text changes, and only while it is active.
        // Otherwise the button state is reapplied from the stored entry's canConvertTimes, not
        // from data.
        if (todayLimit != null)
        {
            if (todayLimit.gameObject.activeSelf)
            {
                todayLimit.text = StrUtil.GetStr(@"今日兑换次数:[66CEFF]") + data;
            }

        }
        else
        {
            var canConvertEx = button_duihuan.GetComponent<UIItemEx>();
            if (nowShopInfo.canConvertTimes == 0)
            {//已达最大次数
                if (canConvertEx != null)
                    canConvertEx.SetState(1);
            }
            else
            {
                if (canConvertEx != null)
                    canConvertEx.SetState(0);
            }
        }
        // In these two shops the owned count decides the compose display, so the whole row is
        // rebuilt.
        if (UIDuiHuanPanel.nowShopCode == ShopCode.FightSprit||UIDuiHuanPanel.nowShopCode == ShopCode.Equip)
        {
            Refresh();
        }
    }

    /// <summary>
    /// 兑换
    /// </summary>
    private void DuiHuan()
    {
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
        // FightSprit and Equip open the chooser with no callback, and only when the button has a
        // UIItemEx in state 0.
        if (UIDuiHuanPanel.nowShopCode == ShopCode.FightSprit || UIDuiHuanPanel.nowShopCode == ShopCode.Equip)
        {
            var Ex = button_duihuan.GetComponent<UIItemEx>();
            if (Ex != null && Ex.m_curState == 0)
            {
                OpenBuyNumChoose();
            }
        }
        else
        {
            var Ex = button_duihuan.GetComponent<UIItemEx>();
            int itemType = ItemPrototypeLoad.GetTypeByItemId(nowShopInfo.goodsId);
            if (Ex != null)
            {
                if (Ex.m_curState == 0)
                    OpenBuyNumChoose(BoolIsShowRuneOrFahion);

             
            }
            else
            {
                OpenBuyNumChoose(BoolIsShowRuneOrFahion);
            }
        }

    }

    /// <summary>
    /// 打开选择兑换数量的界面
    /// </summary>
    private void OpenBuyNumChoose(Action<int> func = null)
    {
        // The chooser belongs to the normal-style view, reached through the agent's panel.
        UIDuiHuanNormalData uischopdata = NGUIManager.instance.duihuanAgent.duihuanPanel.duiHuanShopData as UIDuiHuanNormalData;
        uischopdata.chooseBuyNum.Init(nowShopInfo, func);
        uischopdata.chooseBuyNum.gameObject.SetActive(true);
    }

    /// <summary>
    /// 设置按钮状态
    /// </summary>
    private void SetButtonState(bool isCanSoulCompose)
    {
        // When a compose button exists, exactly one of the two buttons is visible.
        button_duihuan.gameObject.SetActive(!isCanSoulCompose);
        if (button_soulCompose != null)
        {
            button_soulCompose.gameObject.SetActive(isCanSoulCompose);
        }
    }

    /// <summary>
    /// 材料物品是否足够
    /// </summary>
    /// <returns></returns>
    private bool IsConsumeItemEnough()
    {
        // Returns false and shows a hint naming the cost items whose required count is above the
        // owned count. Returns true when every item is covered, including when nowCost is empty.
        string text = string.Empty;
        int index = 0;
        foreach (var item in nowCost)
        {
            if (item.itemNum > UIGetItemNum.GetitemNum(item.itemId))
            {
                if (index == 0)
                {
                    text += MainThread.instance.itemManager.GetItemNameNoCorlor(item.itemId);
                }
                else
                {
                    text += "," + MainThread.instance.itemManager.GetItemNameNoCorlor(item.itemId);
                }
            }
            index++;
        }

        if (text != string.Empty)
        {
            text += StrUtil.GetStr("数量不足");
            MainThread.instance.nguiManager.hintPanel.ShowHint(text, 0);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Sends the exchange request once a quantity has been chosen. An owned rune (type 24) or a
    /// fashion item (type 23) for which IsFightRole returns "-1" first asks for confirmation. It
    /// then requests a quantity of 1 instead of buyNum, and the early return stops the direct send.
    /// </summary>
    private void BoolIsShowRuneOrFahion(int buyNum)
    {

        int itemType = ItemPrototypeLoad.GetTypeByItemId(nowShopInfo.goodsId);
        var summonerData = GameData.instance.summoner;
        if (itemType == 24)
        {
            if (summonerData.runeNewData.IsHaveRune(nowShopInfo.goodsId))
            {
                MainThread.instance.nguiManager.hintPanel.ShowComfirm(StrUtil.GetStr("已经拥有该符文，兑换则会自动分解为符文残片"), UIPanelHint.ComfirmType.OKAndCancel, () =>
                {
                    Singleton<DuihuanNetMessage>.Instance.SendShopDuiHuanRequest(nowShopInfo.id, 1);
                }, string.Empty);
                return;
            }

        }
        else if (itemType == 23)
        {
            if (MainThread.instance.nguiManager.fashionAgent.IsFightRole(nowShopInfo.goodsId) == "-1")
            {
                MainThread.instance.nguiManager.hintPanel.ShowComfirm(ClientCodeMessage.GetText("fashion_no_role", new object[] { }), UIPanelHint.ComfirmType.OKAndCancel, () =>
                {
                    Singleton<DuihuanNetMessage>.Instance.SendShopDuiHuanRequest(nowShopInfo.id, 1);
                }, StrUtil.GetStr("购买"));
                return;
            }

        }
        // Reached only when no confirmation was needed; sends the chosen quantity.
        Singleton<DuihuanNetMessage>.Instance.SendShopDuiHuanRequest(nowShopInfo.id, buyNum);
        

    }
}
