using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The event jobs (34-39), each from the main city as the player reaches it, against the servers'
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
    /// Job 39: the OfflineRecovery icon opens the panel, which asks for the times left (3 of type 1,
    /// 2 of type 2 in player.json); the totals are priced from OutReturnProcess.csv. A row's gold
    /// claim of type 1 brings the reward popup with its cell (the three times' 15 potions), and the
    /// list then prices type 2 alone.
    /// </summary>
    static void OfflineRecovery()
    {
        NGUIManager.instance.ShowPanel(UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_OFFLINERECOVERY), null);
        UIOfflineRecovery panel = null;
        Assert.True(MainCity.StepUntil(() => (panel = BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_OFFLINERECOVERY) as UIOfflineRecovery) != null
            && panel.rmbCost.text == "80"), "the offline recovery list did not come");
        Assert.Equal(Money.GetGoldShow(1000 * 3 + 500 * 2), panel.goldCost.text);
        Assert.Equal(2, panel.itemList.itemObjList.Count(o => o.activeSelf));

        NGUIManager.instance.offlineRecoveryAgent.OffLineRewardRequest(1, 2);
        UIGetRewardTip tip = null;
        Assert.True(MainCity.StepUntil(() => (tip = MainCity.Shown<UIGetRewardTip>(UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_GETREWARD_NEW))) != null),
            "the claim showed no reward");
        UIRewardTipOneData cell = null;
        Assert.True(MainCity.StepUntil(() => (cell = tip.GetComponentInChildren<UIRewardTipOneData>()) != null), "the reward popup showed no reward cell");
        Assert.Equal("15", cell.itemIcon.itemNum.text);
        tip.ClosePanel();
        panel.ClosePanel();
        Assert.True(MainCity.StepUntil(() => BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_OFFLINERECOVERY) == null));

        // Type 1 has no times left now: only type 2's two times are priced.
        NGUIManager.instance.ShowPanel(UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_OFFLINERECOVERY), null);
        Assert.True(MainCity.StepUntil(() => (panel = BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_OFFLINERECOVERY) as UIOfflineRecovery) != null
            && panel.rmbCost.text == "20"), "the claim was not kept");
        panel.ClosePanel();
        Assert.True(MainCity.StepUntil(() => BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_OFFLINERECOVERY) == null));
    }
}
