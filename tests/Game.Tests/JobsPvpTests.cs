using UnityEngine;
using Xunit;

/// <summary>
/// Stamina and PvP, each from the main city as the player reaches it, against the servers'
/// stand-in.
/// </summary>
[Collection("EngineLoop")]
public class JobsPvpTests
{
    [Fact]
    public void TheStaminaPackIsBoughtWithGoldAndUsedForEnergyAndALowCutBringsLittleEnergy()
    {
        // player.json's player (100 stamina at VIP 0, whose max is 120) whose stamina last changed
        // 17 min 40 s before the servers' 13:00 (energy.lastValueTime): two points (one each 6 min,
        // StaminaConfig.csv) are due at the login and the third at 13:00:20.
        string file = MainCity.PlayerFile("stamina", json => json.getJSONObject("energy").put("lastValueTime", GameServer.Clock.Millis(System.DateTime.Today.AddHours(13).AddSeconds(-(2 * 360 + 340)))));
        MainCity.RunWithPlayer(typeof(JobsPvpTests), nameof(Stamina), file, "13:00");
    }

    [Fact]
    public void ArenaLadderShowsTheGradeAndBuysFightsWithDiamonds()
    {
        MainCity.Run(typeof(JobsPvpTests), nameof(ArenaLadder));
    }

    [Fact]
    public void CrossArenaIconShowsTheRankingBuysAFightAndStartsOne()
    {
        MainCity.Run(typeof(JobsPvpTests), nameof(CrossArena));
    }

    [Fact]
    public void BrawlIconShowsTheDanAndOpponentsBuysAFightAndStartsOne()
    {
        MainCity.Run(typeof(JobsPvpTests), nameof(Brawl));
    }

    [Fact]
    public void LadderRankingButtonShowsEachBoardAndAFullCutBringsTheMostEnergy()
    {
        MainCity.RunAt(typeof(JobsPvpTests), nameof(Leaderboards), "18:30");
    }

    /// <summary>
    /// The city's war studio icon, then its cut-energy tile: the energy cutting opens.
    /// </summary>
    static UIPaneCutEnergy OpenCutEnergy(UIPanelMainCity city)
    {
        MainCity.Click(city.GetIcon(SystemManager.SystemEnum.warStudio).button.gameObject);
        UIActivityBossItem tile = null;
        Assert.True(MainCity.StepUntil(() => MainCity.Shown<UIWarStudioPanel>("WarStudioPanel") != null
            && (tile = MainCity.Shown<UIWarStudioPanel>("WarStudioPanel").GetUIActivityItem(WarStudioBossType.CutEnergy)) != null), "the war studio did not show the cut-energy tile");
        MainCity.Click(tile.attackButton.gameObject);
        UIPaneCutEnergy cut = null;
        Assert.True(MainCity.StepUntil(() => (cut = MainCity.Shown<UIPaneCutEnergy>("CutEnergyMain")) != null), "the energy cutting did not open");
        return cut;
    }

    [Fact]
    public void RingMatchBuysAChallengeTakesAnEmptyRingAndShowsItsHistory()
    {
        MainCity.Run(typeof(JobsPvpTests), nameof(RingMatch));
    }

