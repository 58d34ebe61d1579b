/*
 * Shows the VIP privilege panel, one VIP level per page. Open shows the panel only when the shop
 * agent already has VIP gift data; otherwise it sets getGiftDataCode to 2 and sends a request
 * instead. UpdatePanel then calls Init, which starts at the player's VIP level, or InitByLevel,
 * which starts at a given level; both set the page bounds and call SetVipPowerData. That method
 * lays out privilege lines, gift icons, prices, the total recharge needed and the gift button
 * state for nowVipLevelPage, while the buttons page with wraparound, buy the page's gift, open
 * recharge, or close and run the callback given to Open.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// vip特权特显示界面
/// </summary>
public class UIShopVipPowerShow : UIPanelBase
{
    public UIButton button_close;
    public UIButton button_enter;

    public UIButton button_lastPage; // 上一页 按钮
    public UIButton button_nextPage; // 下一页 按钮

    public UILabel vipNormalPowerDes; // vip普通特权描述
    public UILabel titleVipLevel;   // VIP标题等级
    public List<UISprite> titleVipShow;    // vip标题显示图片

    public List<UIItemIcon> vipGiftItemIconList;  // vip礼包物品 ICON显示
    public UILabel vipGiftOldPriceText;  // vip礼包原价
    public UILabel vipGiftNewPriceText;  // vip礼包折扣价
    public UIButton button_buyGift; // 购买礼包按钮

    public UIItemEx buttonBuyGiftEx;

    public List<UILabel> vipPowerTextList; // vip特权文本描述
    public UILabel firstVipPowerText;       // 第一个vip文本描述
    /// <summary>
    /// Extra gap added below each privilege line's height when lines are stacked.
    /// </summary>
    public float basicVerticalY;

    public UIItemEx giftShowPositionEx;
    public UIScrollView view;
    public float giftThisPositionX;      // 当前vip礼包展示物品显示的固定X坐标
    public float giftFirstVertival_x; // vip礼包展示物品在x轴上的间距

    public float vipGiftFirstY;             // vip礼包ICON第一次纵坐标
    public float vipGiftVertical_y;           // vip礼包ICON纵方向上每次增加的距离

    public int rowNum;   //vip礼包 ICON 每行显示个数


    public UILabel needRmb;    //一共需要花费的人民币数量
    public UILabel getVipText; //即可成为VIP10
    public UILabel XVipBuyText;  //VIP10后开启购买


    private int minVipLevelPage; // 最小VIP页码
    private int maxVipLevelPage; // 最大VIP页码
    private int nowVipLevelPage; // 当前VIP页码

    /// <summary>
    /// Static, so it outlives the panel: Open stores the requested level here, 0 when none is
    /// given, even when the panel is not shown yet, and Close resets it to 0.
    /// </summary>
    public static int openToVipPowerLevel;

    /// <summary>
    /// Holds at most one callback: a second Open with a callback replaces the first, and Close runs
    /// it once and clears it.
    /// </summary>
    private static Action funAc;

    public UIButton m_goToCharge; //去充值
    public class VipShowDataCxt
    {
        public int toLevel;
        public Action func;
    }

    public static void Open(int toLevel,Action func)
    {
        funAc = func;
        // toLevel is boxed as an object here, so the call takes the non-null branch of
        // Open(object).
        Open(toLevel);
    }

    public static void Open(object parms = null)
    {
        UIShopInfoAgent shopAgent = MainThread.instance.nguiManager.shopInfoAgent;
        if (parms == null)
        {
            openToVipPowerLevel = 0;
            if (shopAgent.isGetNewGiftDataInVipShow)
            {
                UIPanelBase.Show<UIShopVipPowerShow>();   
            }
            else
            {
                UIShopInfoAgent.getGiftDataCode = 2;
                Singleton<StoreItemTempletNetMessage>.Instance.SendGetVipGiftGoodsData();
            }
        }
        else
        {
            // parms must be a boxed int; any other type throws InvalidCastException here.
            int parms1 = (int)parms;
            openToVipPowerLevel = parms1;
            if (shopAgent.isGetNewGiftDataInVipShow)
            {
                UIPanelBase.Show<UIShopVipPowerShow>(parms1,false);
            }
            else
            {
                UIShopInfoAgent.getGiftDataCode = 2;
                Singleton<StoreItemTempletNetMessage>.Instance.SendGetVipGiftGoodsData();
            }
        }
        
    }

    protected override void InitImp(MainThread thread, object parms)
    {
        isLayerOne = false;
        mainThread = thread;
    }

    public override void UpdatePanel(object parms)
    {
        if (parms == null)
        {
            Init();
        }
        else if(parms is int)
        {
            InitByLevel((int)parms);
        }
    }

    public void Init()
    {
        
        Dictionary<int, VipPowerConfig> vipPowerLoad = VipPowerConfigLoad.vipPowerConfigDic;
        // Assumes the table's levels are the keys 0 to Count-1: with levels 0 to 15, Count is 16,
        // key 15 is read and the last page is 15. Other key sets can make this lookup throw
        // KeyNotFoundException or leave higher levels unreachable.
        maxVipLevelPage = vipPowerLoad[(vipPowerLoad.Count - 1)].vipLevel;
        minVipLevelPage = 0;
        // The player's current VIP level must be a key of the table, or the lookup below throws.
        nowVipLevelPage = GameData.instance.summoner.VipLevel;
        SetVipPowerData(vipPowerLoad[nowVipLevelPage]);
    }

    public void InitByLevel(int level)
    {
        Dictionary<int, VipPowerConfig> vipPowerLoad = VipPowerConfigLoad.vipPowerConfigDic;
        maxVipLevelPage = vipPowerLoad[(vipPowerLoad.Count - 1)].vipLevel;
        minVipLevelPage = 0;
        nowVipLevelPage = level;
        SetVipPowerData(vipPowerLoad[nowVipLevelPage]);
    }

    // 设置标题显示
    private void SetTitleVipShow(int vipLevel)
    {
        string vipLevelString = vipLevel.ToString();

        titleVipLevel.text = "VIP" + vipLevelString;
    }

    // 设置VIP权限数据显示
    private void SetVipPowerData(VipPowerConfig vipPower)
    {
        // The total is prefixed with an NGUI color tag.
        needRmb.text = "[f8e9bb]" + this.GetAllRechargeNum(this.nowVipLevelPage);
        getVipText.text = StrUtil.GetStr("即可成为VIP{0}",nowVipLevelPage);
        List<VipPowerConfig.PowerDes> vipPowerTextDesDatas = new List<VipPowerConfig.PowerDes>();
         //设置标题
        SetTitleVipShow(nowVipLevelPage);

        // 设置权限数据
        vipPowerTextDesDatas.AddRange(vipPower.vipNormalPowerDes);

        // Lines stack downward from the first label's y, each step lowering by that label's height
        // plus basicVerticalY: starting at 0 with heights 30 and gap 10, lines sit at 0, -40 and
        // -80.
        float positionY = firstVipPowerText.transform.localPosition.y;
        float nowPositionY = positionY;
        int i = 0;
        foreach (VipPowerConfig.PowerDes power in vipPowerTextDesDatas)
        {
            if (i < vipPowerTextList.Count)
            {
                vipPowerTextList[i].text = vipPowerTextDesDatas[i].powerDes;
                vipPowerTextList[i].GetComponent<UIItemEx>().SetState(vipPowerTextDesDatas[i].state);
                vipPowerTextList[i].transform.localPosition = new Vector3(firstVipPowerText.transform.localPosition.x, nowPositionY, 0);
                if (!vipPowerTextList[i].gameObject.activeSelf)
                {
                    vipPowerTextList[i].gameObject.SetActive(true);
                }
            }
            else
            {
                // When the pool runs out, the first label is cloned under the same parent and
                // added to the pool, so later pages reuse it.
                GameObject power_go = UnityEngine.Object.Instantiate(firstVipPowerText.gameObject) as GameObject;
                power_go.transform.parent = firstVipPowerText.transform.parent;
                power_go.transform.localScale = Vector3.one;
                power_go.transform.localPosition = new Vector3(firstVipPowerText.transform.localPosition.x, nowPositionY, 0);
                UILabel powerText = power_go.GetComponent<UILabel>();
                powerText.text = power.powerDes;
                powerText.GetComponent<UIItemEx>().SetState(power.state);
                vipPowerTextList.Add(powerText);
            }

            nowPositionY -= (vipPowerTextList[i].height + basicVerticalY);
            i++;
        }

        // Pooled labels past this level's line count are hidden, not destroyed.
        for (int k = vipPowerTextDesDatas.Count; k < vipPowerTextList.Count; k++)
        {
            if (vipPowerTextList[k].gameObject.activeSelf)
            {
                vipPowerTextList[k].gameObject.SetActive(false);
            }
        }


        //vip礼包道具、价格、购买按钮状态
        VipGiftConfig vipGiftConfig = VipGiftConfigLoad.vipGiftConfigDic[nowVipLevelPage];
        RewardData.Reward reward = RewardData.GetRewardAutoFillByID(vipGiftConfig.rewardId);
        // Up to three icons fit in a row, centered on giftThisPositionX with steps of twice
        // giftFirstVertival_x: with x 0, spacing 50 and three items, firstPositionX is -100 and
        // icons sit at -100, 0 and 100; two items sit at -50 and 50. The row is c / rowNum in
        // integer division, and each new row is vipGiftVertical_y lower.
        int showWidth = (reward.itemsList.Count <= 3 ? reward.itemsList.Count : 3);
        float firstPositionX = giftThisPositionX - ((showWidth - 1) * giftFirstVertival_x);
        for (int c = 0; c < reward.itemsList.Count; c++)
        {
            if (c < vipGiftItemIconList.Count)
            {
                vipGiftItemIconList[c].Init(reward.itemsList[c].itemId, reward.itemsList[c].itemCnt);

                vipGiftItemIconList[c].transform.localPosition = new Vector3(firstPositionX + ((c % rowNum) * 2) * giftFirstVertival_x, vipGiftFirstY - c / rowNum * vipGiftVertical_y, 0);

                if (!vipGiftItemIconList[c].gameObject.activeSelf)
                {
                    vipGiftItemIconList[c].gameObject.SetActive(true);
                }
            }
            else
            {
                // Unlike the privilege labels, icons are not cloned; items past the pool are
                // logged and left unshown.
                Debuger.LogError("配置礼包奖励数量超过了UI里ICON所能展示的数目");
            }
        }
        for(int g = reward.itemsList.Count;g<vipGiftItemIconList.Count;g++)
        {
            if(vipGiftItemIconList[g].gameObject.activeSelf)
            {
                vipGiftItemIconList[g].gameObject.SetActive(false);
            }
        }

        // Position state 0 fits at most three items and 1 is used for more.
        if(reward.itemsList.Count<=3)
        {
            giftShowPositionEx.SetState(0);
        }
        else
        {
            giftShowPositionEx.SetState(1);
        }

        vipGiftOldPriceText.text = vipGiftConfig.oldPrice.ToString();
        vipGiftNewPriceText.text = vipGiftConfig.nowPrice.ToString();
        //礼包可购买状态
         if(GameData.instance.summoner.VipLevel<nowVipLevelPage)
         {
             XVipBuyText.text = StrUtil.GetStr("VIP{0}可购买",nowVipLevelPage);
             buttonBuyGiftEx.SetState(2);
         }
        else
         {
             List<ShopGiftData> vipGiftList = MainThread.instance.nguiManager.shopInfoAgent.shopGiftDataList;
             if(nowVipLevelPage<vipGiftList.Count)
             {
                 if(vipGiftList[nowVipLevelPage].isBuy)
                 {
                     buttonBuyGiftEx.SetState(1);
                 }
                 else
                 {
                     buttonBuyGiftEx.SetState(0);
                 }    
             }
             else
             {
                 Debuger.LogError("服务器下发信息不包括改等级VIP信息");
             }
             
         }
         view.ResetPosition();
    }

    //计算从0等级到指定等级的RMB玩家成为此等级所需充值数
    private int GetAllRechargeNum(int nowVipLevelPage)
    {
       int totalCost = 0;
        // Sums NeedRmb of levels 0 to n-1, the amount needed to reach level n from 0: n 0 gives 0,
        // and n 2 gives the values of levels 0 and 1 added.
        for (int i = 1; i<= nowVipLevelPage; i++)
        {
            totalCost += VipConfig.Get(i-1).GetValue(VipConfig.Type.NeedRmb);
        }
        return totalCost;
    }

    public void ChangeState()
    {
        buttonBuyGiftEx.SetState(1);
    }


    // 购买VIP当前等级礼包
    private void Buy()
    {
        Singleton<StoreItemTempletNetMessage>.Instance.SendBuyOneVipGiftGoods(nowVipLevelPage);
    }
    //去充值
    private void ToCharge()
    {
        NGUIManager.instance.CloseAllPanelExceptMain(true);
        MainThread thread = MainThread.instance;
        thread.nguiManager.paymentOrderAgent.OpenPaymentPanel(UIPanelName.PanelNameType.NONE, null);
    }

    // 下一页按钮执行
    private void GoNextPage()
    {
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
        nowVipLevelPage++;
        // Paging wraps: past the last level it returns to 0, and GoLastPage below goes from 0 to
        // the last level.
        if (nowVipLevelPage > maxVipLevelPage)
        {
            nowVipLevelPage = minVipLevelPage;
        }
        SetVipPowerData(VipPowerConfigLoad.vipPowerConfigDic[nowVipLevelPage]);
    }
    // 上一页按钮执行
    private void GoLastPage()
    {
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
        nowVipLevelPage--;
        if (nowVipLevelPage < minVipLevelPage)
        {
            nowVipLevelPage = maxVipLevelPage;
        }
        SetVipPowerData(VipPowerConfigLoad.vipPowerConfigDic[nowVipLevelPage]);
    }

    void Awake()
    {
        EventDelegate.Set(button_close.onClick, Close);
        EventDelegate.Set(button_nextPage.onClick, GoNextPage);
        EventDelegate.Set(button_lastPage.onClick, GoLastPage);
        EventDelegate.Set(button_buyGift.onClick, Buy);
        EventDelegate.Set(m_goToCharge.onClick,ToCharge);
    }

    private void Close()
    {
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
        ClosePanel();
        openToVipPowerLevel = 0;
        // The callback runs once and is then cleared, so a later close without a new Open calls
        // nothing.
        if (funAc != null)
        {
            funAc();
            funAc = null;
        }
    }

}
