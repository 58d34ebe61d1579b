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
    public void AnUnpaidPurchaseGrantsNothing()
    {
        MainCity.Run(typeof(JobsShopTests), nameof(UnpaidPurchase));
    }

    /// <summary>
    /// The mission panel asks for the tasks on opening and lists the main task; claiming it (it is
    /// finished) comes back as claimed.
    /// </summary>
    static void Missions()
    {
        NGUIManager.instance.ShowPanel("missionNew", null);
        UIMissionAgent agent = MainThread.instance.nguiManager.missionAgent;
        Assert.True(MainCity.StepUntil(() => agent.missionPanel != null && agent.m_missionNormalDataList.Count == 2
            && agent.m_dailyData != null && agent.m_dailyData.configDataList.Count == 1), "the mission panel did not list the tasks");
        missionData main = agent.m_missionNormalDataList.Find(m => m.configData.id == "1001");
        Assert.Equal("1001", main.configData.id);
        Assert.Equal(0, main.status);

        Singleton<missionNetMessage>.Instance.SendGetReward("1001");
        Assert.True(MainCity.StepUntil(() => agent.m_missionNormalDataList.TrueForAll(m => m.configData.id != "1001" || m.status == 1)),
            "the claimed task was not marked claimed");

        agent.missionPanel.ClosePanelImmediate();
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