    /// <summary>
    /// The city shows the two points the servers gave back since the stamina last changed, counts
    /// the third itself, and keeps it at the servers' next answer once their clock has it too.
    /// The energy "+" of the main city opens the stamina pack with the server's price and buys
    /// left; a buy pays the gold and brings the pack, the next price and one buy less; using the
    /// pack brings its 60 energy, which the city shows. At 13:00 the war studio's cut-energy tile
    /// opens the energy cutting, which names its next time window; a cut of a low score (100)
    /// brings the low score's 5 energy, and a second cut in the same window is refused.
    /// </summary>
    static void Stamina()
    {
        UIPanelMainCity city = (UIPanelMainCity)BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_MAINCITY);
        Assert.True(MainCity.StepUntil(() => city.label_energy.text == "102/120"), "the city did not show the points given back");
        Assert.True(MainCity.StepUntil(() => city.label_energy.text == "103/120", 30), "the city did not count the next point");
        // Game time runs ahead of the servers' clock in the tests: the next answer once it is past the point too.
        Assert.True(MainCity.StepUntil(() => ServerTimeSynch.GetServerTime() > System.DateTime.Today.AddHours(13).AddSeconds(21), 30), "the servers' clock did not pass the point");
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
        Assert.True(MainCity.StepUntil(() => RoleEnergyAgent.CurValue == 163), "the pack's energy did not come");
        Assert.True(MainCity.StepUntil(() => city.label_energy.text == "[7ed259]163[-]/120"), "the city did not show the energy");
        Assert.Equal(0, GameData.instance.summoner.bag.GetItemByID("30017"));

        panel.ClosePanelImmediate();
        Assert.True(MainCity.StepUntil(() => agent.manualPanel == null || !agent.manualPanel.gameObject.activeSelf));

