/*
 * Drives the 探险寻宝 panel. UpdatePanel and RefreshPanelData receive an AdventureData, and
 * InitPanelData fills the seek count, the task list, the refresh button and the refresh countdown.
 * The refresh button and the countdown's expiry both go through Refresh, which asks
 * AdventureNetMessage for new data. The panel registers with the UIAdventureAgent on init and
 * unregisters on dispose. A repeating invoke keeps the exchange item count current until
 * ClosePanel cancels it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class UIAdventurePanel : UIPanelBase
{
    public UILabel challengeNum;                        //探索次数。
    public UILabel refreshTime;

    public UIItemEx refreshStateEx;
    public UIButton button_refresh;                     //普通刷新按钮。
    public UIButton button_noCanRefresh;
    public UIClipSprite refreshConsumeIcon;
    public UILabel refreshConsumeNum;
    public UIItemEx refreshEx;

    public UIItemList adventureDataItemList;
    public bool isAchieve = false;
    public UIGrid grid;
    public UIScrollView view;

    public UITimeCountDown timeCountDown;

    public float moveSpeedAni;
    public Vector3 aniTarget;

    public UIClipSprite costIcon;
    public UILabel costNum;
    public UIButton costButton;
    public UIButton button_duihuan;
    public UIAdventureAgent adventureAgent;             //探险寻宝系统解耦代理

    public UILabel sweepVipLevelShowText;                               //vip等级不足时的文字显示
    public GameObject sweepShowObj;                           //扫荡开启显示

    private AdventureData nowAdventureData;
    public UIButton m_ruleBtn;
    private string nowItemId;
    private bool isRefreshFree;

    protected override void InitImp(MainThread thread, object parms)
    {
        mainThread = thread;
        adventureAgent = mainThread.nguiManager.adventureAgent;
        if (adventureAgent != null)
        {
            adventureAgent.InitPanel(this);
        }
        sweepVipLevelShowText.text = "VIP" + VipConfig.canSeekVipLevel + StrUtil.GetStr("开启扫荡功能");
        // These buttons are wired once here. UpdatePanel rewires only the cost and exchange
        // buttons, whose handlers capture the current item id.
        EventDelegate.Set(button_refresh.onClick, Refresh);
        EventDelegate.Set(button_noCanRefresh.onClick, NoCanRefresh);
        EventDelegate.Set(m_ruleBtn.onClick, OnClickRule);
    }

    public override void UpdatePanel(object parms)
    {
        isCanActiveLast = adventureAgent.isAdLastPanel;

        if (parms is AdventureData)
        {
            AdventureData data = (AdventureData)parms;
            InitPanelData(data);
        }
        else
        {
            Debuger.LogError("探险寻宝界面打开界面的初始化数据传入错误");
        }

        string itemId = UIShopConfigLoad.shopConfigDic[6].itemIds[0];
        UIHelper.AutoSetItemIconByID(costIcon, itemId, true, false);
        costNum.text = UIGetItemNum.GetitemNum(itemId) + "";
        nowItemId = itemId;
        EventDelegate.Set(costButton.onClick, () =>
        {
            SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
            UIItemTipsManager.GetTips(itemId, ItemTipsType.ItemSmallTips);
        });
        EventDelegate.Set(button_duihuan.onClick, () =>
        {
            SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
            UIPanelBase.Show<UIDuiHuanPanel>(ShopCode.Adventure, false);
        });
        // Sweep is shown only when the current VIP level's SeekIsSweep value is 1; any other value
        // shows the VIP requirement text instead.
        if (VipConfig.Get(GameData.instance.summoner.VipLevel).GetValue(VipConfig.Type.SeekIsSweep) == 1)
        {
            sweepShowObj.SetActive(true);
            sweepShowObj.transform.Find("cost/num").GetComponent<UILabel>().text = LevelConfig.seekCostZuanShi.ToString();
            sweepVipLevelShowText.gameObject.SetActive(false);
        }
        else
        {
            sweepShowObj.SetActive(false);
            sweepVipLevelShowText.gameObject.SetActive(true);
        }
        // Redraws the item count every second after a 0.2 s delay, so it follows changes made
        // elsewhere, such as in the exchange panel. ClosePanel cancels it by name.
        InvokeRepeating("RefreshCostNum", 0.2f, 1f);
    }

    void RefreshCostNum()
    {
        costNum.text = UIGetItemNum.GetitemNum(nowItemId) + "";
    }

    public void RefreshPanelData(AdventureData adventureData, bool isRefresh = false)
    {
        // Items are hidden before the list is rebuilt and the slide starts after it, so the new
        // tasks move in from x = 800 toward aniTarget.
        if (isRefresh)
        {
            HideAni();
        }
        InitPanelData(adventureData);
        if (isRefresh)
        {
            StartCoroutine(RefreshAni());
        }
    }

    void InitPanelData(AdventureData adventureData)
    {
        nowAdventureData = adventureData;
        int maxTime = 0;
        // A missing "Seek:seekMax" key throws. An unparsable value logs an error and leaves
        // maxTime at 0.
        if (!int.TryParse(SeekConfigLoad.seekConfigDic["Seek:seekMax"].content, out maxTime))
        {
            Debuger.LogError("Config_xunbao.csv表配置错误");
        }
        // isAchieve must be set before InitRefreshButton runs, because the button state and
        // Refresh both read it. Example: maxTime 5 and seekNums 2 show "3/5" and leave isAchieve
        // false.
        if (maxTime == adventureData.seekNums)
        {
            isAchieve = true;
        }
        else
        {
            isAchieve = false;
        }
        challengeNum.text = (maxTime - adventureData.seekNums) + "/" + maxTime;
        costNum.text = UIGetItemNum.GetitemNum(UIShopConfigLoad.shopConfigDic[6].itemIds[0]) + "";
        InitRefreshButton(adventureData.refreshNums);

        adventureDataItemList.SetList<AdventureData.SeekTask>(adventureData.seekTaskList);
       
        grid.Reposition();
        view.ResetPosition();
        // Passing Refresh as the callback requests new data when the countdown reaches zero, under
        // the same isAchieve and free checks as the button.
        timeCountDown.Init(nowAdventureData.refreshDate, Refresh);
    }
    public void InitRefreshButton(int todayRefreshTime)
    {
        // Example: with maxTime 10, todayRefreshTime 3 prices ordinal 4, while 9 and 12 both price
        // ordinal 10. Refreshes beyond the table reuse the last row's cost.
        int nowTime = -1;
        if (todayRefreshTime + 1 > SeekRefreshCostConfigLoad.maxTime)
        {
            nowTime = SeekRefreshCostConfigLoad.maxTime;
        }
        else
        {
            nowTime = todayRefreshTime + 1;
        }
        Money consumPriceMoney = SeekRefreshCostConfigLoad.GetConsumePriceByTime(nowTime);
        // State 0 is used while seeks remain or the refresh is free; state 1 only when seeks are
        // used up and the refresh costs money.
        if (!isAchieve || consumPriceMoney == null)
        {
            refreshStateEx.SetState(0, true, true);
        }
        else
        {
            refreshStateEx.SetState(1, true, true);
        }
        if (consumPriceMoney != null)
        {
            isRefreshFree = false;
            // Only one currency is shown. Price id 0 with the gold icon wins, and price id 1 with
            // the Rmb icon is used only when id 0 is not positive.
            if (consumPriceMoney.GetById(0) > 0)
            {
                UIHelper.AutoSetItemIconByID(refreshConsumeIcon, Money.GoldItemId, false, false);
                refreshConsumeNum.text = consumPriceMoney.GetById(0) + "";
            }
            else if (consumPriceMoney.GetById(1) > 0)
            {
                UIHelper.AutoSetItemIconByID(refreshConsumeIcon, Money.RmbItemId, false, false);
                refreshConsumeNum.text = consumPriceMoney.GetById(1) + "";
            }
            else
            {
                Debuger.LogError("对应的priceId没有配任何货币值");
            }
        }
        else
        {
            // A null price, from a free row or a missing ordinal, marks the refresh free and shows
            // the remaining free count in place of a cost.
            isRefreshFree = true;
            refreshConsumeNum.text = StrUtil.GetStr("免费{0}次", SeekRefreshCostConfigLoad.GetFreeTime(todayRefreshTime));
        }
    }
    protected override void OnDispose()
    {
        if (adventureAgent != null)
        {
            adventureAgent.InitPanel(null);
        }
    }
    void Refresh()
    {
        if (!isAchieve || isRefreshFree)
        {
            Singleton<AdventureNetMessage>.Instance.SendRefreshAdventureDataRequest();
        }
    }
    void NoCanRefresh()
    {
        mainThread.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("今日无剩余次数，无法刷新"), 0);
    }
    public override void ClosePanel()
    {
        base.ClosePanel();
        CancelInvoke("RefreshCostNum");
    }
    void OnClickRule()
    {
        UIPanelDescEx.Open(RuleState.TanXianXuanBao);
    }
    void HideAni()
    {
        foreach (var item in adventureDataItemList.itemObjList)
        {
            item.SetActive(false);
        }
       grid.transform.localPosition = new Vector3(800,grid.transform.localPosition.y, 0);
    }

    IEnumerator RefreshAni()
    {
        // Moves moveSpeedAni units per second each frame. MoveTowards lands exactly on aniTarget,
        // which ends the loop.
        while (grid.transform.localPosition != aniTarget)
        {
            grid.transform.localPosition = Vector3.MoveTowards(grid.transform.localPosition, aniTarget, moveSpeedAni * Time.deltaTime);
            yield return 0;
        }

    }
}
