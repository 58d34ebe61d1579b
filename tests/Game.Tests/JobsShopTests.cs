using NtUniSdk.Unity3d;
using UnityEngine;
using Xunit;

/// <summary>
/// The shops and tasks, each from the main city as the player reaches it, against the servers'
/// stand-in.
/// </summary>
[Collection("EngineLoop")]
public class JobsShopTests
{
    [Fact]
    public void MissionsTabsClaimsAndLivenessChestsPayIntoTheBag()
    {
        MainCity.Run(typeof(JobsShopTests), nameof(Missions));
    }

    [Fact]
    public void TheShopSellsForGoldRefusesWithoutDiamondsAndAnUnpaidPurchaseGrantsNothing()
    {
        MainCity.Run(typeof(JobsShopTests), nameof(Shop));
    }

    [Fact]
    public void TheRingHonourAndCrossShopsExchangeTheirCurrenciesAndRefuseWithoutEnough()
    {
        MainCity.Run(typeof(JobsShopTests), nameof(MedalShop));
    }

    /// <summary>
    /// The mission icon opens the tasks: the finished main task shows its reward part and
    /// a claim that pays it into the bag (the reward shows); the daily tab shows the day's points
    /// and the bar's five chests, the reached one opens into the bag (12,21), an unreached one only
    /// shows its rewards; the achievement tab lists its task ready to claim.
    /// </summary>
    static void Missions()
    {
        SummonerBag bag = GameData.instance.summoner.bag;
        int books = bag.GetItemByID("50102"), potions = bag.GetItemByID("50101");
        UIPanelMainCity city = (UIPanelMainCity)BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_MAINCITY);
        MainCity.Click(city.GetIcon(SystemManager.SystemEnum.mission).button.gameObject);
        UIMissionPanelNew panel = null;
        System.Func<UIMissionNormalData> mainTask = () => System.Array.Find(panel.missionNormal.GetComponentsInChildren<UIMissionNormalData>(), r => r.missionName.text == "Reach level 10");
        Assert.True(MainCity.StepUntil(() => (panel = MainCity.Shown<UIMissionPanelNew>("missionNew")) != null && mainTask() != null), "the main tasks did not show");
        UIMissionNormalData row = mainTask();
        Assert.Equal("10/10", row.progress.text);
        Assert.Equal("2", row.GetComponentInChildren<UIMissionRewardData>().itemIcon.itemNum.text);

        MainCity.Click(row.button_getReward.gameObject);
        Assert.True(MainCity.StepUntil(() => bag.GetItemByID("50102") == books + 2 && mainTask() == null), "the main task's claim did not pay");
        Assert.Same(System.Array.Find(panel.missionNormal.GetComponentsInChildren<UIMissionNormalData>(), r => r.missionName.text == "Clear the Wolf Den").button_go.gameObject,
            panel.missionNormal.GetFirstItemBtn()); // the top row's, not the hidden row's
        UIGetRewardTip tip = null;
        Assert.True(MainCity.StepUntil(() => (tip = MainCity.Shown<UIGetRewardTip>("getRewardTip")) != null && tip.GetComponentInChildren<UIRewardTipOneData>() != null));
        tip.ClosePanel();

        MainCity.Click(panel.button_missionDaily.gameObject);
        Assert.True(panel.missionDaily.gameObject.activeSelf && !panel.missionNormal.gameObject.activeSelf);
        Assert.Equal("10", panel.missionDaily.vitality.text);
        Assert.Equal(new[] { 1, 0, 0, 0, 0 }, System.Array.ConvertAll(panel.missionDaily.dailyReward, r => r.stateControl.m_curState));
        MainCity.Click(panel.missionDaily.dailyReward[0].button_image.gameObject);
        Assert.True(MainCity.StepUntil(() => bag.GetItemByID("50101") == potions + 1 && panel.missionDaily.dailyReward[0].stateControl.m_curState == 2),
            "the liveness chest did not open");
        Assert.True(MainCity.StepUntil(() => (tip = MainCity.Shown<UIGetRewardTip>("getRewardTip")) != null));
        tip.ClosePanel();
        MainCity.Click(panel.missionDaily.dailyReward[4].button_image.gameObject);
        UIMissionDailyRewardView preview = null;
        Assert.True(MainCity.StepUntil(() => (preview = MainCity.Shown<UIMissionDailyRewardView>("rewardView")) != null), "an unreached chest showed no rewards");
        Assert.Equal(StrUtil.GetStr("每日任务奖励"), preview.titleName.text);
        Assert.Equal(potions + 1, bag.GetItemByID("50101"));
        preview.ClosePanel();

