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
    public void MissionsTabsClaimsAndLivenessChestsPayIntoTheBag()
    {
        MainCity.Run(typeof(JobsShopTests), nameof(Missions));
    }

    [Fact]
    public void AnUnpaidPurchaseGrantsNothing()
    {
        MainCity.Run(typeof(JobsShopTests), nameof(UnpaidPurchase));
    }

    /// <summary>
    /// Job 18: the mission icon opens the tasks: the finished main task shows its reward part and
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
    /// The player orders the diamonds of the goods list; the billing stand-in answers the order
    /// check unpaid, the game asks the server to deliver, and the diamonds stay as they were.
    /// </summary>
    static void UnpaidPurchase()
    {
        PaymentOrderAgent agent = NGUIManager.instance.paymentOrderAgent;
        Assert.True(MainCity.StepUntil(() => PaymentConfig.Get(1) != null), "the goods list did not arrive");
        UIPanelMainCity city = (UIPanelMainCity)BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_MAINCITY);
        string diamonds = city.label_zs.text;

        agent.RequestOrder("1");
        var order = new NtOrderInfo { orderId = "order-1", productId = PaymentConfig.Get(1).googleNo };
        UniSDKU3DManager.Instance.SdkCheckOrder(order, agent.UniSdkCheckorderCallback);
        Assert.True(MainCity.StepUntil(() => System.Array.Exists(SdkU3d.getCheckedOrders(), o => o.orderId == "order-1")));
        Assert.Equal(OrderStatus.OS_SDK_CHECK_ERR, order.orderStatus);

        MainCity.StepUntil(() => false, 2);
        Assert.Equal(diamonds, city.label_zs.text);
    }
}
