using UnityEngine;
using Xunit;

/// <summary>
/// The city jobs, each from the main city as the player reaches it, against the servers' stand-in.
/// </summary>
[Collection("EngineLoop")]
public class JobsCityTests
{
    [Fact]
    public void MainCityIconOpensItsFeatureAndTheCityComesBack()
    {
        MainCity.Run(typeof(JobsCityTests), nameof(MainCityIcon));
    }

    /// <summary>
    /// A main-city icon as the prefab sets it up (the compose screen, system forge): a tap opens
    /// its screen and tells the guides which system was entered; closing the screen shows the city
    /// again with the player's data.
    /// </summary>
    static void MainCityIcon()
    {
        UIPanelMainCity city = (UIPanelMainCity)BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_MAINCITY);
        GameObject button = new GameObject("forge");
        button.transform.SetParent(city.transform, false);
        UIPanelMainCity.MainCityIcon icon = new UIPanelMainCity.MainCityIcon
        {
            type = UIPanelName.PanelNameType.PANEL_ITEMCOMPOSE,
            sys = SystemManager.SystemEnum.forge,
            direction = UIPanelMainCity.MainCityIcon.Direciton.none,
            button = button.AddComponent<UIButton>(),
            sprite = button.AddComponent<UISprite>(),
        };
        icon.Init(MainThread.instance, city);
        object entered = null;
        CE.Connection<int> onEnter = CE.GlobalEventSet.SubscribeEvent(CE.eEventType.guide_enterSysPanel, args => { entered = args.m_obj; return true; });
        try
        {
            MainCity.Click(button);
            UIPanelBase compose = null;
            Assert.True(MainCity.StepUntil(() => (compose = BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_ITEMCOMPOSE)) != null),
                "the icon did not open the compose screen");
            Assert.Equal(SystemManager.SystemEnum.forge, entered);

            compose.ClosePanelImmediate();
            Assert.True(MainCity.StepUntil(() => BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_ITEMCOMPOSE) == null
                && BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_MAINCITY) != null), "the city did not come back");
            Assert.Equal(GameData.instance.summoner.name, city.label_roleName.text);
        }
        finally
        {
            onEnter.disconnect();
            Object.Destroy(button);
        }
    }

    [Fact]
    public void SweepingAThreeStarLevelPaysATicketAndGivesItsRewards()
    {
        MainCity.Run(typeof(JobsCityTests), nameof(Sweep));
    }

    /// <summary>
    /// The Wolf Den task's Go opens the level's select screen, where a level without stars can't be
    /// swept (saodang_not_open). Forest Path, cleared with three stars, sweeps once a ticket: each
    /// pays one and brings the level's gold and drop, and the rewards show; with no ticket left a
    /// sweep is refused (saodang_no_item). The node's star chest of 3 stars is claimed, the one of
    /// 6 needs more stars (level_box_2).
    /// </summary>
    static void Sweep()
    {
        SummonerDataMe summoner = GameData.instance.summoner;
        int tickets = summoner.bag.GetItemByID(UISaoDangAgent.SAO_DANG_ITEM_ID);
        int ore = summoner.bag.GetItemByID("41003");
        int powder = summoner.bag.GetItemByID("41001");
        int gold = summoner.money.GetById(0);
        UIPanelLevelSelectNew select = JobsBattleTests.OpenWolfDen();
        MainCity.Click(select.m_btnSaoDang.gameObject);
        Assert.True(MainCity.StepUntil(() => JobsBattleTests.Hint("Clear the level with three stars to sweep it.")), "a level without stars was swept");

        JobsBattleTests.Choose(select, "Forest Path");
        Assert.Equal(tickets.ToString(), select.m_saoDangNum.text);
        for (int i = 1; i <= tickets; i++)
        {
            MainCity.Click(select.m_btnSaoDang.gameObject);
            UIPanelSaoDang rewards = null;
            Assert.True(MainCity.StepUntil(() => (rewards = MainCity.Shown<UIPanelSaoDang>("SaoDangPage")) != null && summoner.bag.GetItemByID("41003") == ore + i),
                "the sweep brought no drop");
            Assert.Equal(tickets - i, summoner.bag.GetItemByID(UISaoDangAgent.SAO_DANG_ITEM_ID));
            Assert.True(MainCity.StepUntil(() => summoner.money.GetById(0) == gold + 100 * i), "the sweep brought no gold");
            Assert.True(MainCity.StepUntil(() =>
            {
                MainCity.Click(rewards.mTouchClose.gameObject);
                return !rewards.gameObject.activeSelf;
            }, 20), "the sweep rewards did not close");
        }
        Assert.Equal("0", select.m_saoDangNum.text);
        MainCity.Click(select.m_btnSaoDang.gameObject);
        Assert.True(MainCity.StepUntil(() => JobsBattleTests.Hint("You have no sweep tickets left.")), "a sweep without tickets was not refused");

        MainCity.Click(select.m_btnBox.gameObject);
        UIPanelLevelBox box = null;
        Assert.True(MainCity.StepUntil(() => (box = MainCity.Shown<UIPanelLevelBox>("xinGuanQiaBox")) != null), "the star chests did not open");
        Assert.Equal("3/9", box.m_starCount.text);
        MainCity.Click(box.m_get.gameObject);
        Assert.True(MainCity.StepUntil(() => summoner.bag.GetItemByID("41001") == powder + 2), "the chest of 3 stars was not claimed");
        Assert.True(summoner.battleRecord.IsGetStarBox("1", 0));
        MainCity.Click(box.m_groupItem.GetItem<UIItemEx>(1).gameObject);
        MainCity.Click(box.m_get.gameObject);
        Assert.True(MainCity.StepUntil(() => JobsBattleTests.Hint("This chest needs 6 stars.")), "the chest of 6 stars was not refused");
        Assert.Equal(powder + 2, summoner.bag.GetItemByID("41001"));
    }
}