        UIPaneCutEnergy cut = OpenCutEnergy(city);
        Assert.EndsWith("18:00-20:00", cut.m_time.text);
        Cut(cut, 1000000, "100", "5", 168);
        MainCity.Click(cut.m_start.gameObject);
        Assert.True(MainCity.StepUntil(() => Hinted(ClientCodeMessage.GetText("energy_cut_over"))), "a second cut in the window was not refused");
        Assert.Equal(168, RoleEnergyAgent.CurValue);
    }

    /// <summary>
    /// A cut: its start, swipes over the game of that length in all, the score and the energy the
    /// reward shows when the game ends, the energy after it; a tap closes the reward.
    /// </summary>
    static void Cut(UIPaneCutEnergy cut, int swipes, string score, string energy, int energyAfter)
    {
        MainCity.Click(cut.m_start.gameObject);
        Assert.True(MainCity.StepUntil(() => cut.m_game.m_drag.enabled), "the cutting did not start");
        for (int i = 0; i < 5; i++)
            UICamera.Notify(cut.m_game.m_drag.gameObject, "OnDrag", new Vector2(swipes / 5, 0));
        UIPaneCutEnergyReward reward = null;
        Assert.True(MainCity.StepUntil(() => (reward = MainCity.Shown<UIPaneCutEnergyReward>("CutEnergyReward")) != null
            && reward.m_score.text == score && reward.m_energy.text.EndsWith(energy), 25), "the cut's reward did not show");
        Assert.Equal(energyAfter, RoleEnergyAgent.CurValue);
        Assert.True(MainCity.StepUntil(() =>
        {
            MainCity.Click(reward.m_touch.gameObject);
            return MainCity.Shown<UIPaneCutEnergyReward>("CutEnergyReward") == null;
        }), "the reward did not close");
    }

    /// <summary>
    /// The hub's ring button opens the ring match with the challenges left and the ring held; a
    /// bought challenge costs its diamonds; a grade's list shows its rings, a protected one can't
    /// be challenged, an empty one is taken (a challenge less, the player's ring moves); the
    /// history lists the ring's battles and the player's ring shows its hero.
    /// </summary>
    static void RingMatch()
    {
        UIPanelArenaMain hub = OpenArenaHub();
        MainCity.Click(hub.botton_enterRing.gameObject);
        RingNewAgent agent = NGUIManager.instance.ringNewAgent;
        UIRingNewMainPanel ring = null;
        Assert.True(MainCity.StepUntil(() => (ring = MainCity.Shown<UIRingNewMainPanel>("UIRingNewMainPanel")) != null
            && agent.m_ringNewData.m_myRingData.m_ringNum == 7), "the ring match did not show the player's ring");
        Assert.Equal("3", ring.m_challengeTimeLabel.text);
        Assert.Equal(0, ring.m_myRingState.m_curState);

        UIComfirmManager confirm = NGUIManager.instance.hintPanel.comfirmManager;
        MainCity.Click(ring.m_buyTimeBtn.gameObject);
        Assert.True(MainCity.StepUntil(() => confirm.gameObject.activeSelf && confirm.mText.text.Contains("20 diamonds")), "no price to confirm");
        MainCity.Click(confirm.mButton_OK.gameObject);
        Assert.True(MainCity.StepUntil(() => ring.m_challengeTimeLabel.text == "4"), "the bought challenge did not show");
        Assert.Equal(80, GameData.instance.summoner.money.GetById(1));

        MainCity.Click(ring.m_ring1Btn.gameObject);
        UIRingNewListPanel list = null;
        Assert.True(MainCity.StepUntil(() => (list = MainCity.Shown<UIRingNewListPanel>("UIRingNewListPanel")) != null), "the grade's rings did not show");
        UIRingNewPlayerItem[] rows = list.m_playerItemGrid.GetComponentsInChildren<UIRingNewPlayerItem>();
        Assert.Equal(8, rows.Length);
        Assert.Equal("Arlo", rows[0].m_name.text);
        Assert.True(rows[6].m_selfPlayerObj.activeSelf);

        MainCity.Click(rows[0].m_itemBtn.gameObject);
        UIRingNewDetailPanel detail = null;
        Assert.True(MainCity.StepUntil(() => (detail = MainCity.Shown<UIRingNewDetailPanel>("UIRingNewDetailPanel")) != null && detail.m_playerName.text == "Arlo"), "the ring's holder did not show");
        Assert.Equal("Swordsman", detail.m_heroInfos[0].m_heroName.text);
        Assert.True(MainCity.StepUntil(() => !string.IsNullOrEmpty(detail.m_timeCut.lastTime.text)), "the ring's time left did not show");
        Assert.Matches(@"^\[7ed259\]\d+:\d\d:\d\d$", detail.m_timeCut.lastTime.text);
        MainCity.Click(detail.m_optState.gameObject);
        Assert.True(MainCity.StepUntil(() => Hinted(ClientCodeMessage.GetText("ring_protectIng"))), "a protected ring was challenged");
        detail.ClosePanel();

        MainCity.Click(rows[2].m_itemBtn.gameObject);
        Assert.True(MainCity.StepUntil(() => detail.gameObject.activeInHierarchy && agent.m_ringNewData.m_curSelectRingData.m_ringNum == 3), "the empty ring did not show");
        MainCity.Click(detail.m_optState.gameObject);
        Assert.True(MainCity.StepUntil(() => agent.m_ringNewData.m_myRingData.m_ringNum == 3 && ring.m_challengeTimeLabel.text == "3"), "the empty ring was not taken");
        Assert.True(MainCity.StepUntil(() => rows[2].m_selfPlayerObj.activeSelf && !rows[6].m_selfPlayerObj.activeSelf), "the list did not show the ring taken");
        detail.ClosePanel();
        list.ClosePanel();

        MainCity.Click(ring.m_historyBtn.gameObject);
        UIRingNewHistoryPanel history = null;
        Assert.True(MainCity.StepUntil(() => (history = MainCity.Shown<UIRingNewHistoryPanel>("UIRingNewHistoryPanel")) != null && history.m_groudHis.Count == 2), "the history did not show");
        Assert.Equal("Dorn", history.m_groudHis.GetItem<UIRingOneHistory>(0).m_nameLable.text);
        Assert.Equal("01:02:05", history.m_groudHis.GetItem<UIRingOneHistory>(0).m_haveTime.text);
        history.ClosePanel();

        MainCity.Click(ring.m_myRingBtn.gameObject);
        Assert.True(MainCity.StepUntil(() => detail.gameObject.activeInHierarchy && detail.m_playerName.text == GameData.instance.summoner.name), "the player's ring did not show");
        Assert.Equal("Swordsman", detail.m_heroInfos[0].m_heroName.text);
        Assert.Equal(1, detail.m_optState.m_curState);
    }

    /// <summary>
    /// The cross-server arena's icon opens its screen with the player's rank and score and the
    /// players ranked before; without fights a fight is refused, a bought fight costs its
    /// diamonds; the history lists the fights with their servers, and a fight goes to its start and
    /// its level, where the hero beats Cera; the score screen shows the score won, and the win's
    /// cross medals (the screen's and its shop's currency) come into the bag. Its tap leads back to
    /// the arena with the new score, whose ranking button shows it on the player's row of the board.
    /// </summary>
    static void CrossArena()
    {
        UIPanelMainCity city = (UIPanelMainCity)BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_MAINCITY);
        MainCity.Click(city.GetIcon(SystemManager.SystemEnum.CrossFight).button.gameObject);
        UIPanelCross cross = null;
        Assert.True(MainCity.StepUntil(() => (cross = MainCity.Shown<UIPanelCross>("CrossFight")) != null), "the cross-server arena did not open");
        Assert.Equal("4", cross.m_rankNum.text);
        Assert.Equal("1350", cross.m_scoreNum.text);
        Assert.Equal("0", cross.m_crossTime.text);
        Assert.Equal("Bryn", cross.m_rankGroup.GetItem<UICrossFightRank>(1).m_name.text);
        Assert.Equal("East 1", cross.m_rankGroup.GetItem<UICrossFightRank>(1).m_serveName.text);
        Assert.Equal(1, cross.m_rankGroup.GetItem<UICrossFightRank>(2).m_boolHasMan.m_curState);
        Assert.Equal(0, cross.m_rankGroup.GetItem<UICrossFightRank>(3).m_boolHasMan.m_curState);

        MainCity.Click(cross.m_fightBtn.gameObject);
        Assert.True(MainCity.StepUntil(() => Hinted(ClientCodeMessage.GetText("ring_noChallengeTimeTips"))), "a fight without fights left was not refused");

        UIComfirmManager confirm = NGUIManager.instance.hintPanel.comfirmManager;
        MainCity.Click(cross.m_buyBtn.gameObject);
        Assert.True(MainCity.StepUntil(() => confirm.gameObject.activeSelf && confirm.mText.text.Contains("20 diamonds")), "no price to confirm");
        MainCity.Click(confirm.mButton_OK.gameObject);
        Assert.True(MainCity.StepUntil(() => cross.m_crossTime.text == "1" && Hinted("One more fight bought.")), "the bought fight did not show");
        Assert.Equal(80, GameData.instance.summoner.money.GetById(1));

        MainCity.Click(cross.m_historyBtn.gameObject);
        UICrossRecordPanel history = null;
        Assert.True(MainCity.StepUntil(() => (history = MainCity.Shown<UICrossRecordPanel>("CrossFightHistory")) != null && history.m_group.Count == 2), "the history did not show");
        Assert.Equal("Dorn", history.m_group.GetItem<UIMobaRecordItem>(0).name.text);
        Assert.Equal("East 1", history.m_group.GetItem<UIMobaRecordItem>(0).serve.text);
        history.ClosePanel();

        int medals = GameData.instance.summoner.bag.GetItemByID("30226");
        MainCity.Click(cross.m_fightBtn.gameObject);
        RingStart start = null;
        Assert.True(MainCity.StepUntil(() => (start = MainCity.Shown<RingStart>("RingStart")) != null && start.m_nameLable.text == "Cera"), "the fight did not start");
        Assert.Equal("Local 2", start.m_serNameLable.text);
        Assert.True(MainCity.StepUntil(() => LevelLogicManage.instance.m_curlogic is LevelLogicCrossServerPvP && MainCity.Shown<UIGameArenaPanel>("game_ArenaNew") != null
            && MainThread.instance.roleManager.GetRoles().FindAll(r => r.m_team == IObject.Team.Enemy).Count == 1, 30), "the cross-server level did not load");
        RingScore score = null;
        Assert.True(MainCity.StepUntil(() => (score = MainCity.Shown<RingScore>("RingScore")) != null, 60), "the cross-server fight did not end");
        Assert.True(MainCity.StepUntil(() => score.mNum.GetComponent<UILabel>().text == "+30", 10), "the score won did not show");
        Assert.Equal(medals + 4, GameData.instance.summoner.bag.GetItemByID("30226"));

        Assert.True(MainCity.StepUntil(() =>
        {
            MainCity.Click(score.mBtnTouch.gameObject);
            return (cross = MainCity.Shown<UIPanelCross>("CrossFight")) != null && cross.m_scoreNum.text == "1380";
        }, 30), "the score did not lead back to the cross-server arena with the score won");
        MainCity.Click(cross.m_rankBtn.gameObject);
        UIRankingPanel boards = null;
        Assert.True(MainCity.StepUntil(() => (boards = BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_RANKING_QUALIFYING) as UIRankingPanel) != null
            && Rows(boards.m_crosspvpRanking, true).Length == 5), "the cross-server board did not show");
        Assert.Equal(GameData.instance.summoner.name + "(Local 1) 1380", Rows(boards.m_crosspvpRanking, true)[3]);
    }

    /// <summary>
    /// The brawl's icon opens its screen with the player's dan, score and rank and the opponents
    /// offered; without fights a fight is refused, a bought fight costs its diamonds; the records
    /// list the fights, and a fight goes to its start and its level, whose skill bar holds the heal
    /// (refused at full health), where the hero beats Arlo (first blood's sound; the kill's exp
    /// raises the hero to level 2, with the level-up's sound), heals and beats his crystal; the score screen shows the streak's score won, and the dan's win reward comes into
    /// the bag.
    /// </summary>
    static void Brawl()
    {
        UIPanelMainCity city = (UIPanelMainCity)BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_MAINCITY);
        MainCity.Click(city.GetIcon(SystemManager.SystemEnum.Moba).button.gameObject);
        UIMobaMain brawl = null;
        Assert.True(MainCity.StepUntil(() => (brawl = MainCity.Shown<UIMobaMain>(UIPanelName.UIMobaMain)) != null), "the brawl did not open");
        Assert.Equal("Bronze", brawl.m_stage.text);
        Assert.Equal("320", brawl.m_score.text);
        Assert.Equal("12", brawl.m_rank.text);
        Assert.Equal(3, brawl.m_fighters.Count);
        Assert.Equal("Bryn", brawl.m_fighters.GetItem<UIMobaMainItem>(1).name.text);

        MainCity.Click(brawl.m_fighters.GetItem<UIMobaMainItem>(0).btnFight.gameObject);
        Assert.True(MainCity.StepUntil(() => Hinted("You have no brawl fights left today.")), "a fight without fights left was not refused");

        UIComfirmManager confirm = NGUIManager.instance.hintPanel.comfirmManager;
        MainCity.Click(brawl.m_btnBuyCount.gameObject);
        Assert.True(MainCity.StepUntil(() => confirm.gameObject.activeSelf && confirm.mText.text.Contains("20 diamonds")), "no price to confirm");
        MainCity.Click(confirm.mButton_OK.gameObject);
        Assert.True(MainCity.StepUntil(() => brawl.m_fightCount.text == "[ffffff]1"), "the bought fight did not show");
        Assert.Equal(80, GameData.instance.summoner.money.GetById(1));

        MainCity.Click(brawl.m_btnRecord.gameObject);
        UIMobaRecord records = null;
        Assert.True(MainCity.StepUntil(() => (records = MainCity.Shown<UIMobaRecord>(UIPanelName.UIMobaRecord)) != null && records.m_group.Count == 2), "the records did not show");
        Assert.Equal("Dorn", records.m_group.GetItem<UIMobaRecordItem>(0).name.text);
        Assert.False(brawl.m_tipNewRecord.activeSelf);
        records.ClosePanel();

        int coins = GameData.instance.summoner.bag.GetItemByID("30225");
        MainCity.Click(brawl.m_fighters.GetItem<UIMobaMainItem>(0).btnFight.gameObject);
        Assert.True(MainCity.StepUntil(() => MainCity.Shown<RingStart>("RingStart") != null && NGUIManager.instance.mobaAgent.m_fightSummonerData != null), "the fight did not start");
        Assert.Equal("Arlo", NGUIManager.instance.mobaAgent.m_fightSummonerData.name);
        Assert.True(MainCity.StepUntil(() => LevelLogicManage.instance.m_curlogic is LevelLogicMoba && !MainThread.instance.roomManager.isChangeing, 30), "the brawl's level did not load");
        BaseRole hero = MainThread.instance.roleManager.battlePlayer;
        HUDNameBar nameBar = hero.m_hudBlood.GetComponent<HUDNameBar>();
        UIJiNengItem heal = NGUIManager.instance.battleAgent.JiNengPanel.jineng[5];
        Assert.Equal(UIJiNengItem.State.enable, heal.state);
        Assert.Equal("moba_huifu", heal.icon.spriteName);
        MainCity.Click(heal.useJiNeng.gameObject);
        Assert.True(MainCity.StepUntil(() => Hinted("Your health is full.")), "a heal at full health was not refused");
        Assert.True(MainCity.StepUntil(() => nameBar.m_bloodMoba.m_level.text == "2", 60), "killing Arlo did not raise the hero to level 2");
        Assert.True(nameBar.m_bloodMoba.m_bloodObject.activeInHierarchy, "the hero's moba bar is not shown");
        Assert.False(nameBar.m_bloodDefault.m_bloodObject.activeInHierarchy, "the default bar shows beside the moba bar");
        Assert.Contains(FMOD_StudioSystem.System.instances, i => i.path == "event:/moba/moba_first_blood");
        Assert.Contains(FMOD_StudioSystem.System.instances, i => i.path == "event:/moba/moba_level_up");
        Assert.True(MainCity.StepUntil(() => hero.getHpMul() < 1, 30), "the hero was not hurt");
        int recovered = hero.m_battleRecord.GetValue(RoleBattlerRecord.Record.HpRecoverValue);
        MainCity.Click(heal.useJiNeng.gameObject);
        Assert.True(MainCity.StepUntil(() => hero.m_battleRecord.GetValue(RoleBattlerRecord.Record.HpRecoverValue) > recovered, 5), "the heal did not restore health");
        RingScore score = null;
        Assert.True(MainCity.StepUntil(() => (score = MainCity.Shown<RingScore>("RingScore")) != null, 90), "the brawl did not end");
        Assert.True(MainCity.StepUntil(() => score.mNum.GetComponent<UILabel>().text == "+150", 10), "the score won did not show");
        Assert.Equal(coins + 15, GameData.instance.summoner.bag.GetItemByID("30225"));
    }

    /// <summary>
    /// The ladder's ranking button opens the leaderboards on the ladder's board: its players by
    /// place, the player's place and grade; each other tab shows its board: power, stars, level,
    /// brawl score, ring score, cross-server score and the guilds by level. At 18:30 the war
    /// studio's energy cutting, cut to its full score, brings the full score's 40 energy.
    /// </summary>
    static void Leaderboards()
    {
        UIPanelArenaMain hub = OpenArenaHub();
        MainCity.Click(hub.botton_enterQualifying.gameObject);
        UIArenaGamePanel ladder = null;
        Assert.True(MainCity.StepUntil(() => (ladder = BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_ARENA_QUALITY) as UIArenaGamePanel) != null
            && ladder.m_danName.text == "Bronze"), "the ladder did not open");
        MainCity.Click(ladder.m_rankBtn.gameObject);
        UIRankingPanel boards = null;
        Assert.True(MainCity.StepUntil(() => (boards = BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_RANKING_QUALIFYING) as UIRankingPanel) != null
            && boards.m_myRankNum.text == "5"), "the ladder's board did not show the player's place");
        Assert.Equal("Bronze", boards.m_myRankValue.text);
        Assert.Equal(new[] { "Arlo", "Bryn", "Cera", "Dorn", GameData.instance.summoner.name }, Rows(boards.m_arenaRanking));

        MainCity.Click(boards.m_ringRanking.m_rankingBtn.gameObject);
        Assert.True(MainCity.StepUntil(() => boards.m_myRankNum.text == "3" && Rows(boards.m_ringRanking).Length == 4), "the ring's board did not show");
        Assert.Equal("1500", boards.m_myRankValue.text);
        Assert.Equal(new[] { "Cera", "Arlo", GameData.instance.summoner.name, "Bryn" }, Rows(boards.m_ringRanking));

        string me = GameData.instance.summoner.name;
        foreach (var tab in new[] {
            (boards.m_prowerRanking, "5", "1200", new[] { "Arlo 2400", "Bryn 2100", "Cera 1900", "Dorn 1600", me + " 1200" }),
            (boards.m_mapStarsRanking, "5", "3", new[] { "Arlo 30", "Bryn 24", "Cera 12", "Dorn 6", me + " 3" }),
            (boards.m_levelRanking, "1", "10", new[] { me + " 10", "Arlo 5", "Bryn 4", "Cera 3", "Dorn 2" }),
            (boards.m_mobaRanking, "12", "320", new[] { "Arlo 610", "Bryn 480", me + " 320", "Cera 250" }),
            (boards.m_crosspvpRanking, "4", "", new[] { "Arlo(Local 2) 2400", "Bryn(East 1) 2200", "Cera(Local 2) 1900", me + "(Local 1) 1350", "Dorn(East 1) 1100" }),
            (boards.m_unionRanking, "", "", new[] { "Tigers 5", "Dragons 3", "Owls 1" }) })
        {
            MainCity.Click(tab.Item1.m_rankingBtn.gameObject);
            Assert.True(MainCity.StepUntil(() => boards.m_myRankNum.text == tab.Item2 && Rows(tab.Item1, true).Length == tab.Item4.Length), "a board did not show: " + tab.Item4[0]);
            Assert.Equal(tab.Item3, boards.m_myRankValue.text);
            Assert.Equal(tab.Item4, Rows(tab.Item1, true));
        }
        Assert.Equal("2", boards.m_unionRanking.m_rankingListObj.GetComponentInChildren<UIRankingItem>().m_countLabel.text);

        UIPanelMainCity city = (UIPanelMainCity)BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_MAINCITY);
        UIPaneCutEnergy cut = OpenCutEnergy(city);
        Assert.EndsWith("12:00-14:00", cut.m_time.text);
        Cut(cut, 100000000, "1000", "40", 140);
    }

    /// <summary>
    /// The names the board's rows show, with the value each shows after it.
    /// </summary>
    static string[] Rows(UIRankingPanel.UIRankingInfo board, bool values = false)
    {
        var names = new System.Collections.Generic.List<string>();
        foreach (UIRankingItem row in board.m_rankingListObj.GetComponentsInChildren<UIRankingItem>())
            names.Add(row.m_name.text + (!values ? "" : " " + (row.m_prowerLabel.gameObject.activeSelf ? row.m_prowerLabel.text : row.m_labelValue.text)));
        return names.ToArray();
    }

    /// <summary>
    /// Whether a hint or the confirm dialog shows the text.
    /// </summary>
    static bool Hinted(string text)
    {
        foreach (UILabel label in NGUIManager.instance.hintPanel.GetComponentsInChildren<UILabel>())
            if (label.text == text && label.gameObject.activeInHierarchy)
                return true;
        return false;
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
            && hub.label_canChallengeCount.text == "4"), "the arena hub did not show the ladder fights left");
        Assert.Equal("3", hub.label_canRingCount.text);
        Assert.Equal("0", hub.label_canCross.text);
        return hub;
    }
}
