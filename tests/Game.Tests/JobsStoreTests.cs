using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The draw, welfare and seven-day event, each from the main city as the player reaches
/// it, against the servers' stand-in.
/// </summary>
[Collection("EngineLoop")]
public class JobsStoreTests
{
    [Fact]
    public void SevenDaysShowsTheDaysTasksAndAClaimPaysItsRewardAndTheFollowPageEnds()
    {
        // The servers' clock 8 seconds before the follow page's end (SpringTimeConfig.csv, type 3).
        MainCity.RunAt(typeof(JobsStoreTests), nameof(SevenDays), "2099-12-31T23:59:51");
    }

    /// <summary>
    /// The SevenDays icon, shown by the login's push, opens the panel, which asks for the
    /// jobs: day 1 of sevenJob.csv lists its two tasks with their progress. Claiming the done one
    /// pays its reward into the bag; day 2 is not open yet (its text shows); the other task's
    /// go-to opens the map of its stages.
    /// </summary>
    static void SevenDays()
    {
        SummonerBag bag = GameData.instance.summoner.bag;
        int potions = bag.GetItemByID("50101");
        UIPanelMainCity.MainCityIcon icon = ((UIPanelMainCity)BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_MAINCITY)).GetIcon(SystemManager.SystemEnum.SevenDays);
        Assert.True(icon.IsShow);
        MainCity.Click(icon.button.gameObject);
        UISevensDaysPanel panel = null;
        Assert.True(MainCity.StepUntil(() => (panel = MainCity.Shown<UISevensDaysPanel>("SevenDays")) != null
            && panel.m_rightGrid.gameObject.activeSelf && panel.m_rightGrid.Count == 2), "the seven-day tasks did not come");
        Assert.Equal(1, panel.m_day);
        UiJobsIcon done = panel.m_rightGrid.GetItem<UiJobsIcon>(0), open = panel.m_rightGrid.GetItem<UiJobsIcon>(1);
        Assert.Equal("1/1", done.m_lableNum.text);
        Assert.Equal("0/2", open.m_lableNum.text);

        MainCity.Click(done.m_itemEx.gameObject);
        Assert.True(MainCity.StepUntil(() => bag.GetItemByID("50101") == potions + 5 && done.m_itemEx.m_curState == (int)UiJobsIcon.FourState.ALREADY_GET),
            "the claim did not pay");
        UIGetRewardTip tip = null;
        Assert.True(MainCity.StepUntil(() => (tip = MainCity.Shown<UIGetRewardTip>("getRewardTip")) != null && tip.GetComponentInChildren<UIRewardTipOneData>() != null));
        tip.ClosePanel();

        MainCity.Click(panel.m_gridEx.GetItem(1).gameObject);
        Assert.True(MainCity.StepUntil(() => MainCity.Hinted("This day opens in 1 more day(s).")), "day 2 opened early");

