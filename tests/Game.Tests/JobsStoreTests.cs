using UnityEngine;
using Xunit;

/// <summary>
/// The draw, welfare and seven-day jobs (12, 19, 20), each from the main city as the player reaches
/// it, against the servers' stand-in.
/// </summary>
[Collection("EngineLoop")]
public class JobsStoreTests
{
    [Fact]
    public void SevenDaysListsTheTasksOfTheDay()
    {
        MainCity.Run(typeof(JobsStoreTests), nameof(SevenDays));
    }

    /// <summary>
    /// Job 20: the SevenDays icon opens the panel, which asks for the jobs; day 1 of sevenJob.csv
    /// lists its two tasks with the progress the stand-in keeps (the first done, the second not).
    /// </summary>
    static void SevenDays()
    {
        NGUIManager.instance.ShowPanel("SevenDays", null, false);
        UISevensDaysPanel panel = null;
        Assert.True(MainCity.StepUntil(() => (panel = NGUIManager.instance.GetPanel("SevenDays") as UISevensDaysPanel) != null
            && panel.gameObject.activeInHierarchy));
        Assert.True(MainCity.StepUntil(() => panel.m_rightGrid.gameObject.activeSelf && panel.m_rightGrid.Count == 2), "the seven-day tasks did not come");
        Assert.Equal(1, panel.m_day);
        Assert.Equal("1/1", panel.m_rightGrid.GetItem<UiJobsIcon>(0).m_lableNum.text);
        Assert.Equal("0/2", panel.m_rightGrid.GetItem<UiJobsIcon>(1).m_lableNum.text);
        panel.ClosePanelImmediate();
    }

    [Fact]
    public void TheSignInCalendarCountsTheMonthsSignIns()
    {
        MainCity.Run(typeof(JobsStoreTests), nameof(SignIn));
    }

    /// <summary>
    /// Job 19: the month's sign-ins (2 in player.json, today's prize still open) come with the day's
    /// timer; the events hub opens on its sign-in tab, whose calendar counts them, marks the first
    /// two days signed and lights the third as today's.
    /// </summary>
    static void SignIn()
    {
        UISignInAgent agent = NGUIManager.instance.signInAgent;
        agent.SendMonthDataRequest(null);
        Assert.True(MainCity.StepUntil(() => agent.dateMonth == 12), "the month's sign-ins did not come");
        NGUIManager.instance.operatingActivitiesAgent.onOpenActivityPage(UIPanelOperatingActivities.ActivitiesType.SignReward);
        UIPanelOperatingActivities panel = null;
        Assert.True(MainCity.StepUntil(() => (panel = BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_OPERATINGACTIVITIES) as UIPanelOperatingActivities) != null),
            "the events hub did not open");
        // What choosing the sign-in tab does.
        UISignInPanel page = panel.m_pageActivitySign;
        page.UpdatePanel(null);
        Assert.Contains("[ffe4ae]2[ffffff]", page.signInNum.text);
        Assert.True(page.m_group.GetItem<UISignInRewardData>(1).background_yes.activeSelf);
        Assert.False(page.m_group.GetItem<UISignInRewardData>(2).background_yes.activeSelf);
        Assert.Same(page.m_group.GetItem(2).transform, page.m_group.GetItem<UISignInRewardData>(2).nowAwake.parent);
        panel.ClosePanelImmediate();
    }

    [Fact]
    public void AFreeDrawShowsWhatWasDrawn()
    {
        MainCity.Run(typeof(JobsStoreTests), nameof(LuckyDraw));
    }

    /// <summary>
    /// Job 12: the draw panel asks for the draws' free times (one free in player.json); a tap on the
    /// draw spends it, and the result shows the single reveal of what was drawn.
    /// </summary>
    static void LuckyDraw()
    {
        NGUIManager.instance.ShowPanel(UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_SLAVE_DEAW), null);
        UIPanelDraw panel = null;
        Assert.True(MainCity.StepUntil(() => (panel = BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_SLAVE_DEAW) as UIPanelDraw) != null
            && panel.drawItems[0].count == 1), "the draws' free times did not come");
        Assert.False(panel.drawResult.gameObject.activeSelf);
        MainCity.Click(panel.drawItems[0].button.gameObject);
        Assert.True(MainCity.StepUntil(() => panel.drawResult.gameObject.activeSelf && panel.drawResult.oneDrawItem.gameObject.activeSelf), "the draw showed no result");
        panel.ClosePanelImmediate();
    }
}
