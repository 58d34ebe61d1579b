/*
 * Shows the first-recharge reward panel. It registers with the shop agent, prepares the hero
 * model, lays out the reward icons with plus signs between them and sets the action button by
 * recharge state. The model and the openShowObjList objects appear only after the opening
 * animation, the effect objects are hidden on close, and disposal unregisters the panel from the
 * agent.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIShopFirstRecharge : UIPanelBase
{
    public UIButton button_buy;
    public UIButton button_Get;
    public UIItemIconArrange IconArrange;
    public UIItemEx button_state;
    public UIRoleMods mods;
    //特效
    UIShopInfoAgent shopInfoAgent;
    public List<GameObject> iconFxList = new List<GameObject>();
    /// <summary>
    /// 打开窗口由awake()至start()过渡段显示的UIobject
    /// </summary>
    public List<GameObject> openShowObjList = new List<GameObject>();
    protected override void InitImp(MainThread thread, object parms)
    {
        mainThread = thread;
        isLayerOne = false;

        shopInfoAgent = mainThread.nguiManager.shopInfoAgent;
        // The agent holds this panel until OnDispose passes null.
        shopInfoAgent.InitFirstRechargePanel(this);

        //模型
        string path = FashionInfo.GetInfoList(GameData.instance.summoner.firstHeroId)[2].m_fashion_modle;
        List<ItemStrongTotalLoad.StrongTotleInfo> infoList = ItemStrongTotalLoad.GetRoleBuffsList(GameData.instance.summoner.firstHeroId);
        string path2 = infoList[infoList.Count - 1].swingsName;
        mods.Set(path, path2, 0);
        // The model stays hidden until OnOpenAniEnd shows it.
        mods.Hide();
        EventDelegate.Set(button_buy.onClick, ToBuy);
        EventDelegate.Set(button_Get.onClick, ToGet);
    }

    public override void UpdatePanel(object parms)
    {
        //解锁英雄部分的首充
        string firstGiftDataStr = string.Empty;
        // When the hero has no configured gift, the reward is looked up with an empty string.
        if (ConfigQitaLoad.firstGiftGetDic.ContainsKey(GameData.instance.summoner.firstHeroId))
        {
            firstGiftDataStr = ConfigQitaLoad.firstGiftGetDic[GameData.instance.summoner.firstHeroId];
        }
        RewardData.Reward reward = RewardData.GetRewardAutoFillByID(firstGiftDataStr);

        //显示部分任务列表
        List<string[]> showList = new List<string[]>();
        foreach (RewardData.ItemData itemData in reward.itemsList)
        {
            showList.Add(new string[] {itemData.itemId,itemData.itemCnt.ToString() });
        }

        IconArrange.Init(showList);
        //加号显示
        for (int i = 0; i < showList.Count; i++)
        {
            // Only the last icon hides its plus child, so plus signs appear only between items;
            // each icon needs a child named plus.
            if (i == showList.Count - 1)
            {
                IconArrange.Get(i).transform.FindChild("plus").gameObject.SetActive(false);
            }
            else
            {
                IconArrange.Get(i).transform.FindChild("plus").gameObject.SetActive(true);
            }
        }

        //界面上更新显示  0 = 还没充值 - 显示 充值按钮 1 = 已充值但未领取 - 显示 领取按钮 2 = 已领取 - 显示已领取
        if (shopInfoAgent.firstRechargeState != null)
        {
            // Only NoRecharge (state 0) and NoGet (state 1) are handled; any other state, or a
            // null state, leaves button_state unchanged.
            if (shopInfoAgent.firstRechargeState.rechargeState == FirstRechageState.RechargeState.NoRecharge)//未充值  
            {
                button_state.SetState(0);
            }
            else if (shopInfoAgent.firstRechargeState.rechargeState == FirstRechageState.RechargeState.NoGet)//已充值  未领取
            {
                button_state.SetState(1);
            }
        }
        foreach (var iconFxObj in iconFxList)
        {
            if (iconFxObj.activeSelf==false)
            {
                iconFxObj.SetActive(true);
            }
        }
    }

    void ToBuy()
    {
        mainThread.nguiManager.paymentOrderAgent.OpenPaymentPanel(UIPanelName.PanelNameType.NONE);
        // Opens the payment panel and closes this one in the same click.
        ClosePanel();
    }

    void ToGet()
    {
        StoreItemTempletNetMessage.Instance.SendGetFirstRecharge();
        // After the claim request is sent, guide "105" plays at once if it is unfinished.
        if (UIGuideCheckFinish.IsUnfinishGuide("105"))
        {
            UIGuideMgr.PlayGuideImmidiately("105");
        }
    }
    public override void OnOpenAniEnd()
    {
        //锁英雄动画
        mods.ShowAndFresh();
        foreach (var openObj in openShowObjList)
        {
            if (openObj.activeSelf==false)
            {
                openObj.SetActive(true);
            }
        }

    }

    protected override void OnDispose()
    {
        // Unregisters from the agent before base disposal, undoing the registration in InitImp.
        shopInfoAgent.InitFirstRechargePanel(null);
        base.OnDispose();
    }
    /// <summary>
    /// panel 回收
    /// </summary>
    public override void ClosePanel()
    {
        foreach (var iconFxObj in iconFxList)
        {
            if (iconFxObj.activeSelf == true)
            {
                iconFxObj.SetActive(false);
            }
        }
        base.ClosePanel();
        // The model is hidden after the base close, so it appears again only at the next opening
        // animation.
        mods.Hide();
    }
}
