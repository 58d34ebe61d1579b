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
    /// Job 12: the recruit icon opens the draws of slavePubData.csv with their prices and free
    /// times (one free gold draw in player.json). The free draw reveals what came into the bag and
    /// starts the draw's cooldown; the next gold draw is paid (1000 gold); the diamond draw (200)
    /// with 100 diamonds is refused by its check, with its text.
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
        panel.ClosePanelImmediate();
    }
}