        MainCity.Click(panel.button_missionAchieve.gameObject);
        UIMissionAchieveData achievement = panel.missionAchieve.GetComponentInChildren<UIMissionAchieveData>();
        Assert.Equal("Clear the first stage", achievement.missionName.text);
        Assert.True(achievement.button_getReward.gameObject.activeSelf);
        panel.ClosePanelImmediate();
    }

    /// <summary>
    /// The Shop icon opens the goods; two stamina potions cost the next two gold prices
    /// (100 and 150) and come into the bag; exp books dearer than the player's diamonds are refused
    /// with the shop's recharge prompt. The recharge row's tap orders the diamonds (1,16) and hands
    /// the order to the payment SDK; nothing in the game checks the order, and the billing
    /// stand-in answers unpaid, so the diamonds stay as they were.
    /// </summary>
    static void Shop()
    {
        UIPanelMainCity city = (UIPanelMainCity)BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_MAINCITY);
        string diamonds = city.label_zs.text;
        MainCity.Click(city.GetIcon(SystemManager.SystemEnum.Shop).button.gameObject);
        UIShopInfo shop = null;
        Assert.True(MainCity.StepUntil(() => (shop = MainCity.Shown<UIShopInfo>("UIShopInfo")) != null
            && shop.shopItemManager.itemList.itemObjList.Count == 3), "the shop did not list its goods");
        UIShopItemData potions = shop.shopItemManager.itemList.GetOneActive<UIShopItemData>(0);
        Assert.Equal("100", potions.priceNum.text);

        MainCity.Click(potions.button_buy.gameObject);
        MainCity.Click(potions.buyChooseNum.button_addNum.gameObject);
        Assert.Equal("250", potions.buyChooseNum.costRmbText.text);
        MainCity.Click(potions.buyChooseNum.button_buy.gameObject);
        Assert.True(MainCity.StepUntil(() => potions.priceNum.text == "200"), "the bought potions did not come back");
        Assert.True(MainCity.StepUntil(() => city.label_gold.text == "9750"), "the city did not show the gold paid");
        Assert.Equal(2, GameData.instance.summoner.bag.GetItemByID("50101"));
        Assert.EndsWith("购买1个", potions.lastBuyTime.text);

        UIShopItemData books = shop.shopItemManager.itemList.GetOneActive<UIShopItemData>(2);
        MainCity.Click(books.button_buy.gameObject);
        MainCity.Click(books.buyChooseNum.button_buy.gameObject);
        UIComfirmManager confirm = NGUIManager.instance.hintPanel.comfirmManager;
        Assert.True(MainCity.StepUntil(() => confirm.gameObject.activeInHierarchy && confirm.mText.text == "钻石不足，请前往充值"),
            "the books were not refused for the diamonds");
        Assert.Equal(diamonds, city.label_zs.text);
        MainCity.Click(confirm.mButton_Cancel.gameObject);

        MainCity.Click(shop.button_recharge.gameObject);
        Assert.True(MainCity.StepUntil(() => shop.shopRechargeManager.itemList.itemObjList.Count == 2), "the recharge goods did not come");
        UIShopRechargeData sixty = shop.shopRechargeManager.itemList.GetOneActive<UIShopRechargeData>(0);
        Assert.Equal("60", sixty.getZuanShi.text);
        MainCity.Click(sixty.button_recharge.gameObject);
        Assert.True(Singleton<LoadingMgr>.Instance.isListenNet(1, 16), "the tap ordered nothing");
        Assert.True(MainCity.StepUntil(() => !Singleton<LoadingMgr>.Instance.isListenNet(1, 16)), "the order was not answered");
        MainCity.StepUntil(() => false, 1);
        Assert.Empty(SdkU3d.getCheckedOrders());
        Assert.Equal(diamonds, city.label_zs.text);
        Assert.Equal(100, GameData.instance.summoner.money.GetById(1));
    }

    /// <summary>
    /// Arena, its ring, the ring's medal shop: two potions for 20 of the 30 medals, which
    /// the goods' exchanges left show; the ingot (25 medals) is refused for the medals, with the
    /// game's text. The ladder's honour shop: two potions for 40 of the 50 honour, the ingot (60)
    /// refused; a refresh pays the refresh token, then shows the diamonds' price. The cross-server
    /// arena's medal shop: two exp books for 20 of the 25 medals, the ingot (40) refused.
    /// </summary>
    static void MedalShop()
    {
        UIPanelMainCity city = (UIPanelMainCity)BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_MAINCITY);
        MainCity.Click(city.GetIcon(SystemManager.SystemEnum.arena).button.gameObject);
        UIPanelArenaMain hub = null;
        Assert.True(MainCity.StepUntil(() => (hub = BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_ARENA_MAIN) as UIPanelArenaMain) != null),
            "the arena hub did not open");
        MainCity.Click(hub.botton_enterRing.gameObject);
        UIRingNewMainPanel ring = null;
        Assert.True(MainCity.StepUntil(() => (ring = MainCity.Shown<UIRingNewMainPanel>("UIRingNewMainPanel")) != null), "the ring did not open");
        Assert.Equal("30", ring.m_medalNumLabel.text);
        MainCity.Click(ring.m_shopBtn.gameObject);
        UIDuiHuanPanel shop = null;
        Assert.True(MainCity.StepUntil(() => (shop = MainCity.Shown<UIDuiHuanPanel>("UIDuiHuanPanel")) != null
            && shop.duiHuanShopData.duihuanItemList.itemObjList.Count == 2), "the medal shop did not list its goods");
        UIDuiHuanChooseBuyNum choose = ((UIDuiHuanNormalData)shop.duiHuanShopData).chooseBuyNum;
        Exchange(shop.duiHuanShopData.duihuanItemList.GetOneActive<UIDuiHuanItem>(0), choose, "20", "30212", 10, "3/5");
        Assert.Equal(2, GameData.instance.summoner.bag.GetItemByID("50101"));
        Refused(shop.duiHuanShopData.duihuanItemList.GetOneActive<UIDuiHuanItem>(1), choose, "Ring Medal数量不足");
        Assert.Equal(0, GameData.instance.summoner.bag.GetItemByID("41002"));

        shop.ClosePanel();
        Assert.True(MainCity.StepUntil(() => ring.m_medalNumLabel.text == "10"), "the ring did not show the medals left");
        ring.ClosePanel();

        MainCity.Click(hub.botton_enterQualifying.gameObject);
        UIArenaGamePanel ladder = null;
        Assert.True(MainCity.StepUntil(() => (ladder = MainCity.Shown<UIArenaGamePanel>("arenaQuality")) != null && ladder.m_honorNum.text == "50"), "the ladder did not show the honour");
        MainCity.Click(ladder.m_duiHuanBtn.gameObject);
        UIDuiHuanShenMiData honourShop = null;
        Assert.True(MainCity.StepUntil(() => (shop = MainCity.Shown<UIDuiHuanPanel>("UIDuiHuanPanel")) != null
            && (honourShop = (UIDuiHuanShenMiData)shop.shenMiShopData).gameObject.activeSelf && honourShop.duihuanItemList.itemObjList.Count == 2), "the honour shop did not list its goods");
        Assert.Equal("1", honourShop.buttonRefreshNum.text);
        Exchange(honourShop.duihuanItemList.itemObjList[0].GetComponent<UIDuiHuanItem>(), choose, "40", "30019", 10, "3/5");
        Assert.Equal(4, GameData.instance.summoner.bag.GetItemByID("50101"));
        Refused(honourShop.duihuanItemList.itemObjList[1].GetComponent<UIDuiHuanItem>(), choose, "Honour数量不足");
        Assert.Equal(0, GameData.instance.summoner.bag.GetItemByID("41002"));
        MainCity.Click(honourShop.button_refresh.gameObject);
        Assert.True(MainCity.StepUntil(() => honourShop.buttonRefreshNum.text == "20" && NGUIManager.instance.duihuanAgent.nowInfo.shopInfoList[501].canConvertTimes == 5), "the refresh did not restore the goods");
        Assert.Equal(0, GameData.instance.summoner.bag.GetItemByID("30020"));
        shop.ClosePanel();
        Assert.True(MainCity.StepUntil(() => MainCity.Shown<UIDuiHuanPanel>("UIDuiHuanPanel") == null && ladder.m_honorNum.text == "10"), "the ladder did not show the honour left");
        ladder.ClosePanel();
        hub.ClosePanel();

        MainCity.Click(city.GetIcon(SystemManager.SystemEnum.CrossFight).button.gameObject);
        UIPanelCross cross = null;
        Assert.True(MainCity.StepUntil(() => (cross = MainCity.Shown<UIPanelCross>("CrossFight")) != null && cross.m_iconNum.text == "25"), "the cross-server arena did not show its medals");
        MainCity.Click(cross.m_duihuanBtn.gameObject);
        Assert.True(MainCity.StepUntil(() => (shop = MainCity.Shown<UIDuiHuanPanel>("UIDuiHuanPanel")) != null && shop.duiHuanShopData.gameObject.activeSelf
            && shop.duiHuanShopData.duihuanItemList.itemObjList.Count == 2), "the cross medal shop did not list its goods");
        Exchange(shop.duiHuanShopData.duihuanItemList.GetOneActive<UIDuiHuanItem>(0), choose, "20", "30226", 5, "3/5");
        Assert.Equal(2, GameData.instance.summoner.bag.GetItemByID("50102"));
        Refused(shop.duiHuanShopData.duihuanItemList.GetOneActive<UIDuiHuanItem>(1), choose, "Cross Medal数量不足");
        shop.ClosePanel();
        Assert.True(MainCity.StepUntil(() => cross.m_iconNum.text == "5"), "the cross-server arena did not show the medals left");
    }

    /// <summary>
    /// Two of the goods exchanged: the price of two, then the currency left and the goods'
    /// exchanges left.
    /// </summary>
    static void Exchange(UIDuiHuanItem goods, UIDuiHuanChooseBuyNum choose, string price, string currency, int currencyLeft, string left)
    {
        MainCity.Click(goods.button_duihuan.gameObject);
        MainCity.Click(choose.button_addNum.gameObject);
        Assert.Equal(price, choose.costRmbText.text);
        MainCity.Click(choose.button_buy.gameObject);
        Assert.True(MainCity.StepUntil(() => UIGetItemNum.GetitemNum(currency) == currencyLeft && goods.todayLimit.text.EndsWith(left)), "the exchange did not come back");
    }

    /// <summary>
    /// One of the goods refused with the game's text.
    /// </summary>
    static void Refused(UIDuiHuanItem goods, UIDuiHuanChooseBuyNum choose, string text)
    {
        MainCity.Click(goods.button_duihuan.gameObject);
        MainCity.Click(choose.button_buy.gameObject);
        Assert.True(MainCity.StepUntil(() => System.Array.Exists(NGUIManager.instance.hintPanel.hintManager.GetComponentsInChildren<UILabel>(true), l => l.text == text)),
            "the goods were not refused: " + text);
    }
}