        MainCity.Click(open.m_itemEx.gameObject);
        Assert.True(MainCity.StepUntil(() => BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_MAP) != null), "the task's go-to did not open the map");
        UIPanelMapNew.Close();

        FollowPageEnds();
    }

    /// <summary>
    /// The events hub's follow page (hub tab 18): at its end its own tab hides and the hub goes to its
    /// first tab; the five-star tab stays.
    /// </summary>
    static void FollowPageEnds()
    {
        UIPanelMainCity city = (UIPanelMainCity)BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_MAINCITY);
        UIPanelOperatingActivities hub = MainCity.OpenEventsHub(city);
        MainCity.StepUntil(() => false, 1);
        List<UIItemEx> tabs = hub.m_gopItemGruop.m_itemExList;
        MainCity.Click(tabs[(int)UIPanelOperatingActivities.ActivitiesType.Attention].gameObject);
        Assert.True(MainCity.StepUntil(() => !tabs[(int)UIPanelOperatingActivities.ActivitiesType.Attention].gameObject.activeSelf
            && hub.m_pageActivityShenMiGift.gameObject.activeSelf, 15), "at its end the follow page did not go");
        Assert.True(tabs[(int)UIPanelOperatingActivities.ActivitiesType.FiveStar].gameObject.activeSelf);
        hub.ClosePanelImmediate();
        // After its end the reopened hub keeps the follow tab hidden. The tests' frames run game
        // time faster than the clock, so the tab may go in the end's last second, and the closed
        // hub's countdown still hides it a second later: reopen once both have passed.
        Assert.True(MainCity.StepUntil(() => ServerTimeSynch.GetServerTime() > SpringDropConfig.RetrunSpringInfo(3).m_endDate.AddSeconds(3)));
        hub = MainCity.OpenEventsHub(city, "the events hub did not open again");
        MainCity.StepUntil(() => false, 1);
        Assert.False(hub.m_gopItemGruop.m_itemExList[(int)UIPanelOperatingActivities.ActivitiesType.Attention].gameObject.activeSelf, "the reopened hub showed the follow tab after its end");
        hub.ClosePanelImmediate();
    }

    [Fact]
    public void TheEventsHubShowsItsTabsItsPacksMilestonesAndSignInPayAndTheMasterVIPGift()
    {
        MainCity.Run(typeof(JobsStoreTests), nameof(EventsHub));
    }

    /// <summary>
    /// The operateActivities icon asks for the activities and opens the events hub on the
    /// first running event (the mystery gift), with the tabs of the running ones. The daily discount's cheap pack
    /// takes its diamonds and gives its items, and the dear one is checked against the diamonds
    /// held (the offer to recharge shows); the recharge total's reached milestone pays; the Master
    /// VIP tab shows the VIP 4 gift, and its shop button the VIP 4 page; the sign-in tab claims
    /// today's day, and a later day's tap shows its item. A mystery stone's four balls give a gift,
    /// and after the last stone's gift shows the close leaves the draw;
    /// the limited sale's pack takes its diamonds and gives one of its items; the diamonds spent
    /// reach the consume milestone, which pays; the fight-power race pays its fight reward, and its
    /// rank reward is not yet due; the investment plan needs VIP 2, and its all-people gift pays;
    /// the double-reward tab lists its events. The dailyBonus icon then opens the hub on the
    /// sign-in, now signed.
    /// </summary>
    static void EventsHub()
    {
        SummonerBag bag = GameData.instance.summoner.bag;
        int tickets = bag.GetItemByID("30200"), ore = bag.GetItemByID("41001"), potions = bag.GetItemByID("50101");
        UIPanelMainCity city = (UIPanelMainCity)BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_MAINCITY);
        MainCity.Click(city.GetIcon(SystemManager.SystemEnum.operateActivities).button.gameObject);
        UIPanelOperatingActivities hub = null;
        Assert.True(MainCity.StepUntil(() => (hub = MainCity.Shown<UIPanelOperatingActivities>("yunying")) != null
            && hub.m_pageActivityShenMiGift.gameObject.activeSelf), "the events hub did not open on the mystery gift");
        MainCity.StepUntil(() => false, 1); // the tabs take taps from their first frame on
        List<UIItemEx> tabs = hub.m_gopItemGruop.m_itemExList;
        Assert.Equal(new[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 12, 13, 16, 18, 19 }, Enumerable.Range(0, tabs.Count).Where(i => tabs[i].gameObject.activeSelf));

        MainCity.Click(tabs[(int)UIPanelOperatingActivities.ActivitiesType.DailyDiscount].gameObject);
        DiscountItem[] packs = null;
        Assert.True(MainCity.StepUntil(() => (packs = hub.m_pgeActivityDailyDiscount.GetComponentsInChildren<DiscountItem>()).Length == 2), "the packs did not show");
        Assert.Equal(new[] { "Daily pack", "Grand pack" }, packs.Select(p => p.m_lblName.text));
        MainCity.Click(packs[0].m_btnBuy.gameObject);
        Assert.True(MainCity.StepUntil(() => bag.GetItemByID("30200") == tickets + 2 && city.label_zs.text == "80" && packs[0].m_lblLeftCount.text == "0"),
            "the pack was not bought");
        UIGetRewardTip tip = null;
        Assert.True(MainCity.StepUntil(() => (tip = MainCity.Shown<UIGetRewardTip>("getRewardTip")) != null));
        tip.ClosePanel();
        MainCity.Click(packs[1].m_btnBuy.gameObject);
        UIComfirmManager confirm = NGUIManager.instance.hintPanel.comfirmManager;
        Assert.True(MainCity.StepUntil(() => confirm.gameObject.activeInHierarchy && confirm.mText.text == StrUtil.GetStr("钻石不足，是否前往充值？")), "the dear pack was not checked");
        MainCity.Click(confirm.mButton_Cancel.gameObject);

        MainCity.Click(tabs[(int)UIPanelOperatingActivities.ActivitiesType.RechargeAccumulation].gameObject);
        ActivitiesPresentItem milestone = hub.m_pgeActivityRechargeAccumulated.GetComponentInChildren<ActivitiesPresentItem>();
        Assert.Equal("60/60", milestone.m_lblMaxCount.text);
        System.Func<ActivitiesPresentItem, bool> typed = row => row.GetComponentsInChildren<UILabel>().Any(l => l.text == StrUtil.GetStr("金币") || l.text == StrUtil.GetStr("钻石"));
        Assert.False(typed(milestone), "the recharge total's row showed a currency word");
        MainCity.Click(milestone.m_btnGet.gameObject);
        Assert.True(MainCity.StepUntil(() => bag.GetItemByID("41001") == ore + 5 && (tip = MainCity.Shown<UIGetRewardTip>("getRewardTip")) != null), "the milestone did not pay");
        tip.ClosePanel();

        MainCity.Click(tabs[(int)UIPanelOperatingActivities.ActivitiesType.MasterVIP].gameObject);
        UIItemIcon gift = hub.m_pgeActivityMasterVIP.rewardList.m_gidGrid.GetComponentInChildren<UIItemIcon>();
        Assert.Equal("20", gift.itemNum.text);
        Assert.Contains("Exp Book", gift.itemName.text);
        MainCity.Click(hub.m_pgeActivityMasterVIP.m_btnGoShop.gameObject);
        UIShopVipPowerShow vip = null;
        Assert.True(MainCity.StepUntil(() => (vip = MainCity.Shown<UIShopVipPowerShow>("UIShopVipPowerShow")) != null && vip.titleVipLevel.text == "VIP4"), "the Master's VIP page did not open");
        Assert.Equal("500", vip.vipGiftNewPriceText.text);
        vip.ClosePanel();

        MainCity.Click(tabs[(int)UIPanelOperatingActivities.ActivitiesType.SignReward].gameObject);
        UISignInPanel sign = hub.m_pageActivitySign;
        Assert.Contains("[ffe4ae]2[ffffff]", sign.signInNum.text);
        MainCity.Click(sign.m_group.GetItem(2).gameObject);
        Assert.True(MainCity.StepUntil(() => bag.GetItemByID("50101") == potions + 3 && (tip = MainCity.Shown<UIGetRewardTip>("getRewardTip")) != null), "today's sign-in did not pay");
        tip.ClosePanel();
        Assert.True(MainCity.StepUntil(() => sign.signInNum.text.Contains("[ffe4ae]3[ffffff]")));
        MainCity.Click(sign.m_group.GetItem(5).gameObject);
        UIItemTips3 item = null;
        Assert.True(MainCity.StepUntil(() => (item = MainCity.Shown<UIItemTips3>("UIItemTips3")) != null), "a later day's tap showed no item");
        Assert.Equal("[3fa9f5]Stamina Potion[-]", item.itemIcon.itemName.text);
        Assert.Equal("现有:" + (potions + 3) + "件", item.itemIcon.itemNum.text);
        MainCity.Click(item.closeButton.gameObject);
        Assert.True(MainCity.StepUntil(() => MainCity.Shown<UIItemTips3>("UIItemTips3") == null), "the item did not close");

        string[] gifts = { "41001", "50102", "51101" };
        int gifted = gifts.Sum(bag.GetItemByID);
        MainCity.Click(tabs[(int)UIPanelOperatingActivities.ActivitiesType.ShenMiGift].gameObject);
        ShenMiGiftOpen balls = hub.m_pageActivityShenMiGift.giftOpen;
        Assert.Equal("拥有神秘魔石：2", hub.m_pageActivityShenMiGift.canNumText.text);
        MainCity.Click(hub.m_pageActivityShenMiGift.button_open.gameObject);
        foreach (UIButton ball in new[] { balls.buttonOpen_1, balls.buttonOpen_2, balls.buttonOpen_3, balls.buttonOpen_4 })
            MainCity.Click(ball.gameObject);
        Assert.True(MainCity.StepUntil(() => gifts.Sum(bag.GetItemByID) > gifted), "the mystery gift was not given");
        MainCity.Click(balls.button_getGift.gameObject);
        Assert.True(MainCity.StepUntil(() => balls.button_againEx.m_curState == (int)UIButtonState.Normal && balls.nextDes.text != ""), "the gift did not show");
        MainCity.Click(balls.button_again.gameObject);
        Assert.Equal("拥有神秘魔石：1", hub.m_pageActivityShenMiGift.canNumText.text);
        // The last stone's draw: once its result shows, the close leaves the draw.
        gifted = gifts.Sum(bag.GetItemByID);
        foreach (UIButton ball in new[] { balls.buttonOpen_1, balls.buttonOpen_2, balls.buttonOpen_3, balls.buttonOpen_4 })
            MainCity.Click(ball.gameObject);
        Assert.True(MainCity.StepUntil(() => gifts.Sum(bag.GetItemByID) > gifted), "the last stone's gift was not given");
        MainCity.Click(balls.button_getGift.gameObject);
        Assert.True(MainCity.StepUntil(() => balls.button_againEx.m_curState == (int)UIButtonState.Press), "the last gift did not show");
        MainCity.Click(balls.button_close.gameObject);
        Assert.False(balls.gameObject.activeSelf, "the close did not leave the draw");
        Assert.Equal("拥有神秘魔石：[ff0000]0", hub.m_pageActivityShenMiGift.canNumText.text);

        MainCity.Click(tabs[(int)UIPanelOperatingActivities.ActivitiesType.BuyLimite].gameObject);
        ActivityBuyLimiteItem sale = null;
        Assert.True(MainCity.StepUntil(() => (sale = hub.m_pageActivityBuyLimite.GetComponentInChildren<ActivityBuyLimiteItem>()) != null && sale.m_lbBuyTimes.text == "可购次数：2"), "the sale did not show");
        int saleItems = bag.GetItemByID("30200") + bag.GetItemByID("50101");
        MainCity.Click(sale.m_btnBuy.gameObject);
        Assert.True(MainCity.StepUntil(() => sale.m_lbBuyTimes.text == "可购次数：1" && city.label_zs.text == "60" && bag.GetItemByID("30200") + bag.GetItemByID("50101") > saleItems
            && (tip = MainCity.Shown<UIGetRewardTip>("getRewardTip")) != null), "the sale's pack was not bought");
        tip.ClosePanel();

        MainCity.Click(tabs[(int)UIPanelOperatingActivities.ActivitiesType.Consume].gameObject);
        ActivitiesPresentItem spent = hub.m_pgeActivityConsume.GetComponentInChildren<ActivitiesPresentItem>();
        Assert.Equal("40/40", spent.m_lblMaxCount.text);
        potions = bag.GetItemByID("50101");
        MainCity.Click(spent.m_btnGet.gameObject);
        Assert.True(MainCity.StepUntil(() => bag.GetItemByID("50101") == potions + 2 && spent.m_spHadGet.gameObject.activeSelf && (tip = MainCity.Shown<UIGetRewardTip>("getRewardTip")) != null),
            "the consume milestone did not pay");
        tip.ClosePanel();

        MainCity.Click(tabs[(int)UIPanelOperatingActivities.ActivitiesType.FightReward].gameObject);
        ActivityFightCompareItem[] race = null;
        Assert.True(MainCity.StepUntil(() => (race = hub.m_pageActivityFight.GetComponentsInChildren<ActivityFightCompareItem>()).Length == 2 && race[1].m_btnGet.gameObject.activeSelf), "the race did not show");
        Assert.Equal("1200/1000", race[1].m_lblMaxCount.text);
        ore = bag.GetItemByID("41001");
        MainCity.Click(race[1].m_btnGet.gameObject);
        Assert.True(MainCity.StepUntil(() => bag.GetItemByID("41001") == ore + 1 && race[1].m_spHadGet.gameObject.activeSelf && (tip = MainCity.Shown<UIGetRewardTip>("getRewardTip")) != null),
            "the fight reward did not pay");
        tip.ClosePanel();
        MainCity.Click(race[0].m_btnCantGet.gameObject);
        Assert.True(MainCity.StepUntil(() => MainCity.Hinted("未达成领取条件，无法领取")), "the rank reward was not refused");

        MainCity.Click(tabs[(int)UIPanelOperatingActivities.ActivitiesType.InvestReward].gameObject);
        ActivityInvestment plan = hub.m_pgeActivityInvestment;
        ActivitiesPresentItem level10 = null;
        Assert.True(MainCity.StepUntil(() => (level10 = plan.investRewardList.GetComponentInChildren<ActivitiesPresentItem>()) != null), "the plan's rewards did not show");
        Assert.Equal("10/10", level10.m_lblMaxCount.text);
        Assert.False(typed(level10), "the plan's row showed a currency word");
        MainCity.StepUntil(() => false, 1); // the plan's two tabs take taps from their first frame on
        Assert.Equal("0210", string.Concat(plan.m_lblCount.Select(l => l.text)));
        MainCity.Click(plan.m_btnBuyInvestment.gameObject);
        Assert.True(MainCity.StepUntil(() => confirm.gameObject.activeInHierarchy && confirm.mText.text == StrUtil.GetStr("VIP等级不足，是否前往充值？")), "the plan's VIP level was not checked");
        MainCity.Click(confirm.mButton_Cancel.gameObject);
        MainCity.Click(plan.m_tab.GetItem(1).gameObject);
        ActivitiesPresentItem gift50 = null;
        Assert.True(MainCity.StepUntil(() => (gift50 = plan.allPeopleGiftList.GetComponentInChildren<ActivitiesPresentItem>()) != null), "the all-people gifts did not show");
        Assert.Equal("50/50", gift50.m_lblMaxCount.text);
        Assert.False(typed(gift50), "the all-people gift's row showed a currency word");
        potions = bag.GetItemByID("50101");
        MainCity.Click(gift50.m_btnGet.gameObject);
        Assert.True(MainCity.StepUntil(() => bag.GetItemByID("50101") == potions + 2 && gift50.m_spHadGet.gameObject.activeSelf && (tip = MainCity.Shown<UIGetRewardTip>("getRewardTip")) != null),
            "the all-people gift did not pay");
        tip.ClosePanel();

        MainCity.Click(tabs[(int)UIPanelOperatingActivities.ActivitiesType.DoubleReward].gameObject);
        Assert.True(MainCity.StepUntil(() => hub.m_pageActivityDouble.GetComponentsInChildren<ActivityDoubleRewardItem>().Select(d => d.m_lbDesc.text)
            .SequenceEqual(new[] { "Elite levels can be fought twice as often.", "Elite levels give double rewards today." })), "the double rewards did not show");
        hub.ClosePanelImmediate();

        MainCity.Click(city.GetIcon(SystemManager.SystemEnum.dailyBonus).button.gameObject);
        Assert.True(MainCity.StepUntil(() => (hub = MainCity.Shown<UIPanelOperatingActivities>("yunying")) != null && hub.m_pageActivitySign.gameObject.activeSelf),
            "the dailyBonus icon did not open the sign-in");
        Assert.True(hub.m_pageActivitySign.m_group.GetItem<UISignInRewardData>(2).background_yes.activeSelf);
        hub.ClosePanelImmediate();

        // Diamonds paid outside the hub count for the consume event: the event gift's 60, on top of
        // the 40 spent in the hub, show in the reopened hub's next milestone, beside its currency word.
        MainCity.Click(city.GetIcon(SystemManager.SystemEnum.AdventureGiftBag).button.gameObject);
        UIAdventureGiftPanel eventGift = null;
        Assert.True(MainCity.StepUntil(() => (eventGift = MainCity.Shown<UIAdventureGiftPanel>("UiQiYun")) != null && eventGift.m_moneyLab.text == "60"), "the event gift did not open");
        MainCity.Click(eventGift.m_buyBtn.gameObject);
        Assert.True(MainCity.StepUntil(() => confirm.gameObject.activeInHierarchy && confirm.mText.text == "Buy this gift for 60 diamonds?"), "no price to confirm");
        MainCity.Click(confirm.mButton_OK.gameObject);
        Assert.True(MainCity.StepUntil(() => city.label_zs.text == "0" && (tip = MainCity.Shown<UIGetRewardTip>(UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_GETREWARD_NEW))) != null), "the event gift was not bought");
        tip.ClosePanel();
        eventGift.ClosePanelImmediate();
        hub = MainCity.OpenEventsHub(city, "the events hub did not open again");
        MainCity.StepUntil(() => false, 1);
        MainCity.Click(hub.m_gopItemGruop.m_itemExList[(int)UIPanelOperatingActivities.ActivitiesType.Consume].gameObject);
        ActivitiesPresentItem next = hub.m_pgeActivityConsume.GetComponentsInChildren<ActivitiesPresentItem>().Single(r => r.maxCount == 1000);
        Assert.Equal(("100/1000", StrUtil.GetStr("钻石")), (next.m_lblMaxCount.text, next.m_lblType.text));
        hub.ClosePanelImmediate();

        LoginActivitiesAndReviewTasks(city, bag);
    }

    [Fact]
    public void AtVip2ThePlanBoughtInTheHubCountsForEveryConsumeRowInTheSameVisit()
    {
        // player.json's player at VIP 2 (the plan's) with 1200 diamonds (the plan costs 1000), and no phone bound.
        string file = MainCity.PlayerFile("vip2", json => { json.getJSONObject("summoner").put("vip", 2).put("goldNums", "10000,1200"); json.getJSONObject("activities").put("ownTel", false); });
        MainCity.RunWithPlayer(typeof(JobsStoreTests), nameof(PlanCountsForEveryConsumeRow), file);
    }

    /// <summary>
    /// The events hub's consume rows (hub tab 7): the investment plan bought in the hub (1000 diamonds)
    /// counts, in the same visit, for the 1000 row as for the 40 one, and the 1000 row's claim pays.
    /// With no phone bound, the phone binding tab (17) shows.
    /// </summary>
    static void PlanCountsForEveryConsumeRow()
    {
        SummonerBag bag = GameData.instance.summoner.bag;
        UIPanelMainCity city = (UIPanelMainCity)BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_MAINCITY);
        UIPanelOperatingActivities hub = MainCity.OpenEventsHub(city);
        MainCity.StepUntil(() => false, 1);
        List<UIItemEx> tabs = hub.m_gopItemGruop.m_itemExList;
        Assert.True(tabs[(int)UIPanelOperatingActivities.ActivitiesType.BindMobile].gameObject.activeSelf, "with no phone bound the binding tab did not show");
        MainCity.Click(tabs[(int)UIPanelOperatingActivities.ActivitiesType.InvestReward].gameObject);
        MainCity.StepUntil(() => false, 1);
        MainCity.Click(hub.m_pgeActivityInvestment.m_btnBuyInvestment.gameObject);
        Assert.True(MainCity.StepUntil(() => city.label_zs.text == "200"), "the plan was not bought");
        MainCity.Click(tabs[(int)UIPanelOperatingActivities.ActivitiesType.Consume].gameObject);
        ActivitiesPresentItem row = hub.m_pgeActivityConsume.GetComponentsInChildren<ActivitiesPresentItem>().Single(r => r.maxCount == 1000);
        Assert.Equal("1000/1000", row.m_lblMaxCount.text);
        int ingots = bag.GetItemByID("41002");
        MainCity.Click(row.m_btnGet.gameObject);
        UIGetRewardTip tip = null;
        Assert.True(MainCity.StepUntil(() => bag.GetItemByID("41002") == ingots + 3 && row.m_spHadGet.gameObject.activeSelf && (tip = MainCity.Shown<UIGetRewardTip>("getRewardTip")) != null),
            "the 1000 row did not pay");
        tip.ClosePanel();
        hub.ClosePanelImmediate();
    }

    /// <summary>
    /// The events hub's other events: the single recharge's tiers show, unreached (billing answers
    /// unpaid); the follow page shows its reward and the time left; the level gifts of the levels
    /// reached pay and a higher one is refused with its text; the online time's first period counts
    /// down from the login; today's login gift pays and tomorrow's is refused. The five-star review
    /// opens the store's page, and back from it its reward is had (a second tap's claim refused
    /// with its text) and its tab goes; the sprite task's guide leads to the help sprite, and back
    /// in the hub the task's reward is had.
    /// </summary>
    static void LoginActivitiesAndReviewTasks(UIPanelMainCity city, SummonerBag bag)
    {
        int ore = bag.GetItemByID("41001"), potions = bag.GetItemByID("50101"), books = bag.GetItemByID("50102"), tickets = bag.GetItemByID("30200");
        UIPanelOperatingActivities hub = null;
        UIGetRewardTip tip = null;
        System.Action closeTip = () => { Assert.True(MainCity.StepUntil(() => (tip = MainCity.Shown<UIGetRewardTip>("getRewardTip")) != null), "no reward showed"); tip.ClosePanel(); };
        hub = MainCity.OpenEventsHub(city);
        MainCity.StepUntil(() => false, 1);
        List<UIItemEx> tabs = hub.m_gopItemGruop.m_itemExList;

        MainCity.Click(tabs[(int)UIPanelOperatingActivities.ActivitiesType.OnceCharge].gameObject);
        ActivityOnceChargeItem[] tiers = null;
        Assert.True(MainCity.StepUntil(() => (tiers = hub.m_pageActivityOnceCharge.GetComponentsInChildren<ActivityOnceChargeItem>()).Length == 2), "the single recharge's tiers did not show");
        Assert.Equal(new[] { "0/1", "0/2" }, tiers.Select(t => t.m_lblMaxCount.text));
        MainCity.Click(tiers[0].m_btnCantGet.gameObject);
        Assert.True(MainCity.StepUntil(() => MainCity.Hinted(StrUtil.GetStr("未达成领取条件，无法领取"))), "an unreached tier was not refused");

        MainCity.Click(tabs[(int)UIPanelOperatingActivities.ActivitiesType.Attention].gameObject);
        Assert.Equal("5", hub.m_pageAttention.m_itemGroup.GetItem<UIItemIcon>(0).itemNum.text);
        Assert.True(MainCity.StepUntil(() => !string.IsNullOrEmpty(hub.m_pageAttention.m_time.lastTime.text)), "the follow's time left did not show");

        UIActivityLevelItemBar[] levels = hub.activityPanel.levelPanel.GetComponentsInChildren<UIActivityLevelItemBar>();
        Assert.Equal(new[] { "5/5", "10/10", "10/15" }, levels.Select(l => l.levelProgressInfoLabel.text));
        Assert.Equal("2", levels[0].levelItems[0].itemIcon.itemNum.text);
        MainCity.Click(levels[0].requestRewardButton.gameObject);
        Assert.True(MainCity.StepUntil(() => bag.GetItemByID("50101") == potions + 2 && !levels[0].requestRewardButton.isEnabled), "the level gift did not pay");
        closeTip();
        MainCity.Click(levels[1].requestRewardButton.gameObject);
        Assert.True(MainCity.StepUntil(() => bag.GetItemByID("41002") > 0 && !levels[1].requestRewardButton.isEnabled), "the second level gift did not pay");
        closeTip();
        Assert.False(levels[2].requestRewardButtonLabel.gameObject.activeInHierarchy || levels[2].requestRewardButtonSprite.isActiveAndEnabled, "the level not reached showed the claim button's label or background");
        MainCity.Click(levels[2].btnCantGet.gameObject);
        Assert.True(MainCity.StepUntil(() => MainCity.Hinted("Reach level 15 to claim this gift.")), "a level not reached was not refused");

        UIActivityOnlineItemBar[] online = hub.activityPanel.onlinePanel.GetComponentsInChildren<UIActivityOnlineItemBar>(true);
        Assert.True(MainCity.StepUntil(() => online[0].onlineItemBarTimeLabel.text.StartsWith("00:04:")), "the first online period did not count from the login");
        Assert.False(online[0].requestRewardButton.gameObject.activeSelf);
        Assert.False(online[0].hasRequestLabel.gameObject.activeInHierarchy || online[0].requestLabel.gameObject.activeInHierarchy, "the counting period showed a claim label");
        Assert.False(online[0].requestRewardButtonSprite.isActiveAndEnabled, "the counting period showed the claim button's background");

        UIActivity7DaysItemBar[] days = hub.activityPanel.days7Panel.GetComponentsInChildren<UIActivity7DaysItemBar>(true);
        MainCity.Click(days[0].requestButton.gameObject);
        Assert.True(MainCity.StepUntil(() => bag.GetItemByID("41001") == ore + 3 && days[0].hasRequestLabel.gameObject.activeSelf), "today's login gift did not pay");
        closeTip();
        Assert.All(days, d => Assert.Equal("1/7", d.textProgress.text));
        Assert.True(days[1].btnGoCharge.gameObject.activeSelf);
        MainCity.Click(days[2].btnCantGet.gameObject);
        Assert.True(MainCity.StepUntil(() => MainCity.Hinted("This gift is for day 2 of your logins.")), "tomorrow's gift was not refused");

        MainCity.Click(tabs[(int)UIPanelOperatingActivities.ActivitiesType.FiveStar].gameObject);
        UIItemEx review = hub.m_pageFiveStar.m_btnEx;
        Assert.Equal(0, review.m_curState);
        MainCity.Click(review.gameObject);
        EngineLoop.Focus(false);
        MainCity.StepUntil(() => false, 1);
        EngineLoop.Step(15f);
        EngineLoop.Focus(true);
        Assert.True(MainCity.StepUntil(() => review.m_curState == 1), "back from the store, the review was not taken");
        MainCity.Click(review.gameObject);
        MainCity.Click(review.gameObject);
        Assert.True(MainCity.StepUntil(() => bag.GetItemByID("50102") == books + 2 && !tabs[(int)UIPanelOperatingActivities.ActivitiesType.FiveStar].gameObject.activeSelf), "the review's reward was not had");
        Assert.True(MainCity.StepUntil(() => MainCity.Hinted("The review's reward cannot be claimed: the game is not rated yet or the reward was claimed.")), "the second claim was not refused with its text");
        closeTip();

        MainCity.Click(tabs[(int)UIPanelOperatingActivities.ActivitiesType.SpriteTask].gameObject);
        MainCity.Click(hub.m_pageActivitySprite.m_btnGo.gameObject);
        UIPanelMainCity.MainCityIcon social = city.GetIcon(SystemManager.SystemEnum.social);
        System.Func<string> words = () => HUDBigSpirit.s_curHudBigSprite != null && HUDBigSpirit.s_curHudBigSprite.gameObject.activeInHierarchy ? HUDBigSpirit.s_curHudBigSprite.m_middleTips.m_tipsLabel.text : null;
        Assert.True(MainCity.StepUntil(() => MainCity.Shown<UIPanelOperatingActivities>("yunying") == null && words() == "The help sprite lives with your friends. Tap Social.", 20),
            "the sprite task's guide did not start");
        MainCity.StepUntil(() => false, 1); // the guide's step takes the tap once its words show
        MainCity.Click(social.button.gameObject);
        UIFriendMainPanel friends = null;
        Assert.True(MainCity.StepUntil(() => (friends = BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_SOCIAL) as UIFriendMainPanel) != null
            && words() == "Tap the sprite and ask it anything.", 20), "the guide did not lead to the help sprite");
        MainCity.StepUntil(() => false, 1);
        MainCity.Click(friends.m_myFriend.m_elvesAskBtn.gameObject);
        UIPanelBase elves = null;
        Assert.True(MainCity.StepUntil(() => (elves = BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_ALLIANCE_ELVAS)) != null
            && ActivitySpriteAnswer.finishState == SpriteAnswerType.NotGetReward && !UIGuideMgr.IsGuidePlaying, 20), "the sprite task was not done");
        elves.ClosePanelImmediate();
        friends.ClosePanelImmediate();
        hub = MainCity.OpenEventsHub(city, "the events hub did not open again");
        MainCity.StepUntil(() => false, 1);
        MainCity.Click(hub.m_gopItemGruop.m_itemExList[(int)UIPanelOperatingActivities.ActivitiesType.SpriteTask].gameObject);
        Assert.True(hub.m_pageActivitySprite.m_btnGetReward.gameObject.activeSelf);
        MainCity.Click(hub.m_pageActivitySprite.m_btnGetReward.gameObject);
        Assert.True(MainCity.StepUntil(() => bag.GetItemByID("30200") == tickets + 3 && !hub.m_gopItemGruop.m_itemExList[(int)UIPanelOperatingActivities.ActivitiesType.SpriteTask].gameObject.activeSelf),
            "the sprite task's reward was not had");
        closeTip();
        hub.ClosePanelImmediate();
    }

    [Fact]
    public void FeedingLLTwicePaysItsCostsAndGivesDiamondsAndTheStaminaMealIsHadInItsHours()
    {
        // The servers' clock 18 seconds before the stamina meal's first frame (StaminaConfig.csv:
        // 12:00-14:00), time for a drop and a reconnect before it.
        MainCity.RunAt(typeof(JobsStoreTests), nameof(FeedLL), "11:59:42");
    }

    /// <summary>
    /// The stamina meal (the events hub's activity panel): before its frame it is not to be had
    /// and its tap shows the hint; the connection drops, and the hub opened again reconnects
    /// ("Reconnected.") with the meal still not to be had; as the frame opens it is, and its claim
    /// gives the meal's stamina, which the meal's own label shows, and the meal is had.
    /// </summary>
    static void StaminaMeal(UIPanelMainCity city)
    {
        UIPanelOperatingActivities hub = MainCity.OpenEventsHub(city);
        UIActivityStaminaPanel meal = hub.activityPanel.staminaPanel;
        Assert.True(meal.disableRequestButton.gameObject.activeSelf && !meal.requestRewardButton.gameObject.activeSelf);
        Assert.False(meal.requestRewardLabel.gameObject.activeInHierarchy || meal.hasRequstRewardLabel.gameObject.activeInHierarchy, "the meal's claim labels showed beside the greyed button");
        Assert.False(meal.requestRewardButtonSprite.isActiveAndEnabled, "the meal's claim button background showed beside the greyed button");
        MainCity.Click(meal.disableRequestButton.gameObject);
        Assert.True(MainCity.StepUntil(() => MainCity.Hinted(StrUtil.GetStr("领取时间没到！"))), "the meal's tap before its hours showed no hint");
        MainCity.Drop();
        Assert.True(MainCity.StepUntil(() => MainThread.instance.net.GetConnectionState() != NetCore.SocketClient.EState.Connected), "the connection did not drop");
        hub.ClosePanelImmediate();
        MainCity.Click(city.GetIcon(SystemManager.SystemEnum.operateActivities).button.gameObject);
        Assert.True(MainCity.StepUntil(() => MainCity.Hinted("Reconnected.") && (hub = MainCity.Shown<UIPanelOperatingActivities>("yunying")) != null), "the events hub did not reconnect");
        meal = hub.activityPanel.staminaPanel;
        Assert.True(meal.disableRequestButton.gameObject.activeSelf && !meal.requestRewardButton.gameObject.activeSelf);
        Assert.True(MainCity.StepUntil(() => meal.requestRewardButton.gameObject.activeSelf && !meal.disableRequestButton.gameObject.activeSelf, 25), "the meal's frame did not open");
        int stamina = GameData.instance.summoner.energy.GetValue();
        Assert.Equal(stamina.ToString(), meal.currentStamina.text);
        Assert.True(meal.requestRewardButtonSprite.isActiveAndEnabled && meal.requestRewardLabel.gameObject.activeInHierarchy, "the meal's claim button showed without its background or label");
        MainCity.Click(meal.requestRewardButton.gameObject);
        Assert.True(MainCity.StepUntil(() => GameData.instance.summoner.energy.GetValue() == stamina + 100 && meal.hasRequstRewardLabel.gameObject.activeSelf), "the meal was not had");
        Assert.Equal((stamina + 100).ToString(), meal.currentStamina.text);
        Assert.True(meal.hasRequstRewardLabel.gameObject.activeInHierarchy && !meal.requestRewardLabel.gameObject.activeInHierarchy && !meal.requestRewardButtonSprite.isActiveAndEnabled, "the meal's claimed mark did not show on the button without its background");
        hub.ClosePanelImmediate();
    }

    /// <summary>
    /// Feed-LL: the icon shows while feeds are left (the login's push); its panel shows the
    /// first feed's cost and rewards (BussinessFeedLLReward.csv); a feed pays the cost, and after
    /// LL has eaten the diamonds won show, the money holds them and the panel moves to the next feed,
    /// which is fed in turn. A second tap while LL eats is answered with its hint.
    /// </summary>
    static void FeedLL()
    {
        UIPanelMainCity city = (UIPanelMainCity)BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_MAINCITY);
        StaminaMeal(city);
        int diamonds = GameData.instance.summoner.money.GetById(1);
        UIPanelMainCity.MainCityIcon icon = city.GetIcon(SystemManager.SystemEnum.feedLL);
        Assert.True(MainCity.StepUntil(() => icon.IsShow), "the feed icon did not show");
        MainCity.Click(icon.button.gameObject);
        ActivityFeedLL feed = null;
        Assert.True(MainCity.StepUntil(() => (feed = MainCity.Shown<ActivityFeedLL>("weiyangluoluo")) != null && feed.m_lblFeedCost.text == "20"), "the feed panel did not open");
        Assert.Equal(new[] { "10", "20", "30", "40", "50" }, feed.m_lblFeedReward.Select(l => l.text));

        int had = 0;
        foreach (int cost in new[] { 20, 40 })
        {
            string[] rewards = feed.m_lblFeedReward.Select(l => l.text).ToArray();
            MainCity.Click(feed.m_btnFeed.gameObject);
            MainCity.Click(feed.m_btnFeed.gameObject);
            Assert.True(MainCity.StepUntil(() => MainCity.Hinted("LL is still eating. Wait until the feed is done.")), "a second tap during the feed gave no hint");
            UIPanelGetDiamond won = null;
            Assert.True(MainCity.StepUntil(() => (won = MainCity.Shown<UIPanelGetDiamond>("UIPanelGetDiamond")) != null && won.closeButton.gameObject.activeSelf, 20),
                "the diamonds won did not show");
            int gained = int.Parse(won.m_lblDiamondNumber.text);
            Assert.Contains(gained.ToString(), rewards);
            diamonds += gained - cost;
            had += gained;
            Assert.Equal(diamonds, GameData.instance.summoner.money.GetById(1));
            MainCity.Click(won.closeButton.gameObject);
            Assert.True(MainCity.StepUntil(() => feed.m_lblFeedCost.text == (cost + 20).ToString() && feed.m_lblHaveReward.text == had.ToString()), "the next feed did not show");
        }
        feed.ClosePanelImmediate();
    }

    [Fact]
    public void TheStaminaMealClaimedAfterItsFrameIsRefusedAndItsClaimHides()
    {
        // The servers' clock 15 seconds before the end of the stamina meal's first frame (14:00).
        MainCity.RunAt(typeof(JobsStoreTests), nameof(StaminaMealAtItsEnd), "13:59:45");
    }

    /// <summary>
    /// The stamina meal at its frame's end: the hub shows its claim; the connection drops,
    /// and the claim, still on screen, tapped after the frame's end reconnects ("Reconnected.") and
    /// is refused with its text, and the claim gives way to the greyed button.
    /// </summary>
    static void StaminaMealAtItsEnd()
    {
        UIPanelOperatingActivities hub = MainCity.OpenEventsHub((UIPanelMainCity)BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_MAINCITY));
        UIActivityStaminaPanel meal = hub.activityPanel.staminaPanel;
        Assert.True(meal.requestRewardButton.gameObject.activeSelf && !meal.disableRequestButton.gameObject.activeSelf, "the meal's claim did not show in its frame");
        MainCity.Drop();
        Assert.True(MainCity.StepUntil(() => MainThread.instance.net.GetConnectionState() != NetCore.SocketClient.EState.Connected), "the connection did not drop");
        Assert.True(MainCity.StepUntil(() => ServerTimeSynch.GetServerTime().Hour == 14, 30), "the meal's frame did not end");
        MainCity.Click(meal.requestRewardButton.gameObject);
        Assert.True(MainCity.StepUntil(() => MainCity.Hinted("Reconnected.") && MainCity.Hinted("The stamina meal cannot be had now.")), "the late claim was not refused after a reconnect");
        Assert.True(MainCity.StepUntil(() => meal.disableRequestButton.gameObject.activeSelf && !meal.requestRewardButton.gameObject.activeSelf, 5), "the meal's claim stayed after its frame");
        hub.ClosePanelImmediate();
    }

    [Fact]
    public void AFreeDrawShowsWhatWasDrawn()
    {
        MainCity.Run(typeof(JobsStoreTests), nameof(LuckyDraw));
    }

    /// <summary>
    /// The recruit icon opens the draws of slavePubData.csv with their prices and free
    /// times (one free gold draw in player.json). The free draw reveals what came into the bag and
    /// starts the draw's cooldown; the next gold draw is paid (1000 gold); the diamond draw (200)
    /// with 100 diamonds is refused by its check, with its text. The diamond ten draw, paid with
    /// ten of its tickets, brings Mage Tokens among its goods (slavePubData.csv): with the 5 held
    /// the Mage is unlocked and revealed; his detail shows his first skill, and the hall makes him
    /// the main hero of the city.
    /// </summary>
    static void LuckyDraw()
    {
        UIPanelMainCity city = (UIPanelMainCity)BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_MAINCITY);
        SummonerBag bag = GameData.instance.summoner.bag;
        System.Func<int> drawn = () => bag.GetItemByID("50101") + bag.GetItemByID("50102");
        int held = drawn();
        MainCity.Click(city.GetIcon(SystemManager.SystemEnum.recruit).button.gameObject);
        UIPanelDraw panel = null;
        Assert.True(MainCity.StepUntil(() => (panel = BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_SLAVE_DEAW) as UIPanelDraw) != null
            && panel.drawItems[0].count == 1), "the draws' free times did not come");
        Assert.Equal("1000", panel.drawItems[0].label_price.text);
        Assert.Equal("200", panel.drawItems[2].label_price.text);

        MainCity.Click(panel.drawItems[0].button.gameObject);
        Assert.True(MainCity.StepUntil(() => panel.drawResult.button_ok.gameObject.activeInHierarchy), "the draw showed no result");
        Assert.Equal(held + 1, drawn());
        Assert.Matches("Stamina Potion|Exp Book", panel.drawResult.oneDrawItem.itemIcon.itemName.text);
        Assert.True(MainCity.StepUntil(() => panel.drawItems[0].time > 0), "the free draw started no cooldown");
        MainCity.Click(panel.drawResult.button_ok.gameObject);

        MainCity.Click(panel.drawItems[0].button.gameObject);
        Assert.True(MainCity.StepUntil(() => panel.label_gold.text == "9000" && panel.drawResult.button_ok.gameObject.activeInHierarchy), "the paid draw was not charged");
        Assert.Equal(held + 2, drawn());
        MainCity.Click(panel.drawResult.button_ok.gameObject);

        MainCity.Click(panel.drawItems[2].button.gameObject);
        Assert.Contains(NGUIManager.instance.hintPanel.GetComponentsInChildren<UILabel>(), l => l.text.StartsWith("You do not have enough diamonds."));
        Assert.False(panel.drawResult.gameObject.activeSelf);
        Assert.Equal("100", panel.label_RMB.text);

        SummonerDataMe summoner = GameData.instance.summoner;
        Assert.True(summoner.GetRoleData("103").m_isLock, "the Mage is not locked");
        MainCity.Click(panel.drawItems[3].button.gameObject);
        Assert.True(MainCity.StepUntil(() => panel.drawResult.button_ok.gameObject.activeInHierarchy, 30), "the ten draw showed no result");
        Assert.Equal(40, bag.GetItemByID("30223"));
        Assert.Contains(panel.drawResult.tenDraw.drawItemCacheList, i => i.itemIcon.itemName.text.Contains("Mage Token") && i.itemIcon.itemNum.text == "5");
        UiGetNewHero reveal = null;
        Assert.True(MainCity.StepUntil(() => (reveal = MainCity.Shown<UiGetNewHero>("GetNewHero")) != null && reveal.m_sure.gameObject.activeSelf), "the drawn hero was not revealed");
        Assert.Equal("[e79e36]Mage", reveal.m_lable.text);
        Assert.False(summoner.GetRoleData("103").m_isLock);
        MainCity.Click(reveal.m_sure.gameObject);
        MainCity.Click(panel.drawResult.button_ok.gameObject);
        panel.ClosePanelImmediate();

        MainCity.Click(city.GetIcon(SystemManager.SystemEnum.summonerHall).button.gameObject);
        UIPanelSummonerHallNewTwo hall = null;
        Assert.True(MainCity.StepUntil(() => (hall = BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_SUMMONER) as UIPanelSummonerHallNewTwo) != null
            && !hall.IsHandleing()), "the hero hall did not open");
        MainCity.Click(hall.m_arrayContainer[0].btn_del.gameObject);
        MainCity.Click(hall.m_listRank.Select(go => go.GetComponent<EndlessSVItemNew>()).Single(i => i.roleid == "103").uiButton.gameObject);
        UIHeroDetailNew detail = null;
        Assert.True(MainCity.StepUntil(() => (detail = MainCity.Shown<UIHeroDetailNew>("heroDetailNew")) != null && detail.btn_GoSite.isEnabled), "the Mage's detail did not open");
        Assert.Equal(1, detail.m_groupEx.Count);
        Assert.Equal(1, summoner.GetRoleData("103").skillLevelAgent.GetSkillLevel(0));
        MainCity.Click(detail.btn_GoSite.gameObject);
        Assert.True(MainCity.StepUntil(() => hall.m_arrayContainer[0].heroID == "103"), "the Mage did not take the main slot");
        MainCity.Click(hall.m_btnReturn.gameObject);
        Assert.True(MainCity.StepUntil(() => BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_SUMMONER) == null
            && SndFollowCamera.instance.m_role.m_roleModel.prototype.id == "103"), "the Mage did not become the main hero in the city");
        Assert.Equal(new[] { "103" }, summoner.GetBattleList());
        Assert.NotNull(SndFollowCamera.instance.m_role.m_roleModel.followBone);
    }
}
