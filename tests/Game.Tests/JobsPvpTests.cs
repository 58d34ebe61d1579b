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
    public void EnergyPlusOpensTheStaminaPackAndBuyingUsesOneBuyOfTheDay()
    {
        MainCity.Run(typeof(JobsPvpTests), nameof(Stamina));
    }

    [Fact]
    public void ArenaIconOpensTheHubWithTheFightsLeftInEachMode()
    {
        MainCity.Run(typeof(JobsPvpTests), nameof(ArenaHub));
    }

    [Fact]
    public void ArenaLadderShowsTheGradeAndBuysFightsWithDiamonds()
    {
        MainCity.Run(typeof(JobsPvpTests), nameof(ArenaLadder));
    }

    [Fact]
    public void ArenaHubEntersTheRingMatchShowingTheRingThePlayerHolds()
    {
        MainCity.Run(typeof(JobsPvpTests), nameof(RingMatch));
    }

    /// <summary>
    /// The energy "+" of the main city opens the stamina pack with the server's price and buys
    /// left; a buy brings the next price and one buy less.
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

        panel.ClosePanelImmediate();
        Assert.True(MainCity.StepUntil(() => agent.manualPanel == null || !agent.manualPanel.gameObject.activeSelf));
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

    /// <summary>
    /// The hub's ladder button opens the ladder with the player's grade, place, fights left and
    /// the players around; two bought fights cost their diamonds, a third is past the VIP's buys;
    /// the lineup shows the defence slots, a row's history button the fight history, and a
    /// challenge of a place above goes to the fight's start.
    /// </summary>
    static void ArenaLadder()
    {
        UIPanelArenaMain hub = OpenArenaHub();
        MainCity.Click(hub.botton_enterQualifying.gameObject);
        UIArenaGamePanel ladder = null;
        Assert.True(MainCity.StepUntil(() => (ladder = BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_ARENA_QUALITY) as UIArenaGamePanel) != null
            && ladder.m_danName.text == "Bronze"), "the ladder did not show the grade");
        Assert.Equal("5", ladder.m_rankLabel.text);
        Assert.Equal("4", ladder.m_remainTime.text);
        Assert.Equal(5, ladder.m_enemyGrid.Count);
        Assert.Equal("Dorn", ladder.m_enemyGrid.GetItem<UIRankFightInformation>(3).m_nameLabel.text);

        UIComfirmManager confirm = NGUIManager.instance.hintPanel.comfirmManager;
        foreach (string[] buy in new[] { new[] { "20", "5", "80" }, new[] { "40", "6", "40" } })
        {
            MainCity.Click(ladder.m_addTimeBtn.gameObject);
            Assert.True(MainCity.StepUntil(() => confirm.gameObject.activeSelf && confirm.mText.text.Contains(buy[0] + " diamonds")), "no price to confirm");
            MainCity.Click(confirm.mButton_OK.gameObject);
            Assert.True(MainCity.StepUntil(() => ladder.m_remainTime.text == buy[1] && !confirm.gameObject.activeSelf), "the bought fight did not show");
            Assert.Equal(int.Parse(buy[2]), GameData.instance.summoner.money.GetById(1));
        }
        MainCity.Click(ladder.m_addTimeBtn.gameObject);
        Assert.True(MainCity.StepUntil(() => confirm.gameObject.activeSelf && confirm.mText.text == ClientCodeMessage.GetText("arena_1_10")), "a buy past the VIP's was not refused");
        MainCity.Click(confirm.mButton_OK.gameObject);
        Assert.Equal(40, GameData.instance.summoner.money.GetById(1));

        MainCity.Click(ladder.m_dealTeamBtn.gameObject);
        UIArenaArrayPanel lineup = null;
        Assert.True(MainCity.StepUntil(() => (lineup = MainCity.Shown<UIArenaArrayPanel>("UIZhenYing")) != null && lineup.m_itemList[0].m_heroId == "101"), "the lineup did not show the hero");
        lineup.ClosePanel();

        MainCity.Click(ladder.m_enemyGrid.GetItem<UIRankFightInformation>(3).m_historyBtn.gameObject);
        UIRankFightHitoryPanel history = null;
        Assert.True(MainCity.StepUntil(() => (history = MainCity.Shown<UIRankFightHitoryPanel>("FightHistory")) != null && history.m_longGrid.Count == 2), "the fight history did not show");
        Assert.Equal("Dorn", history.m_longGrid.GetItem<UIRankHistoryOne>(0).m_nameLabel.text);
        Assert.Equal("2", history.m_longGrid.GetItem<UIRankHistoryOne>(0).m_upNum.text);
        history.ClosePanel();

        MainCity.Click(ladder.m_enemyGrid.GetItem<UIRankFightInformation>(3).m_toFightBtn.gameObject);
        Assert.True(MainCity.StepUntil(() => NGUIManager.instance.arenAgentNew.lastSummonerData != null && MainCity.Shown<RingStart>("RingStart") != null), "the challenge did not start");
        Assert.Equal("Dorn", NGUIManager.instance.arenAgentNew.lastSummonerData.name);
    }

    static UIPanelArenaMain OpenArenaHub()
    {
        UIPanelMainCity city = (UIPanelMainCity)BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_MAINCITY);
        MainCity.Click(city.GetIcon(SystemManager.SystemEnum.arena).button.gameObject);
        UIPanelArenaMain hub = null;
        Assert.True(MainCity.StepUntil(() => (hub = BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_ARENA_MAIN) as UIPanelArenaMain) != null
            && hub.label_canChallengeCount.text == "4"), "the arena hub did not open");
        return hub;
    }
}
