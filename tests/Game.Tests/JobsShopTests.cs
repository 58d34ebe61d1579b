using NtUniSdk.Unity3d;
using UnityEngine;
using Xunit;

/// <summary>
/// The shop and task jobs, each from the main city as the player reaches it, against the servers'
/// stand-in.
/// </summary>
[Collection("EngineLoop")]
public class JobsShopTests
{
    [Fact]
    public void MissionsListTheTasksAndClaimingAFinishedOneMarksItClaimed()
    {
        MainCity.Run(typeof(JobsShopTests), nameof(Missions));
    }

    [Fact]
    public void TheShopSellsForGoldRefusesWithoutDiamondsAndAnUnpaidPurchaseGrantsNothing()
    {
        MainCity.Run(typeof(JobsShopTests), nameof(Shop));
    }

    [Fact]
    public void TheRingMedalShopExchangesMedalsAndRefusesWithoutEnough()
    {
        MainCity.Run(typeof(JobsShopTests), nameof(MedalShop));
    }

    /// <summary>
    /// The mission panel asks for the tasks on opening and lists the main task; claiming it (it is
    /// finished) comes back as claimed.
    /// </summary>
    static void Missions()
    {
        NGUIManager.instance.ShowPanel("missionNew", null);
        UIMissionAgent agent = MainThread.instance.nguiManager.missionAgent;
        Assert.True(MainCity.StepUntil(() => agent.missionPanel != null && agent.m_missionNormalDataList.Count == 1
            && agent.m_dailyData != null && agent.m_dailyData.configDataList.Count == 1), "the mission panel did not list the tasks");
        missionData main = agent.m_missionNormalDataList[0];
        Assert.Equal("1001", main.configData.id);
        Assert.Equal(MissionConfig.Status.Finish, main.status);

        Singleton<missionNetMessage>.Instance.SendGetReward("1001");
        Assert.True(MainCity.StepUntil(() => agent.m_missionNormalDataList.TrueForAll(m => m.configData.id != "1001" || m.status == MissionConfig.Status.Done)),
            "the claimed task was not marked claimed");

        agent.missionPanel.ClosePanelImmediate();
    }

    /// <summary>
    /// Job 21: the Shop icon opens the goods; two stamina potions cost the next two gold prices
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
    /// Job 22: arena, its ring, the ring's medal shop: two potions for 20 of the 30 medals, which
    /// the goods' exchanges left show; the ingot (25 medals) is refused for the medals, with the
    /// game's text.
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
        UIDuiHuanItem potion = shop.duiHuanShopData.duihuanItemList.GetOneActive<UIDuiHuanItem>(0);

        MainCity.Click(potion.button_duihuan.gameObject);
        MainCity.Click(choose.button_addNum.gameObject);
        Assert.Equal("20", choose.costRmbText.text);
        MainCity.Click(choose.button_buy.gameObject);
        Assert.True(MainCity.StepUntil(() => potion.todayLimit.text.EndsWith("3/5")), "the exchange did not come back");
        Assert.Equal(10, GameData.instance.summoner.bag.GetItemByID("30212"));
        Assert.Equal(2, GameData.instance.summoner.bag.GetItemByID("50101"));

        UIDuiHuanItem ingot = shop.duiHuanShopData.duihuanItemList.GetOneActive<UIDuiHuanItem>(1);
        MainCity.Click(ingot.button_duihuan.gameObject);
        MainCity.Click(choose.button_buy.gameObject);
        Assert.True(MainCity.StepUntil(() => System.Array.Exists(NGUIManager.instance.hintPanel.hintManager.GetComponentsInChildren<UILabel>(true),
            l => l.text == "Ring Medal数量不足")), "the ingot was not refused for the medals");
        Assert.Equal(0, GameData.instance.summoner.bag.GetItemByID("41002"));

        shop.ClosePanel();
        Assert.True(MainCity.StepUntil(() => ring.m_medalNumLabel.text == "10"), "the ring did not show the medals left");
    }
}
