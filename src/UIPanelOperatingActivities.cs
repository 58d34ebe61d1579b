/*
 * Hosts the operating-activities screen: a tab list whose entry indexes match the ActivitiesType
 * values, plus one page component per activity. InitImp runs once to register with the
 * operating-activities agent and initialize each assigned page. UpdatePanel runs on each show to
 * rebind the agent's server callbacks, refresh page data and tab visibility, and choose a tab.
 * Server JSON reaches the pages through onReceiveBussiness, tab clicks go through
 * onSelectItemGroup, and Update refreshes the current tab's page every frame. Pages hide or reveal
 * their own tabs through hiddenPage and return to the first visible tab with selectFirstPage.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class UIPanelOperatingActivities : UIPanelBase
{
    /// <summary>
    /// Each value is also the index of its tab in m_gopItemGruop: onSelectItemGroup casts the
    /// clicked index to this type, and hiddenPage looks a tab up by its value. AllPeopleGift has no
    /// explicit value and follows SpriteTask, so it is 20.
    /// </summary>
    public enum ActivitiesType
    {
        ShenMiGift = 0,//神秘
        FightReward = 1,//战力活动
        BuyLimite = 2,//  限时抢购
        RechargeContinuous = 3,//连续充值
        RechargeAccumulation = 4,//累计充值
        OnceCharge = 5,//单笔充值  
        DailyDiscount = 6, //每日折扣
        Consume = 7,  //消费领钻
        DoubleReward = 8, 	//双倍奖励 
        SignReward = 9,  //签到领奖
        InvestReward = 10,//拉飞镖活动
        LoginReward = 11, 	// 登录有礼称号
        MasterVIP = 12,  //Master特权
        ShareReward = 13, //分享有礼 
        LevelUp = 14, 	//等级冲刺礼包 
        OnlineReward = 15, 	//每日在线领取钻石
        FiveStar = 16,      //五星好评活动
        BindMobile = 17,    //绑定手机
        Attention = 18,     //关注官号
        SpriteTask = 19,    //精灵任务
        AllPeopleGift,      //万人礼包
    }

    // 当前界面
    private ActivitiesType currentType;
    public UIActivityPanel activityPanel;
    //页面
    public ActivityDailyDiscount m_pgeActivityDailyDiscount;
    public ActivityRechargeContinuous m_pgeActivityRechargeContinuous;
    public ActivityRechargeAccumulated m_pgeActivityRechargeAccumulated;
    public ActivityConsume m_pgeActivityConsume;
    public ActivityInvestment m_pgeActivityInvestment;
    public ActivityBuyLimite m_pageActivityBuyLimite;
    public ActivityMasterVIP m_pgeActivityMasterVIP;
    public ActivityBindMobil m_pgeActivityBindMobil;
    public UISignInPanel m_pageActivitySign;//签到
    public ActivityFightCompare m_pageActivityFight;//战力活动
    public ActivityDoubleReward m_pageActivityDouble;//双倍活动
    public ActivitySpriteAnswer m_pageActivitySprite;//小精灵活动
    public ActivityShare m_pageActivityShare;//分享活动
    public ActivityOnceCharge m_pageActivityOnceCharge;//单笔充值"
    public ActivityShenMiGift m_pageActivityShenMiGift;//神秘礼包
    public uiFiveStarPanel m_pageFiveStar;//五星好评活动
    public UIAttentionPanel m_pageAttention;//关注活动

    public UILabel currentDay;//领取日期
    public UIItemExGroup m_gopItemGruop;//左侧选择
    public UIGrid m_gidGrid;//右侧grid
    public UIScrollView m_scrollView;
    /// <summary>
    /// Cached in InitImp and detached from the agent in OnDispose. UpdatePanel declares a local
    /// variable of the same name, taken from NGUIManager.instance, rather than using this field.
    /// </summary>
    private OperatingActivitiesAgent operatingAgent;
    /// <summary>
    /// Set to true by OnOpenAniEnd and reset to false on every UpdatePanel.
    /// </summary>
    private bool bOpenAniEnd = false;
    protected override void InitImp(MainThread thread, object parms)//初始化面板
    {
        mainThread = thread;
        shouldHideMainCam = false;
        isLayerOne = true;
        operatingAgent = mainThread.nguiManager.operatingActivitiesAgent;
        // The agent holds a reference to this panel until OnDispose passes null.
        operatingAgent.InitPanel(this);    

        //添加每页UI的初始化工作
        if (activityPanel != null)
        {
            activityPanel.Init(UIActivityManager.Instance.activityPanelData);
        }

        // Each page is initialized only if it is assigned; unassigned pages are skipped without
        // error.
        if (m_pgeActivityDailyDiscount != null)
        {
            m_pgeActivityDailyDiscount.init();
        }
        if (m_pgeActivityRechargeContinuous != null)
        {
            m_pgeActivityRechargeContinuous.init();
        }

        if (m_pgeActivityRechargeAccumulated != null)
        {
            m_pgeActivityRechargeAccumulated.init();
        }

        if (m_pgeActivityInvestment != null)
        {
            m_pgeActivityInvestment.init();
        }

        if (m_pgeActivityConsume != null)
        {
            m_pgeActivityConsume.init();
        }

        if (m_pageActivityBuyLimite != null)
        {
            m_pageActivityBuyLimite.init();
        }

        if (m_pgeActivityBindMobil != null)
        {
            m_pgeActivityBindMobil.init();
        }
        if (m_pgeActivityMasterVIP != null)
        {
            m_pgeActivityMasterVIP.init();
        }

        if (m_pageActivitySign != null)
        {
            m_pageActivitySign.init();
        }

        if (m_pageActivityFight != null)
        {
            m_pageActivityFight.init();
        }

        if (m_pageActivityDouble != null)
        {
            m_pageActivityDouble.init();
        }
        if (m_pageActivitySprite != null)
        {
            m_pageActivitySprite.init();
        }
        if (m_pageActivityShare != null)
        {
            m_pageActivityShare.init();
        }
        if (m_pageActivityOnceCharge != null)
        {
            m_pageActivityOnceCharge.init();
        }
        if (m_pageFiveStar != null)
        {
            m_pageFiveStar.init();
        }
        if (m_pageAttention != null)
        {
            m_pageAttention.init();
        }

        if (m_gopItemGruop != null)
        {
            // Tab 17 (BindMobile) is hidden on mobile platforms when there is no SDK config or the
            // config does not report phone binding. On other platforms the tab stays as it is.
            if(UniSDKU3DManager.current_sdk_cfg_data == null || !UniSDKU3DManager.current_sdk_cfg_data.has_bindingPhone)
            {
                if (Application.isMobilePlatform)
                {
                    UIItemEx itemEx = m_gopItemGruop.GetItem(17);
                    if (itemEx != null)
                    {
                        itemEx.gameObject.SetActive(false);
                    }
                }
            }
            // Attached after every page has been initialized; tab selections then route to
            // onSelectItemGroup.
            m_gopItemGruop.AddSel(onSelectItemGroup, false);
        }
    }
    /// <summary>
    /// Runs on each show. It refreshes the activity entry data, rebinds the agent's reward and
    /// response callbacks to the current page instances, lets several pages refresh or hide
    /// themselves, updates the date label and the Master VIP tab, and then picks a tab based on
    /// parms. A JSONObject leads to selecting the first visible tab after the data is applied,
    /// while a string is parsed as a tab index.
    /// </summary>
    public override void UpdatePanel(object parms)
    {
        //更新活动入口
        if (activityPanel != null)
        {
            activityPanel.updateData(UIActivityManager.Instance.activityPanelData);
        }

        bOpenAniEnd = false;
        
        //活动消息回调
        OperatingActivitiesAgent operatingAgent = NGUIManager.instance.operatingActivitiesAgent;        
        //设置每日礼包Grid 回调
        if (m_pgeActivityDailyDiscount != null) { operatingAgent.setReceiveDiscountReward(m_pgeActivityDailyDiscount.receiveGetReward); }
        //设置连续充值的回调
        if (m_pgeActivityRechargeContinuous != null) { operatingAgent.setReceiveRechargeContinuousReward(m_pgeActivityRechargeContinuous.receiveGetReward); }
        //设置累计充值
        if (m_pgeActivityRechargeAccumulated != null) { operatingAgent.setReceiveRechargeAccumulatedReward(m_pgeActivityRechargeAccumulated.receiveGetReward); }
        //设置消费领奖
        if (m_pgeActivityConsume != null) { operatingAgent.setReceiveConsumeReward(m_pgeActivityConsume.receiveGetReward); }
        // The investment page receives three separate callbacks: one for buying, one for its
        // reward, and one for the all-people gift.
        if (m_pgeActivityInvestment != null)
        {
            operatingAgent.setReceiveBuyInvest(m_pgeActivityInvestment.onReceiveBuyInvest);
            operatingAgent.setReceiveInvestmentReward(m_pgeActivityInvestment.receiveGetReward);
            operatingAgent.setReceiveAllPeopleGift(m_pgeActivityInvestment.receiveGetAllPeopleGift);
        }
        //绑定手机
        if(m_pgeActivityBindMobil != null) { operatingAgent.setReceiveCheckCode(m_pgeActivityBindMobil.onReceiveBindMobilReward); }
        // These refreshes can change tab visibility; for example, the five-star page hides its own
        // tab when it is already finished or switched off.
        if(m_pageActivityFight!=null) { m_pageActivityFight.updateRedPoint(); }
        if (m_pageActivityDouble != null) { m_pageActivityDouble.updatePageShow(); }
        if (m_pageActivitySprite != null) { m_pageActivitySprite.updatePageShow(); }
        if (m_pageActivityShare != null) { m_pageActivityShare.updatePageShow(); }
        if (m_pageActivityOnceCharge != null) { m_pageActivityOnceCharge.updatePageShow(); }
        if (m_pageFiveStar != null) { m_pageFiveStar.updatePageShow(); }
        if (m_pageAttention != null) { m_pageAttention.updatePageShow(); }
        // The data is handed to the pages before a tab is chosen. Pages can hide their tabs while
        // handling it, and RetrunInt picks only a tab that is still visible.
        if (parms != null && parms is JSONObject)
        {
            JSONObject jsonContent = (JSONObject)parms;
            onReceiveBussiness(jsonContent);
            int temp = RetrunInt();
            m_gopItemGruop.SetSel(temp, true);
        }

        if (currentDay != null)
        {
            DateTime nowTime = ServerTimeSynch.GetServerTime();
            // The label shows the server date as month and day; for example, March 15 is shown as
            // 3月15日.
            currentDay.text = StrUtil.GetStr("{0}月{1}日",nowTime.Month, nowTime.Day);
        }

        //修改Master特权
        List<ShopGiftData> shopGiftDataList = MainThread.instance.nguiManager.shopInfoAgent.shopGiftDataList;
        // The Master VIP tab is hidden once the shop gift at index 4 is bought. The Count check
        // keeps a shorter list from being indexed. Otherwise the tab is shown and the page's red
        // point is refreshed.
        if (shopGiftDataList != null && shopGiftDataList.Count > 4 && shopGiftDataList[4].isBuy)
        {
            hiddenPage(ActivitiesType.MasterVIP,true);
        }
        else
        {
            hiddenPage(ActivitiesType.MasterVIP, false);
            if (m_pgeActivityMasterVIP != null)
            {
                m_pgeActivityMasterVIP.updatePointShow();
            }
        }

      
        // A string parms is parsed as a tab index. If parsing fails, no tab is selected by this
        // block.
        if (parms != null && parms is string)
        {
            int index = 0;
            index = RetrunInt();
           
                if (int.TryParse((string)parms, out index))
                {
                    m_gopItemGruop.SetSel(index, true);
                }
            
            
        }
        // Repositions the grid after the visibility changes above.
        if (m_gidGrid != null)
        {
            m_gidGrid.Reposition();
        }
    }

    //重写基类的打开动画结束回调
    public override void OnOpenAniEnd()
    {
        bOpenAniEnd = true;
    }

    /// <summary>
    /// Releases the panel's links to shared managers: it clears UIActivityManager's update handler,
    /// the activity agent's panel reference and the operating agent's panel, so none of them keep
    /// holding this panel.
    /// </summary>
    protected override void OnDispose() //销毁
    {
        //UIActivityManager解除承载体
        UIActivityManager.ResetUpdateHandel();

        if (mainThread != null)
        {
            mainThread.nguiManager.activityAgent.SetActivityPanel(null);
        }
        if (mainThread != null)
        {
            operatingAgent.InitPanel(null);
        }
    }
    public override void OnClosePanel()       //关闭
    {
      
    }

    //接受后台返回信息
    private void onReceiveBussiness(JSONObject jsonContent)
    {
        if (m_pgeActivityDailyDiscount != null)
        {
            m_pgeActivityDailyDiscount.onReceiveDaily(jsonContent);
        }
        if (m_pgeActivityRechargeContinuous != null)
        {
            m_pgeActivityRechargeContinuous.onReceiveRechargeContinuous(jsonContent);
        }
        if (m_pgeActivityRechargeAccumulated)
        {
            m_pgeActivityRechargeAccumulated.onReceiveRechargeAccumulated(jsonContent);
        }
        if (m_pgeActivityConsume != null)
        {
            m_pgeActivityConsume.onReceiveConsumeReward(jsonContent);
        }
        if (m_pgeActivityInvestment != null)
        {
            m_pgeActivityInvestment.onReceiveInverst(jsonContent);
        }
        if (m_pageActivityBuyLimite != null)
        {
            m_pageActivityBuyLimite.onReceiveBuyLimiteData(jsonContent);
        }
        if (m_pgeActivityBindMobil != null)
        {
            m_pgeActivityBindMobil.onReceiveBindMobil(jsonContent);
        }

        if (m_pageActivityOnceCharge != null)
        {
            m_pageActivityOnceCharge.onReceiveOnceCharge(jsonContent);
        }
        if(m_pageFiveStar!=null)
        {
            m_pageFiveStar.OnReciveFiveStarInfo(jsonContent);
        }
        if(m_pageAttention!=null)
        {
            m_pageAttention.CheckAttentionShow();
        }
        if (m_gidGrid != null)
        {
            m_gidGrid.Reposition();
        }

    }

    //Update 
    private void Update()
    {
        //绑定手机
        if (currentType == ActivitiesType.BindMobile)
        {
            m_pgeActivityBindMobil.updateRequestText();
        }
        else if (currentType == ActivitiesType.Consume)
        {
            m_pgeActivityConsume.updateEndTime();
        }
        else if (currentType == ActivitiesType.DailyDiscount)
        {
            m_pgeActivityDailyDiscount.updateEndTime();
        }
        else if (currentType == ActivitiesType.RechargeAccumulation)
        {
            m_pgeActivityRechargeAccumulated.updateEndTime();
        }
        else if (currentType == ActivitiesType.RechargeContinuous)
        {
            m_pgeActivityRechargeContinuous.updateEndTime();
        }
        else if (currentType == ActivitiesType.BuyLimite)
        {
            m_pageActivityBuyLimite.updateEndTime();
        }
        else if (currentType == ActivitiesType.FightReward)
        {
            m_pageActivityFight.updateEndTime();
        }
        else if (currentType == ActivitiesType.DoubleReward)
        {
            m_pageActivityDouble.updateEndTime();
        }
        else if (currentType == ActivitiesType.SpriteTask)
        {
            m_pageActivitySprite.updatePageShow();
        }
        else if (currentType == ActivitiesType.ShareReward)
        {
            m_pageActivityShare.updatePageShow();

        }
        else if (currentType == ActivitiesType.OnceCharge)
        {
            m_pageActivityOnceCharge.updatePageShow();
        }
        else if (currentType == ActivitiesType.FiveStar)
        {
            m_pageFiveStar.updatePageShow();
        }
        else if(currentType == ActivitiesType.Attention)
        {
            m_pageAttention.updatePageShow();
        }
    }



    /// <summary>
    /// 活动-消费领钻更新消费钻石的数量
    /// </summary>
    public void updateConsumeCount()
    {

        ConfigBussness.FeedReward temp;
        ConfigBussness _instance = ConfigBussness.instance;
        temp = (_instance).getFeedReward(OperatingActivitiesAgent.feedCount);

        if (temp != null )
        {
            if (m_pgeActivityConsume != null)
            {
                
                m_pgeActivityConsume.updateConsumeCount(temp.needDiamond);
            }
        }
    }
    //选择切换
    private void onSelectItemGroup(UIItemEx itemEx, int index)
    {
        currentType = (ActivitiesType)index;
        switch (currentType)
        {
            case ActivitiesType.DailyDiscount:
                if (m_pgeActivityDailyDiscount != null)
                {
                    m_pgeActivityDailyDiscount.updatePage();
                }
                break;
            case ActivitiesType.RechargeContinuous:
                if (m_pgeActivityRechargeContinuous != null)
                {
                    m_pgeActivityRechargeContinuous.updatePage();
                }
                break;
            case ActivitiesType.RechargeAccumulation:
                if (m_pgeActivityRechargeAccumulated != null)
                {
                    m_pgeActivityRechargeAccumulated.updatePage();
                }
                break;
            case ActivitiesType.Consume:
                if (m_pgeActivityConsume != null)
                {
                    m_pgeActivityConsume.updatePage();
                }
                break;
            case ActivitiesType.InvestReward:
                if (m_pgeActivityInvestment != null)
                {
                    m_pgeActivityInvestment.updatePage();
                }
                break;
            case ActivitiesType.BuyLimite:
                if (m_pageActivityBuyLimite != null)
                {
                    m_pageActivityBuyLimite.showBuyLimite();
                }
                break;
            case ActivitiesType.SignReward:
                if (m_pageActivitySign != null)
                {
                    m_pageActivitySign.UpdatePanel(null);
                }
                break;
            case ActivitiesType.MasterVIP:
                if (m_pgeActivityMasterVIP != null)
                {
                    m_pgeActivityMasterVIP.updatePage();
                }
                break;
            case ActivitiesType.FightReward:
                if (m_pageActivityFight != null)
                {
                    m_pageActivityFight.showPage();
                }
                break;
            case ActivitiesType.DoubleReward:
                ActivityDoubleReward.getDoubleRewardData(null);
                break;
            case ActivitiesType.SpriteTask:
                if(m_pageActivitySprite!=null)
                {
                    m_pageActivitySprite.UpdatePanel();
                }
                break;
            case ActivitiesType.ShareReward:
                if(m_pageActivityShare!=null)
                {
                    m_pageActivityShare.UpdatePanel();
                }
                break;
            case ActivitiesType.OnceCharge:
                if(m_pageActivityOnceCharge!=null)
                {
                    m_pageActivityOnceCharge.UpdatePanel();
                }
                break;
            case ActivitiesType.ShenMiGift:
                if (m_pageActivityShenMiGift != null)
                {
                    m_pageActivityShenMiGift.Init(operatingAgent.noticeInfoCache);
                }
                break;
            case ActivitiesType.FiveStar:
                if(m_pageFiveStar!=null)
                {                    
                    m_pageFiveStar.UpdatePanel();
                }
                break;
            case ActivitiesType.Attention:
                if(m_pageAttention!=null)
                {
                    m_pageAttention.UpdatePanel();
                }
                break;
            default:
                break;
        }
        UIHelper.ScrollVisible(m_scrollView, itemEx.transform, 140, 90, false);
    }
    public override void OnCloseAni()
    {
        
    }

    /// <summary>
    /// Passing true for is_true hides the tab and false shows it; the default hides. Types that
    /// have no tab item are ignored.
    /// </summary>
    public void hiddenPage(ActivitiesType type,bool is_true=true)
    {
        if (m_gopItemGruop != null)
        {
            UIItemEx itemEx = m_gopItemGruop.GetItem((int)type);
            if (itemEx != null)
            {
                itemEx.gameObject.SetActive(!is_true);
            }
        }
    }

    /// <summary>
    /// Selects the first visible tab through RetrunInt and then repositions the grid. The five-star
    /// page calls this after hiding its own tab.
    /// </summary>
    public void selectFirstPage()
    {
       

        if (m_gopItemGruop != null)
        {
            m_gopItemGruop.SetSel(RetrunInt(), true);
        }
        if (m_gidGrid != null)
        {
            m_gidGrid.Reposition();
        }
            

    }

    /// <summary>
    /// Scans the tabs in index order and returns the first one that is active in the hierarchy; for
    /// example, with tabs 0 to 5 hidden it returns 6. If no tab is active, it falls back to 9,
    /// which is SignReward.
    /// </summary>
    private int RetrunInt()
    {
        for (int i = 0; i < m_gopItemGruop.m_itemExList.Count; i++)
        {
            UIItemEx item = m_gopItemGruop.GetItem(i);
            if (item != null && item.gameObject.activeInHierarchy)
            {
                return i;
            }
        }
        return 9;
    }

    /// <summary>
    /// Clears the agent's isOpenConsume flag whenever this component is disabled.
    /// </summary>
    private void OnDisable()
    {
        if (operatingAgent != null)
        {
            operatingAgent.isOpenConsume = false;
        }
    }
}
