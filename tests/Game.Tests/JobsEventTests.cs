using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The events, each from the main city as the player reaches it, against the servers'
/// stand-in.
/// </summary>
[Collection("EngineLoop")]
public class JobsEventTests
{
    [Fact]
    public void OfflineRecoveryListsWhatWasMissedAndAClaimShowsTheRewards()
    {
        MainCity.Run(typeof(JobsEventTests), nameof(OfflineRecovery));
    }

    /// <summary>
    /// The OfflineRecovery icon opens the panel, which lists the times left (3 of type 1,
    /// 2 of type 2 in player.json) priced from OutReturnProcess.csv. A row's gold claim of type 1
    /// costs its 3000 gold and brings the three times' 15 potions (the reward popup shows them);
    /// claim-all in diamonds then takes type 2 for 20 diamonds; claim-all once more has nothing
    /// left and says so.
    /// </summary>
    static void OfflineRecovery()
    {
        SummonerBag bag = GameData.instance.summoner.bag;
        int Money(int id) => GameData.instance.summoner.money.GetById(id);
        int gold = Money(0), diamonds = Money(1), potions = bag.GetItemByID("50101"), arenaPotions = bag.GetItemByID("50102");
        UIPanelMainCity city = (UIPanelMainCity)BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_MAINCITY);
        MainCity.Click(city.GetIcon(SystemManager.SystemEnum.OfflineRecovery).button.gameObject);
        UIOfflineRecovery panel = null;
        Assert.True(MainCity.StepUntil(() => (panel = BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_OFFLINERECOVERY) as UIOfflineRecovery) != null
            && panel.rmbCost.text == "80"), "the offline recovery list did not come");
        Assert.Equal(global::Money.GetGoldShow(1000 * 3 + 500 * 2), panel.goldCost.text);
        List<UIOfflineRecoveryData> rows = panel.itemList.GetActive<UIOfflineRecoveryData>();
        Assert.Equal(new[] { "Daily dungeon", "Arena" }, rows.Select(r => r.titleName.text));
        Assert.Equal("3000", rows[0].goldCostNum.text);
        Assert.Equal("15", rows[0].itemIconList[0].itemNum.text);

        MainCity.Click(rows[0].button_goldBack.gameObject);
        UIGetRewardTip tip = null;
        Assert.True(MainCity.StepUntil(() => (tip = MainCity.Shown<UIGetRewardTip>(UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_GETREWARD_NEW))) != null),
            "the claim showed no reward");
        Assert.True(MainCity.StepUntil(() => Money(0) == gold - 3000 && bag.GetItemByID("50101") == potions + 15), "the claim was not charged or granted");
        Assert.Equal(1, rows[0].button_goldBack.GetComponent<UIItemEx>().m_curState);
        tip.ClosePanel();

        MainCity.Click(panel.button_allRmbBack.gameObject);
        Assert.True(MainCity.StepUntil(() => Money(1) == diamonds - 20 && bag.GetItemByID("50102") == arenaPotions + 4), "claim-all was not charged or granted");
        Assert.True(MainCity.StepUntil(() => rows[1].button_rmbBack.GetComponent<UIItemEx>().m_curState == 1), "the claimed row still offers its claim");

        MainCity.Click(panel.button_allGoldBack.gameObject);
        Assert.True(MainCity.Hinted("There is nothing left to get back."));
        Assert.Equal(gold - 3000, Money(0));
    }

    [Fact]
    public void ASharedTaskReportsDoneAndPaysItsReward()
    {
        MainCity.Run(typeof(JobsEventTests), nameof(Share));
    }

    /// <summary>
    /// The events hub's share tab lists the share tasks (ShareTask.csv, player.json's
    /// shareTasks: two to share, one not reached). Sharing the first through the share panel's
    /// Facebook button reports it done (18 of 46) and its reward is then claimed into the bag; the
    /// second likewise through WeChat; the unreached one says it can't be had yet.
    /// </summary>
    static void Share()
    {
        SummonerBag bag = GameData.instance.summoner.bag;
        int potions = bag.GetItemByID("50101"), ore = bag.GetItemByID("41001");
        UIPanelMainCity city = (UIPanelMainCity)BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_MAINCITY);
        UIPanelOperatingActivities hub = MainCity.OpenEventsHub(city);
        MainCity.StepUntil(() => false, 1);
        MainCity.Click(hub.m_gopItemGruop.GetItem((int)UIPanelOperatingActivities.ActivitiesType.ShareReward).gameObject);
        ActivityShare page = hub.m_pageActivityShare;
        Assert.True(MainCity.StepUntil(() => page.gameObject.activeInHierarchy && page.m_group.Count == 3), "the share tab did not list its tasks");
        ActivityShareItem[] rows = Enumerable.Range(0, 3).Select(i => page.m_group.GetItem<ActivityShareItem>(i)).ToArray();
        Assert.Equal(new[] { "Share an arena win", "Share a level's victory", "Share a ladder win" }, rows.Select(r => r.lableSpr.m_lable.text));
        Assert.Equal(new[] { true, true, false }, rows.Select(r => r.btnShare.gameObject.activeSelf));

        foreach (var (row, channel, item, count) in new[] { (rows[0], 0, "50101", potions + 2), (rows[1], 1, "41001", ore + 1) })
        {
            MainCity.Click(row.btnShare.gameObject);
            UIPanelShare share = null;
            Assert.True(MainCity.StepUntil(() => (share = MainCity.Shown<UIPanelShare>("UIPanelFenXiang")) != null), "the share panel did not open");
            MainCity.Click((channel == 0 ? share.m_btnShare0 : share.m_btnShare1).gameObject);
            Assert.True(MainCity.StepUntil(() => row.btnGetReward.gameObject.activeSelf), "the share was not reported done");
            MainCity.Click(row.btnGetReward.gameObject);
            Assert.True(MainCity.StepUntil(() => bag.GetItemByID(item) == count && row.state.m_curState == (int)ShareTask.enState.hasGet), "the share's reward was not had");
        }

        MainCity.Click(rows[2].btnUnShare.gameObject);
        Assert.True(MainCity.Hinted(StrUtil.GetStr("达成指定条件后才可以领取奖励")));
        hub.ClosePanelImmediate();
    }

    [Fact]
    public void TheSpringFestivalsTasksAndStagesPayAndItsWordsExchange()
    {
        MainCity.Run(typeof(JobsEventTests), nameof(SpringFestival));
    }

    /// <summary>
    /// The login's pushes show the ChunJieLinkBag and SpringDrag icons. The festival opens on
    /// its first stage, whose reward waits for its tasks and whose next stage is locked (both say
    /// so): the finished task pays its Spring word, the unfinished one (1 of 3 done) is finished for
    /// 20 diamonds and pays; the stage's reward (two Fortune words) opens the second stage. The word exchange then takes one of each word for its
    /// gift and is used up; the five-Fortune exchange says the words are too few.
    /// </summary>
    static void SpringFestival()
    {
        SummonerBag bag = GameData.instance.summoner.bag;
        int Money(int id) => GameData.instance.summoner.money.GetById(id);
        int diamonds = Money(1), potions = bag.GetItemByID("50101");
        UIPanelMainCity city = (UIPanelMainCity)BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_MAINCITY);
        Assert.True(MainCity.StepUntil(() => city.GetIcon(SystemManager.SystemEnum.ChunJieLinkBag).IsShow && city.GetIcon(SystemManager.SystemEnum.SpringDrag).IsShow),
            "the festival's icons did not show");

        MainCity.Click(city.GetIcon(SystemManager.SystemEnum.ChunJieLinkBag).button.gameObject);
        UISpringFestivalPanel festival = null;
        Assert.True(MainCity.StepUntil(() => (festival = MainCity.Shown<UISpringFestivalPanel>("SpringFestival")) != null && festival.m_missionGroup.Count == 2),
            "the festival did not open on its first stage");
        Assert.Equal(3, festival.m_allMissonGroup.Count);
        UISpringOneMission[] tasks = { festival.m_missionGroup.GetItem<UISpringOneMission>(0), festival.m_missionGroup.GetItem<UISpringOneMission>(1) };
        Assert.Equal(new[] { "Log in during the festival", "Win 3 arena fights" }, tasks.Select(t => t.m_desLabel.text));
        Assert.Equal("20", tasks[1].m_costMoney.text);
        MainCity.Click(festival.m_missionEx.gameObject);
        Assert.True(MainCity.Hinted("Finish every task of the stage first."));
        MainCity.Click(festival.m_allMissonGroup.GetItem(1).gameObject);
        Assert.True(MainCity.Hinted("This stage is not open yet."));

        MainCity.Click(tasks[0].m_getReward.gameObject);
        Assert.True(MainCity.StepUntil(() => bag.GetItemByID("90102") == 1 && tasks[0].m_stateEx.m_curState == 2), "the finished task did not pay");
        MainCity.Click(tasks[1].m_quickBtn.gameObject);
        UIComfirmManager confirm = NGUIManager.instance.hintPanel.comfirmManager;
        Assert.True(MainCity.StepUntil(() => confirm.gameObject.activeInHierarchy && confirm.mText.text == "Finish the task now for 20 diamonds?"));
        MainCity.Click(confirm.mButton_OK.gameObject);
        Assert.True(MainCity.StepUntil(() => Money(1) == diamonds - 20 && tasks[1].m_progressLable.text == "3/3" && tasks[1].m_getReward.gameObject.activeSelf),
            "the task was not finished for diamonds");
        MainCity.Click(tasks[1].m_getReward.gameObject);
        Assert.True(MainCity.StepUntil(() => bag.GetItemByID("50101") == potions + 1 && festival.m_missionEx.m_curState == 0), "the second task did not pay");
        MainCity.Click(festival.m_missionEx.gameObject);
        Assert.True(MainCity.StepUntil(() => bag.GetItemByID("90101") == 2 && festival.m_allMissonGroup.GetItem<UISpringMission>(1).m_itemEx.m_curState == 1),
            "the stage's reward did not open the next stage");
        festival.ClosePanelImmediate();

        MainCity.Click(city.GetIcon(SystemManager.SystemEnum.SpringDrag).button.gameObject);
        UISpringDropPanel words = null;
        UISpringDropConvertItem[] exchanges = null;
        Assert.True(MainCity.StepUntil(() => (words = UIPanelBase.Get<UISpringDropPanel>()) != null && words.gameObject.activeInHierarchy
            && (exchanges = words.m_listGrid.GetComponentsInChildren<UISpringDropConvertItem>()).Length == 2), "the word exchange did not open");
        Assert.Equal("2", words.m_itemList[0].itemNum.text);
        Assert.Equal(new[] { "1/1", "3/3" }, exchanges.Select(e => e.m_convertCnt.text));
        MainCity.Click(exchanges[0].m_convertBtn0.gameObject);
        Assert.True(MainCity.StepUntil(() => bag.GetItemByID("50101") == potions + 4 && bag.GetItemByID("90102") == 0 && exchanges[0].m_convertCnt.text == "0/1"),
            "the exchange did not take the words for its gift");
        Assert.Equal(2, exchanges[0].m_btnMgr.m_curState);
        MainCity.Click(exchanges[1].m_convertBtn1.gameObject);
        Assert.True(MainCity.Hinted("You have not collected enough words."));
        Assert.Equal(1, bag.GetItemByID("90101"));
    }

    [Fact]
    public void ASweepMeetsTheMerchantAndTheVaultGuard()
    {
        MainCity.Run(typeof(JobsEventTests), nameof(Encounters));
    }

    /// <summary>
    /// A sweep (from the Wolf Den task's Go, on the three-star Forest Path) meets the goblin merchant and the
    /// vault guard; when its rewards are closed, the encounter tips show one after the other. The
    /// adventure icon then opens the guard's coffer (its gold and time left), whose guard is fought
    /// in its level for the gold its lost HP drops, paid and shown on the score screen (the coffer
    /// shows timed out when opened again); the qiyuShop icon opens the merchant, whose potions are
    /// bought for 500 gold, and whose ingots, dearer than the diamonds held, show their price in red
    /// and stay unsold, refused with the shop's text. The event gift's icon opens its first gift
    /// (its name part, 60 diamonds, five stamina potions), bought for its diamonds into the bag; the
    /// next gift shows, and costing more than the diamonds left it offers the recharge instead.
    /// </summary>
    static void Encounters()
    {
        SummonerBag bag = GameData.instance.summoner.bag;
        int Money(int id) => GameData.instance.summoner.money.GetById(id);
        int potions = bag.GetItemByID("50101"), ingots = bag.GetItemByID("41002");
        UIPanelMainCity city = (UIPanelMainCity)BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_MAINCITY);
        UIPanelLevelSelectNew select = JobsBattleTests.OpenWolfDen();
        JobsBattleTests.Choose(select, "Forest Path");
        MainCity.Click(select.m_btnSaoDang.gameObject);
        UIPanelSaoDang sweep = null;
        Assert.True(MainCity.StepUntil(() => (sweep = MainCity.Shown<UIPanelSaoDang>("SaoDangPage")) != null), "the sweep rewards did not show");
        Assert.True(MainCity.StepUntil(() => { MainCity.Click(sweep.mTouchClose.gameObject); return !sweep.gameObject.activeSelf; }), "the sweep rewards did not close");
        UIPanelQiyuTongguanTip tip = null;
        Assert.True(MainCity.StepUntil(() => (tip = MainCity.Shown<UIPanelQiyuTongguanTip>("qiyuTongguanTip")) != null), "no encounter was told");
        Assert.Equal("神秘商店", tip.m_name.text);
        Assert.True(MainCity.StepUntil(() => { UICamera.Notify(tip.gameObject, "OnPress", true); return tip.m_name.text == "金库看守"; }), "the coffer was not told");
        Assert.True(MainCity.StepUntil(() => { UICamera.Notify(tip.gameObject, "OnPress", true); return !tip.gameObject.activeSelf; }));
        MainCity.Click(((UIPanelMapNew)BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_MAP)).closeButton.gameObject);
        Assert.True(MainCity.StepUntil(() => BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_LEVEL_SELECT_NEW) == null), "the world map did not close");

        UIPanelMainCity.MainCityIcon adventure = city.GetIcon(SystemManager.SystemEnum.adventure);
        Assert.True(MainCity.StepUntil(() => adventure.IsShow), "the adventure icon did not show");
        MainCity.Click(adventure.button.gameObject);
        UIPanelQiyuCoffer coffer = null;
        Assert.True(MainCity.StepUntil(() => (coffer = MainCity.Shown<UIPanelQiyuCoffer>("qiyuCoffer")) != null), "the coffer did not open");
        Assert.Equal("1500", coffer.reward.text);
        Assert.Contains(coffer.endTime.text, new[] { "57分钟", "58分钟" });
        int before = Money(0);
        MainCity.Click(coffer.btnEnterCoffer.gameObject);
        Assert.True(MainCity.StepUntil(() => LevelLogicManage.instance.m_curlogic is LevelLogicQiyuCoffer logic && logic.boss != null && !MainThread.instance.roomManager.isChangeing, 30),
            "the coffer's level did not load with its guard");
        UIPanelLevelScoreNew2 score = null;
        Assert.True(MainCity.StepUntil(() => (score = MainCity.Shown<UIPanelLevelScoreNew2>("xinTongGuanJieSuan2")) != null && !score.IsPlaying, 90), "the coffer's fight did not end");
        Assert.True(QiyuAgent.obtainGold > 0 && Money(0) == before + QiyuAgent.obtainGold, "the guard's gold was not paid");
        Assert.Equal(QiyuAgent.obtainGold.ToString(), score.mGrid.GetChild(0).Find("item").GetComponent<UIItemIcon>().itemNum.text);
        MainCity.Click(score.m_touchClose.gameObject);
        Assert.True(MainCity.StepUntil(() => LevelLogicManage.instance.IsMainCity() && !MainThread.instance.roomManager.isChangeing, 30), "the score screen did not lead back to the city");
        MainCity.Click(adventure.button.gameObject);
        Assert.True(MainCity.StepUntil(() => coffer.gameObject.activeSelf && coffer.endTime.text == "已超时"), "the coffer was not gone");
        Assert.False(coffer.btnEnterCoffer.isEnabled);
        coffer.ClosePanelImmediate();

        MainCity.Click(city.GetIcon(SystemManager.SystemEnum.qiyuShop).button.gameObject);
        UIPanelQiyuShop shop = null;
        Assert.True(MainCity.StepUntil(() => (shop = MainCity.Shown<UIPanelQiyuShop>("qiyuShop")) != null && shop.shopItems[1].gameObject.activeSelf), "the merchant did not open");
        Assert.Equal(new[] { "Stamina Potion", "Iron Ingot" }, shop.shopItems.Select(i => i.name.text));
        Assert.Equal(new[] { "[66ceff]500", "[ff0000]300" }, shop.shopItems.Select(i => i.spend.text));
        int gold = Money(0);
        MainCity.Click(shop.shopItems[0].btn.gameObject);
        Assert.True(MainCity.StepUntil(() => bag.GetItemByID("50101") == potions + 5 && Money(0) == gold - 500 && shop.shopItems[0].tip.text == "售罄"), "the potions were not bought");
        MainCity.Click(shop.shopItems[1].btn.gameObject);
        Assert.True(MainCity.StepUntil(() => MainCity.Hinted("You do not have enough money.")), "the ingots were not refused with their text");
        Assert.Equal(ingots, bag.GetItemByID("41002"));
        Assert.False(shop.shopItems[1].zhezhao.activeSelf);
        shop.ClosePanelImmediate();

        UIPanelMainCity.MainCityIcon giftIcon = city.GetIcon(SystemManager.SystemEnum.AdventureGiftBag);
        Assert.True(giftIcon.IsShow, "the event gift's icon did not show");
        MainCity.Click(giftIcon.button.gameObject);
        UIAdventureGiftPanel gift = null;
        Assert.True(MainCity.StepUntil(() => (gift = MainCity.Shown<UIAdventureGiftPanel>("UiQiYun")) != null && gift.m_moneyLab.text == "60"), "the event gift did not open");
        Assert.Equal((0, true), (gift.m_itemEx.m_curState, gift.m_itemEx.transform.Find("name0").gameObject.activeSelf));
        Assert.Equal("5", gift.m_itemIcon.itemNum.text);
        UIComfirmManager confirm = NGUIManager.instance.hintPanel.comfirmManager;
        int diamonds = Money(1);
        potions = bag.GetItemByID("50101");
        MainCity.Click(gift.m_buyBtn.gameObject);
        Assert.True(MainCity.StepUntil(() => confirm.gameObject.activeInHierarchy && confirm.mText.text == "Buy this gift for 60 diamonds?"), "no price to confirm");
        MainCity.Click(confirm.mButton_OK.gameObject);
        Assert.True(MainCity.StepUntil(() => bag.GetItemByID("50101") == potions + 5 && Money(1) == diamonds - 60 && MainCity.Hinted(StrUtil.GetStr("购买成功"))), "the gift was not bought");
        UIGetRewardTip got = null;
        Assert.True(MainCity.StepUntil(() => (got = MainCity.Shown<UIGetRewardTip>(UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_GETREWARD_NEW))) != null), "the gift's items did not show");
        got.ClosePanel();
        Assert.True(MainCity.StepUntil(() => gift.m_moneyLab.text == "300" && gift.m_itemEx.m_curState == 1), "the next gift did not show");
        Assert.True(gift.m_itemEx.transform.Find("name1").gameObject.activeSelf && !gift.m_itemEx.transform.Find("name0").gameObject.activeSelf);
        MainCity.Click(gift.m_buyBtn.gameObject);
        Assert.True(MainCity.StepUntil(() => confirm.gameObject.activeInHierarchy && confirm.mText.text == "Buy this gift for 300 diamonds?"));
        MainCity.Click(confirm.mButton_OK.gameObject);
        Assert.True(MainCity.StepUntil(() => confirm.gameObject.activeInHierarchy && confirm.mText.text == "You do not have enough diamonds. Recharge now?"), "the gift dearer than the diamonds was not refused");
        MainCity.Click(confirm.mButton_Cancel.gameObject);
        Assert.Equal(diamonds - 60, Money(1));
    }
}
