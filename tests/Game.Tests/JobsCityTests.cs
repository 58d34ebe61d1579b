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
    /// A go-to link to a level cleared with three stars: the world map opens the level's select
    /// screen (its name, the sweep tickets held); the sweep button pays one ticket and brings the
    /// level's gold and drop, and the sweep rewards show.
    /// </summary>
    static void Sweep()
    {
        SummonerBag bag = GameData.instance.summoner.bag;
        int tickets = bag.GetItemByID(UISaoDangAgent.SAO_DANG_ITEM_ID);
        int ore = bag.GetItemByID("41003");
        int gold = GameData.instance.summoner.money.GetById(0);
        UIPanelMapNew.OpenByLevelId("10101");
        UIPanelLevelSelectNew select = null;
        Assert.True(MainCity.StepUntil(() => (select = BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_LEVEL_SELECT_NEW) as UIPanelLevelSelectNew) != null
            && select.m_levelName.text == "Forest Path"), "the map did not open the level's select screen");
        Assert.Equal(tickets.ToString(), select.m_saoDangNum.text);

        MainCity.Click(select.m_btnSaoDang.gameObject);
        Assert.True(MainCity.StepUntil(() => bag.GetItemByID("41003") == ore + 1), "the sweep brought no drop");
        Assert.Equal(tickets - 1, bag.GetItemByID(UISaoDangAgent.SAO_DANG_ITEM_ID));
        Assert.True(MainCity.StepUntil(() => GameData.instance.summoner.money.GetById(0) == gold + 100), "the sweep brought no gold");
        UIPanelBase rewards = null;
        Assert.True(MainCity.StepUntil(() => (rewards = NGUIManager.instance.GetPanel("SaoDangPage")) != null && rewards.gameObject.activeInHierarchy),
            "the sweep rewards did not show");

        rewards.ClosePanelImmediate();
        UIPanelLevelSelectNew.Close();
        UIPanelMapNew.Close();
        Assert.True(MainCity.StepUntil(() => BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_MAP) == null
            && BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_LEVEL_SELECT_NEW) == null));
    }
}
