using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The event jobs (34-39, 42), each from the main city as the player reaches it, against the servers'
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
    /// Job 39: the OfflineRecovery icon opens the panel, which lists the times left (3 of type 1,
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
    /// Job 42: the events hub's share tab lists the share tasks (ShareTask.csv, player.json's
    /// shareTasks: two to share, one not reached). Sharing the first through the share panel's
    /// Facebook button reports it done (18 of 46) and its reward is then claimed into the bag; the
    /// second likewise through WeChat; the unreached one says it can't be had yet.
    /// </summary>
    static void Share()
    {
        SummonerBag bag = GameData.instance.summoner.bag;
        int potions = bag.GetItemByID("50101"), ore = bag.GetItemByID("41001");
        UIPanelMainCity city = (UIPanelMainCity)BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_MAINCITY);
        MainCity.Click(city.GetIcon(SystemManager.SystemEnum.operateActivities).button.gameObject);
        UIPanelOperatingActivities hub = null;
        Assert.True(MainCity.StepUntil(() => (hub = MainCity.Shown<UIPanelOperatingActivities>("yunying")) != null), "the events hub did not open");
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
}
