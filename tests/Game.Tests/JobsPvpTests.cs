using UnityEngine;
using Xunit;

/// <summary>
/// Stamina and the PvP jobs, each from the main city as the player reaches it, against the servers'
/// stand-in.
/// </summary>
[Collection("EngineLoop")]
public class JobsPvpTests
{
    [Fact]
    public void TheStaminaPackIsBoughtWithGoldAndUsedForEnergyAndTheCutEnergyTileOpensItsGame()
    {
        MainCity.Run(typeof(JobsPvpTests), nameof(Stamina));
    }

    [Fact]
    public void ArenaIconOpensTheHubWithTheFightsLeftInEachMode()
    {
        MainCity.Run(typeof(JobsPvpTests), nameof(ArenaHub));
    }

    [Fact]
    public void ArenaHubEntersTheRingMatchShowingTheRingThePlayerHolds()
    {
        MainCity.Run(typeof(JobsPvpTests), nameof(RingMatch));
    }

    /// <summary>
    /// The energy "+" of the main city opens the stamina pack with the server's price and buys
    /// left; a buy pays the gold and brings the pack, the next price and one buy less; using the
    /// pack brings its 60 energy, which the city shows. The war studio's cut-energy tile opens the
    /// energy cutting, which names its next time window.
    /// </summary>
    static void Stamina()
    {
        UIPanelMainCity city = (UIPanelMainCity)BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_MAINCITY);
        MainCity.Click(city.button_addEnergy.gameObject);
        UIManualAgent agent = MainThread.instance.nguiManager.manualAgent;
        Assert.True(MainCity.StepUntil(() => agent.manualPanel != null && agent.manualPanel.gameObject.activeSelf
            && agent.manualPanel.costNum.text == "50"), "the stamina pack did not show its price");
        UIManualPanel panel = agent.manualPanel;
        Assert.Equal("[f8e9bb]5次", panel.nowBuyNumLimit.text);

        MainCity.Click(panel.button_buy.gameObject);
        Assert.True(MainCity.StepUntil(() => panel.nowBuyNumLimit.text == "[f8e9bb]4次"), "the buy did not use one buy of the day");
        Assert.Equal("100", panel.costNum.text);
        Assert.True(MainCity.StepUntil(() => city.label_gold.text == "9950"), "the city did not show the gold paid");
        Assert.Equal("[f8e9bb]1个", panel.nowHaveNumText.text);

        MainCity.Click(panel.button_use.gameObject);
        Assert.True(MainCity.StepUntil(() => RoleEnergyAgent.CurValue == 160), "the pack's energy did not come");
        Assert.True(MainCity.StepUntil(() => city.label_energy.text == "[7ed259]160[-]/120"), "the city did not show the energy");
        Assert.Equal(0, GameData.instance.summoner.bag.GetItemByID("30017"));

        panel.ClosePanelImmediate();
        Assert.True(MainCity.StepUntil(() => agent.manualPanel == null || !agent.manualPanel.gameObject.activeSelf));

        MainCity.Click(city.GetIcon(SystemManager.SystemEnum.warStudio).button.gameObject);
        UIActivityBossItem tile = null;
        Assert.True(MainCity.StepUntil(() => MainCity.Shown<UIWarStudioPanel>("WarStudioPanel") != null
            && (tile = MainCity.Shown<UIWarStudioPanel>("WarStudioPanel").GetUIActivityItem(WarStudioBossType.CutEnergy)) != null), "the war studio did not show the cut-energy tile");
        MainCity.Click(tile.attackButton.gameObject);
        UIPaneCutEnergy cut = null;
        Assert.True(MainCity.StepUntil(() => (cut = MainCity.Shown<UIPaneCutEnergy>("CutEnergyMain")) != null), "the energy cutting did not open");
        Assert.Matches("1[28]:00-(14|20):00$", cut.m_time.text);
    }

    /// <summary>
    /// The arena icon's tap opens the hub, which shows the server's fights left in the ladder, the
    /// ring and the cross-server arena, and hands the ring's count to the ring agent.
    /// </summary>
    static void ArenaHub()
    {
        UIPanelMainCity city = (UIPanelMainCity)BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_MAINCITY);
        MainCity.Click(city.GetIcon(SystemManager.SystemEnum.arena).button.gameObject);
        UIPanelArenaMain hub = null;
        Assert.True(MainCity.StepUntil(() => (hub = BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_ARENA_MAIN) as UIPanelArenaMain) != null
            && hub.label_canChallengeCount.text == "4"), "the arena hub did not show the ladder fights left");
        Assert.Equal("3", hub.label_canRingCount.text);
        Assert.Equal("2", hub.label_canCross.text);
        Assert.Equal(3, NGUIManager.instance.ringNewAgent.m_ringNewData.m_canPKTime);

        hub.ClosePanelImmediate();
        Assert.True(MainCity.StepUntil(() => BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_ARENA_MAIN) == null));
    }

    /// <summary>
    /// The hub's ring button opens the ring match with the challenges left, then the server's
    /// answer on the player's own ring: a ring held shows the held state.
    /// </summary>
    static void RingMatch()
    {
        UIPanelMainCity city = (UIPanelMainCity)BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_MAINCITY);
        MainCity.Click(city.GetIcon(SystemManager.SystemEnum.arena).button.gameObject);
        UIPanelArenaMain hub = null;
        Assert.True(MainCity.StepUntil(() => (hub = BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_ARENA_MAIN) as UIPanelArenaMain) != null
            && hub.label_canRingCount.text == "3"), "the arena hub did not open");
        MainCity.Click(hub.botton_enterRing.gameObject);
        RingNewAgent agent = NGUIManager.instance.ringNewAgent;
        UIRingNewMainPanel ring = null;
        Assert.True(MainCity.StepUntil(() => (ring = NGUIManager.instance.GetPanel(typeof(UIRingNewMainPanel).Name) as UIRingNewMainPanel) != null
            && ring.gameObject.activeSelf && agent.m_ringNewData.m_myRingData.m_ringNum == 7), "the ring match did not show the player's ring");
        Assert.Equal("3", ring.m_challengeTimeLabel.text);
        Assert.Equal(0, ring.m_myRingState.m_curState);

        ring.ClosePanelImmediate();
        hub.ClosePanelImmediate();
        Assert.True(MainCity.StepUntil(() => BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_ARENA_MAIN) == null && !ring.gameObject.activeSelf));
    }
}
