using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// The war studio's modes, each from the main city as the player reaches it, against
/// the servers' stand-in, through the mode's level to its result.
/// </summary>
[Collection("EngineLoop")]
public class JobsModesTests
{
    static void Tap(SystemManager.SystemEnum sys)
    {
        UIPanelMainCity city = (UIPanelMainCity)BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_MAINCITY);
        MainCity.Click(city.icons.First(i => i.sys == sys).button.gameObject);
    }

    [Fact]
    public void TheWarStudioRobsRunesAndEntersTheGoldBossStage()
    {
        MainCity.Run(typeof(JobsModesTests), nameof(WarStudio));
    }

    /// <summary>
    /// The warStudio icon opens the hub with a tile for each mode; the escaped boss's tile
    /// is refused below its level. The rune robbery tile, open at the player's level 10, shows its
    /// open sprite in place of a model and opens the robbery screen: a fight bought
    /// costs diamonds and adds one, a refresh brings other opponents; each of the two robbed, the end
    /// of the fight gives the reward of robbing him if it is won and leads back to the city and the
    /// robbery. The gold boss's tile lists
    /// its difficulties with the fights left; one with none left, and one above the player's
    /// level, are refused; the first enters the gold boss's stage, whose win shows the stage's gold
    /// and no drop row on the score screen, and the gold in the player's money; the card under the
    /// chosen place is won into the bag, and the flip leads back to the city.
    /// </summary>
    static void WarStudio()
    {
        Tap(SystemManager.SystemEnum.warStudio);
        UIWarStudioPanel hub = null;
        Assert.True(MainCity.StepUntil(() => (hub = MainCity.Shown<UIWarStudioPanel>("WarStudioPanel")) != null), "the hub did not open");
        for (int type = 1; type <= 9; type++)
            Assert.True(hub.GetUIActivityItem((WarStudioBossType)type).gameObject.activeSelf);
        Assert.Equal("Gold Boss", hub.GetUIActivityItem(WarStudioBossType.GoldBoss).bossItemTitleTxt.text);
        UISprite runeSprite = hub.GetUIActivityItem(WarStudioBossType.RuneBoss).noModelSprite;
        Assert.True(runeSprite.gameObject.activeSelf && runeSprite.spriteName == "ui_zhanzhengxueyuan_fuwen", "the rune robbery tile does not show its open sprite");
        MainCity.Click(hub.GetUIActivityItem(WarStudioBossType.EscapedBoss).attackButton.gameObject);
        Assert.True(MainCity.StepUntil(() => MainCity.Hinted("Escaped Boss需要等级30,等级不足!")), "the escaped boss was not refused");

        MainCity.Click(hub.GetUIActivityItem(WarStudioBossType.RuneBoss).attackButton.gameObject);
        UIWarStudioRuneInfosPanel robbery = null;
        Assert.True(MainCity.StepUntil(() => (robbery = MainCity.Shown<UIWarStudioRuneInfosPanel>("WarStudioRuneInfosPanel")) != null), "the robbery did not open");
        Assert.Equal("1/3", robbery.leftCountLabel.text);
        Assert.Equal(new[] { "Alice Lv.12 3200", "Carol Lv.15 4100" }, robbery.opGroup.m_itemExList.Select(i => i.GetComponentInChildren<UILabel>().text));
        int diamonds = GameData.instance.summoner.money.GetById(Money.RMB);
        MainCity.Click(robbery.btnBuyCount.gameObject);
        Assert.True(MainCity.StepUntil(() => robbery.leftCountLabel.text == "2/3" && MainCity.Hinted("One more robbery bought.")), "no fight was bought");
        Assert.True(MainCity.StepUntil(() => GameData.instance.summoner.money.GetById(Money.RMB) == diamonds - 20));
        Assert.False(robbery.btnBuyCount.isEnabled);
        MainCity.Click(robbery.btnRefresh.gameObject);
        Assert.True(MainCity.StepUntil(() => robbery.opGroup.m_itemExList[0].GetComponentInChildren<UILabel>().text == "Bob Lv.8 1500"), "the opponents were not refreshed");
        Rob(robbery, 0, "60101", "Rune Dust", 3);
        Assert.True(MainCity.StepUntil(() => (robbery = MainCity.Shown<UIWarStudioRuneInfosPanel>("WarStudioRuneInfosPanel")) != null), "the robbery did not open again");
        Assert.Equal("Dave Lv.6 900", robbery.opGroup.m_itemExList[1].GetComponentInChildren<UILabel>().text);
        Rob(robbery, 1, "41003", "Copper Ore", 2);
        Tap(SystemManager.SystemEnum.warStudio);
        Assert.True(MainCity.StepUntil(() => (hub = MainCity.Shown<UIWarStudioPanel>("WarStudioPanel")) != null), "the hub did not open again");

        MainCity.Click(hub.GetUIActivityItem(WarStudioBossType.GoldBoss).attackButton.gameObject);
        UIWarStudioChooseDifficultyPanel choice = null;
        Assert.True(MainCity.StepUntil(() => (choice = MainCity.Shown<UIWarStudioChooseDifficultyPanel>("WarStudioChooseDifficultyPanel")) != null), "the difficulties did not open");
        WarStudioDifficultyItem[] items = choice.grid.GetComponentsInChildren<WarStudioDifficultyItem>();
        Assert.Equal(new[] { "[00ff00]2[-]/2", "[ff0000]0[-]/2" }, items.Take(2).Select(i => i.count.text));
        Assert.Equal("Gold Vault", items[0].name.text);
        Assert.True(items[2].objLock.activeSelf);
        MainCity.Click(items[1].doneButton.gameObject);
        Assert.True(MainCity.StepUntil(() => MainCity.Hinted("No challenges are left today.")), "the spent difficulty was not refused");
        MainCity.Click(items[2].doneButton.gameObject);
        Assert.True(MainCity.StepUntil(() => MainCity.Hinted("20级开启【Gold Vault (Hard)】")), "the locked difficulty was not refused");
        int gold = GameData.instance.summoner.money.GetById(Money.GOLD);
        MainCity.Click(items[0].doneButton.gameObject);
        Assert.True(MainCity.StepUntil(() => LevelLogicManage.instance.m_curlogic is LevelLogicBossGoldOrEscaped, 20), "the gold boss's stage was not entered");
        Assert.Equal("play_jinbi_1", LevelLogicManage.instance.GetMapLevelInfo().levelId);
        UIPanelLevelScoreNew2 score = null;
        Assert.True(MainCity.StepUntil(() => (score = MainCity.Shown<UIPanelLevelScoreNew2>("xinTongGuanJieSuan2")) != null && !score.IsPlaying, 90), "the gold boss was not beaten");
        Assert.Equal("500", score.m_gold.text);
        Assert.Empty(JobsBattleTests.Drops(score));
        Assert.Equal(gold + 500, GameData.instance.summoner.money.GetById(Money.GOLD));
        MainCity.Click(score.m_touchClose.gameObject);
        UIPanelLevelRewardNew flip = null;
        Assert.True(MainCity.StepUntil(() => (flip = MainCity.Shown<UIPanelLevelRewardNew>("xinTongGuanFanPai")) != null && flip.CanChooseCard(), 20), "the card flip did not come");
        int ore = GameData.instance.summoner.bag.GetItemByID("41002");
        MainCity.Click(flip.cards[0].m_button.gameObject);
        Assert.True(MainCity.StepUntil(() => flip.isChooseed && GameData.instance.summoner.bag.GetItemByID("41002") == ore + 2), "the chosen card was not won");
        Assert.True(MainCity.StepUntil(() =>
        {
            if (flip.CanTouchClose())
                MainCity.Click(flip.m_touchClose.gameObject);
            return LevelLogicManage.instance.IsMainCity() && !MainThread.instance.roomManager.isChangeing;
        }, 30), "the flip did not lead back to the city");
    }

    /// <summary>
    /// The opponent of that row robbed: the level shows its countdown (Room.csv: 90 seconds); the
    /// end of the fight gives the reward of robbing him if it is won (the same hero, two or more
    /// levels apart, so either end may come), and leads back to the city, where the robbery shows
    /// again.
    /// </summary>
    static void Rob(UIWarStudioRuneInfosPanel robbery, int row, string item, string name, int num)
    {
        int had = GameData.instance.summoner.bag.GetItemByID(item);
        MainCity.Click(robbery.opGroup.m_itemExList[row].gameObject);
        Assert.True(MainCity.StepUntil(() => MainCity.Shown<RingStart>("RingStart") != null), "the robbery did not start");
        Assert.True(MainCity.StepUntil(() => LevelLogicManage.instance.m_curlogic is LevelLogicBossRune, 30), "the robbery's level was not entered");
        Assert.True(MainCity.StepUntil(() => UIGameLevelPanel.instance != null && UIGameLevelPanel.instance.towerTime.offset.activeInHierarchy
            && UIGameLevelPanel.instance.towerTime.leftTime.text.StartsWith("01:")), "the robbery's countdown did not show");
        RingScore robbed = null;
        Assert.True(MainCity.StepUntil(() => (robbed = MainCity.Shown<RingScore>("RingScore")) != null, 90), "the robbery did not end");
        bool won = robbed.mRewardInfoTitleGO.activeSelf;
        if (won)
            Assert.Equal(new[] { name, "x" + num }, new[] { Regex.Replace(robbed.mArenaOverRewardItem.itemNameTxt.text, @"\[[0-9a-f-]*\]", ""), robbed.mArenaOverRewardItem.itemValueTxt.text });
        Assert.True(MainCity.StepUntil(() => GameData.instance.summoner.bag.GetItemByID(item) == had + (won ? num : 0)), "the robbery's reward was not given as shown");
        Assert.True(MainCity.StepUntil(() =>
        {
            MainCity.Click(robbed.mBtnTouch.gameObject);
            return LevelLogicManage.instance.IsMainCity() && !MainThread.instance.roomManager.isChangeing;
        }, 30), "the robbery did not lead back to the city");
    }

    [Fact]
    public void TheDemonTowerShowsTheFloorAndFatigueAndEntersTheFloor()
    {
        MainCity.Run(typeof(JobsModesTests), nameof(DemonTower));
    }

    /// <summary>
    /// The SuoYaoTa icon opens the war studio and the tower, which shows the floor reached
    /// and today's fatigue (75 of 100) with the team; start enters the floor's level. The floor won
    /// fills the fatigue, so the tower's end shows the floor passed and leads back to the city.
    /// </summary>
    static void DemonTower()
    {
        Tap(SystemManager.SystemEnum.SuoYaoTa);
        SuoYaoTaMain tower = null;
        Assert.True(MainCity.StepUntil(() => (tower = MainCity.Shown<SuoYaoTaMain>("SuoYaoTaMain")) != null), "the tower did not open");
        Assert.Equal("1", tower.m_levelNum.text);
        Assert.Equal("75%", tower.m_tiredNum.text);
        Assert.Equal(1, tower.m_btnState.m_curState);
        Assert.True(tower.m_heros[0].mHeroLogo.gameObject.activeSelf);
        Assert.False(tower.m_heros[1].mHeroLogo.gameObject.activeSelf);
        MainCity.Click(tower.m_startBtn.gameObject);
        Assert.True(MainCity.StepUntil(() => LevelLogicManage.instance.m_curlogic is LevelLogicSuoYaoTa, 20), "the floor was not entered");
        Assert.Equal("play_suoyaota_1", LevelLogicManage.instance.GetMapLevelInfo().levelId);
        SuoYaoTaEnd end = null;
        Assert.True(MainCity.StepUntil(() => (end = MainCity.Shown<SuoYaoTaEnd>("SuoYaoTaEnd")) != null, 90), "the floor was not won");
        Assert.Equal("1/3", end.m_progressLabel.text);
        Assert.Equal(2, NGUIManager.instance.suoYaoTaAgent.LayerNum);
        MainCity.Click(end.m_closeBtn.gameObject);
        Assert.True(MainCity.StepUntil(() => LevelLogicManage.instance.IsMainCity() && !MainThread.instance.roomManager.isChangeing, 30), "leaving did not lead back to the city");
    }

    [Fact]
    public void ATreasureHuntIsStartedWonAndClaimedAndTheRefreshesCostAndRunOut()
    {
        MainCity.Run(typeof(JobsModesTests), nameof(TreasureHunt));
    }

    /// <summary>
    /// The searchTreasure icon opens the hunt with one hunt left today (1/5) and its two
    /// tasks, the one done first; claiming it shows its reward and puts it in the bag. While hunts
    /// are left the free refresh brings new tasks and the next one costs its diamonds; one of the
    /// tasks it brings is gone to: its level is won, and back in the city the hunt shows the task
    /// done and no hunt left; its reward claimed, going to the other task and the next paid
    /// refresh are refused with no hunts left.
    /// </summary>
    static void TreasureHunt()
    {
        Tap(SystemManager.SystemEnum.searchTreasure);
        UIAdventurePanel hunt = null;
        Assert.True(MainCity.StepUntil(() => (hunt = MainCity.Shown<UIAdventurePanel>("UIAdventurePanel")) != null), "the hunt did not open");
        Assert.Equal("1/5", hunt.challengeNum.text);
        UIAdventureItemData[] rows = hunt.adventureDataItemList.Get<UIAdventureItemData>().ToArray();
        Assert.Equal(new[] { "Forest Path", "Forest Path (Hard)" }, rows.Select(r => r.guanQiaName.text));
        Assert.Equal(2, rows[0].buttonStateEx.m_curState);
        Assert.Equal(0, rows[1].buttonStateEx.m_curState);
        Claim(hunt, rows[0], "41001", 3, "51101", 2);
        Assert.True(MainCity.StepUntil(() => Rows(hunt).Length == 1 && Rows(hunt)[0].guanQiaName.text == "Forest Path (Hard)"), "the claimed task stayed");

        Assert.Equal(0, hunt.refreshStateEx.m_curState);
        MainCity.Click(hunt.button_refresh.gameObject);
        Assert.True(MainCity.StepUntil(() => hunt.refreshConsumeNum.text == "20" && Rows(hunt).Length == 2), "the hunt was not refreshed");
        Assert.Equal(new[] { "Forest Path", "Forest Path (Hard)" }, Rows(hunt).Select(r => r.guanQiaName.text).OrderBy(n => n));
        int diamonds = GameData.instance.summoner.money.GetById(Money.RMB);
        Assert.Equal(0, hunt.refreshStateEx.m_curState);
        MainCity.Click(hunt.button_refresh.gameObject);
        Assert.True(MainCity.StepUntil(() => Rows(hunt).Any(r => r.guanQiaName.text == "Wolf Den") && GameData.instance.summoner.money.GetById(Money.RMB) == diamonds - 20),
            "the paid refresh did not bring new tasks for its diamonds");
        Assert.Equal(new[] { "Forest Path", "Wolf Den" }, Rows(hunt).Select(r => r.guanQiaName.text).OrderBy(n => n));

        MainCity.Click(Rows(hunt).Single(r => r.guanQiaName.text == "Forest Path").button_go.gameObject);
        Assert.True(MainCity.StepUntil(() => LevelLogicManage.instance.GetMapLevelInfo().levelId == "10101" && !MainThread.instance.roomManager.isChangeing, 20), "the task's level was not entered");
        UIPanelLevelScoreNew2 score = null;
        Assert.True(MainCity.StepUntil(() => (score = MainCity.Shown<UIPanelLevelScoreNew2>("xinTongGuanJieSuan2")) != null && !score.IsPlaying, 60), "the task's level was not won");
        MainCity.Click(score.m_touchClose.gameObject);
        UIPanelLevelRewardNew flip = null;
        Assert.True(MainCity.StepUntil(() => (flip = MainCity.Shown<UIPanelLevelRewardNew>("xinTongGuanFanPai")) != null && flip.CanChooseCard(), 20), "the card flip did not come");
        MainCity.Click(flip.cards[0].m_button.gameObject);
        Assert.True(MainCity.StepUntil(() =>
        {
            if (flip.CanTouchClose())
                MainCity.Click(flip.m_touchClose.gameObject);
            return LevelLogicManage.instance.IsMainCity() && !MainThread.instance.roomManager.isChangeing;
        }, 30), "the flip did not lead back to the city");
        // The encounters met at the level's end are told first.
        UIPanelQiyuTongguanTip tip = null;
        Assert.True(MainCity.StepUntil(() => (tip = MainCity.Shown<UIPanelQiyuTongguanTip>("qiyuTongguanTip")) != null), "no encounter was told");
        Assert.True(MainCity.StepUntil(() => { UICamera.Notify(tip.gameObject, "OnPress", true); return !tip.gameObject.activeSelf; }, 20));
        // The hunt's task done is told with the win: the war studio's icon shows its badge.
        UIPanelMainCity city = (UIPanelMainCity)BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_MAINCITY);
        Assert.True(city.GetIcon(SystemManager.SystemEnum.warStudio).flag.gameObject.activeSelf, "the hunt's task done was not told");
        Tap(SystemManager.SystemEnum.searchTreasure);
        Assert.True(MainCity.StepUntil(() => (hunt = MainCity.Shown<UIAdventurePanel>("UIAdventurePanel")) != null), "the hunt did not open again");
        Assert.Equal("0/5", hunt.challengeNum.text);
        Assert.Equal("Forest Path", Rows(hunt)[0].guanQiaName.text);
        Assert.Equal(2, Rows(hunt)[0].buttonStateEx.m_curState);
        Claim(hunt, Rows(hunt)[0], "50101", 2, "41001", 2);
        Assert.True(MainCity.StepUntil(() => Rows(hunt).Length == 1 && Rows(hunt)[0].guanQiaName.text == "Wolf Den"), "the claimed task stayed");
        MainCity.Click(Rows(hunt)[0].button_go.gameObject);
        Assert.True(MainCity.StepUntil(() => MainCity.Hinted("No hunts are left today.")), "going with no hunt left was not refused");

        Assert.Equal(1, hunt.refreshStateEx.m_curState);
        MainCity.Click(hunt.button_noCanRefresh.gameObject);
        Assert.True(MainCity.StepUntil(() => MainCity.Hinted("今日无剩余次数，无法刷新")), "the paid refresh was not refused");
    }

    static UIAdventureItemData[] Rows(UIAdventurePanel hunt)
    {
        return hunt.adventureDataItemList.Get<UIAdventureItemData>().Where(r => r.gameObject.activeSelf).ToArray();
    }

    /// <summary>
    /// The done task's reward claimed: shown, and its reward and drop put in the bag.
    /// </summary>
    static void Claim(UIAdventurePanel hunt, UIAdventureItemData row, string reward, int rewards, string drop, int drops)
    {
        int had = GameData.instance.summoner.bag.GetItemByID(reward), dropped = GameData.instance.summoner.bag.GetItemByID(drop);
        MainCity.Click(row.button_getReward.gameObject);
        UIGetRewardTip tip = null;
        Assert.True(MainCity.StepUntil(() => (tip = MainCity.Shown<UIGetRewardTip>("getRewardTip")) != null), "the claim showed no reward");
        Assert.True(MainCity.StepUntil(() => GameData.instance.summoner.bag.GetItemByID(reward) == had + rewards && GameData.instance.summoner.bag.GetItemByID(drop) == dropped + drops),
            "the reward was not granted");
        tip.ClosePanel();
    }

    [Fact]
    public void TheRoadToGodhoodRefusesALockedTierAndEntersAnOpenOne()
    {
        MainCity.Run(typeof(JobsModesTests), nameof(RoadToGodhood));
    }

    /// <summary>
    /// The chaoShenZhiLu icon opens the war studio and the road's tiers, the first passed
    /// (selected, with its wave's rewards), the second open and the third locked. Starting the
    /// locked one and sweeping below the VIP level are refused; starting the second begins its run
    /// on the stand-in and enters its first wave's level; the wave won shows its reward, given into
    /// the bag, and leaving leads back to the city.
    /// </summary>
    static void RoadToGodhood()
    {
        Tap(SystemManager.SystemEnum.chaoShenZhiLu);
        CSZLMain road = null;
        Assert.True(MainCity.StepUntil(() => (road = MainCity.Shown<CSZLMain>("CSZLMain")) != null), "the road did not open");
        Assert.Equal(new[] { "Bronze Road", "Silver Road", "Golden Road" }, Enumerable.Range(0, road.m_hardGroup.Count).Select(i => road.m_hardGroup.GetItem<CSZLMainItem>(i).hard.text));
        Assert.Equal(new[] { (int)CSZLHardInfo.enState.passAndUnover, (int)CSZLHardInfo.enState.unpassAndUnover, (int)CSZLHardInfo.enState.locked },
            Enumerable.Range(0, 3).Select(i => road.m_hardGroup.GetItem<CSZLMainItem>(i).state.m_curState));
        Assert.Equal(0, road.m_hardGroup.GetSel());
        Assert.Equal(2, road.m_rewardGroup.Count);

        MainCity.Click(road.m_hardGroup.GetItem(2).gameObject);
        MainCity.Click(road.m_btnStart.gameObject);
        Assert.True(MainCity.StepUntil(() => MainCity.Hinted("通关上一难度解锁")), "the locked tier was not refused");
        MainCity.Click(road.m_hardGroup.GetItem(0).gameObject);
        MainCity.Click(road.m_btnSaodang.gameObject);
        Assert.True(MainCity.StepUntil(() => MainCity.Hinted("VIP1可扫荡")), "the sweep below its VIP level was not refused");
        MainCity.Click(road.m_hardGroup.GetItem(1).gameObject);
        MainCity.Click(road.m_btnStart.gameObject);
        Assert.True(MainCity.StepUntil(() => LevelLogicManage.instance.m_curlogic is LevelLogicChaoShenZhiLu, 20), "the run's level was not entered");
        Assert.Equal("play_cszl_1", LevelLogicManage.instance.GetMapLevelInfo().levelId);
        CSZLLevel hud = null;
        // The level's load casts a ray down each cell of its height grid (SolidityGrid.InitHeight), about 8 s here.
        Assert.True(MainCity.StepUntil(() => (hud = MainCity.Shown<CSZLLevel>("CSZLevel")) != null, 30), "the run's screen did not show");
        Assert.StartsWith("1-", hud.m_waveInfo.text);
        int powder = GameData.instance.summoner.bag.GetItemByID("41001");
        CSZLReward2 reward = null;
        Assert.True(MainCity.StepUntil(() => (reward = MainCity.Shown<CSZLReward2>("CSZLReward2")) != null, 60), "the first wave was not won");
        Assert.Equal("第1层", reward.m_lblWave.text);
        Assert.Equal(1, reward.m_rewardGroup.Count);
        Assert.True(MainCity.StepUntil(() => GameData.instance.summoner.bag.GetItemByID("41001") == powder + 2), "the wave's reward was not granted");
        MainCity.Click(reward.m_btnLeave.gameObject);
        Assert.True(MainCity.StepUntil(() => LevelLogicManage.instance.IsMainCity() && !MainThread.instance.roomManager.isChangeing, 30), "leaving did not lead back to the city");
    }

    [Fact]
    public void TheLittleDragonRanksBoostsAndIsFoughtTwiceTheRunTakingItsPlaceInTheRanking()
    {
        MainCity.Run(typeof(JobsModesTests), nameof(LittleDragon));
    }

    /// <summary>
    /// The smallDragon icon opens the war studio and the dragon's entry with the team and
    /// the fights left. The ranking lists the player's level band with his own place, and another
    /// band on its tab. A fight (below) with the dragon killed shows the player's new place, the
    /// first, and the damage done, and leaving leads back to the city. Opened again, the dragon
    /// shows a fight left and no boost (the one bought was spent), the ranking has the player
    /// first, and a second fight asks for the gold boost again.
    /// </summary>
    static void LittleDragon()
    {
        Tap(SystemManager.SystemEnum.smallDragon);
        UILittleDragonPanel dragon = null;
        Assert.True(MainCity.StepUntil(() => (dragon = MainCity.Shown<UILittleDragonPanel>("UILittleDragonPanel")) != null), "the dragon did not open");
        LittleDragonEntryPanel entry = dragon.entry_panel;
        Assert.Equal("2", entry.m_textTime.text);
        Assert.Equal("0%", entry.m_my_gold_buff.text);

        MainCity.Click(entry.goto_rank_button.gameObject);
        LittleDragonRankPanel rank = dragon.rank_panel;
        Assert.True(MainCity.StepUntil(() => rank.itemList.itemObjList.Count(o => o.activeSelf) == 2), "the ranking did not come");
        Assert.Equal(new[] { "Alice", "Player" }, rank.itemList.itemObjList.Select(o => o.GetComponent<UILittleDragonRankData>().playerName.text));
        Assert.Contains("第2名", rank.myselfRankData.rankDes_rank.text);
        MainCity.Click(rank.button_2.gameObject);
        Assert.True(MainCity.StepUntil(() => rank.itemList.itemObjList.Count(o => o.activeSelf) == 1), "the second band's ranking did not come");
        Assert.Equal("Carol", rank.itemList.itemObjList[0].GetComponent<UILittleDragonRankData>().playerName.text);
        MainCity.Click(rank.cancle_button.gameObject);
        Assert.True(MainCity.StepUntil(() => !rank.gameObject.activeSelf));

        Fight(dragon, true);
        Assert.Equal("100.00%", MainCity.Shown<UILittleDragonOverStatusPanel>("UILittleDragonOverStatusPanel").over_status.m_precent_text.text);
        Leave();

        Tap(SystemManager.SystemEnum.smallDragon);
        Assert.True(MainCity.StepUntil(() => (dragon = MainCity.Shown<UILittleDragonPanel>("UILittleDragonPanel")) != null), "the dragon did not open again");
        entry = dragon.entry_panel;
        Assert.Equal("1", entry.m_textTime.text);
        Assert.Equal("0%", entry.m_my_gold_buff.text);
        MainCity.Click(entry.goto_rank_button.gameObject);
        rank = dragon.rank_panel;
        Assert.True(MainCity.StepUntil(() => rank.itemList.itemObjList.Count(o => o.activeSelf) == 2
            && rank.itemList.itemObjList[0].GetComponent<UILittleDragonRankData>().playerName.text == "Player"), "the run did not take the first place of the ranking");
        Assert.Contains("第1名", rank.myselfRankData.rankDes_rank.text);
        MainCity.Click(rank.cancle_button.gameObject);
        Assert.True(MainCity.StepUntil(() => !rank.gameObject.activeSelf));
        Fight(dragon, false);
        Leave();
    }

    /// <summary>
    /// A fight with the dragon from its entry: the gold boost is asked for (the one bought for the
    /// last fight is spent) and paid in gold; the gem boost is refused without the diamonds (the
    /// first time); the team with empty places is asked about, and going on enters the dragon's
    /// level. The dragon killed sooner than the band's best run takes the first place, and the
    /// stages' rewards are given.
    /// </summary>
    static void Fight(UILittleDragonPanel dragon, bool tryGems)
    {
        LittleDragonEntryPanel entry = dragon.entry_panel;
        int gold = GameData.instance.summoner.money.GetById(Money.GOLD);
        MainCity.Click(entry.m_itemZhuangTai.gameObject);
        Assert.True(MainCity.StepUntil(() => dragon.add_buff_panel.gameObject.activeSelf), "the gold boost was not offered");
        MainCity.Click(dragon.add_buff_panel.gold_add_buff_stop_buttun.gameObject);
        Assert.True(MainCity.StepUntil(() => GameData.instance.summoner.money.GetById(Money.GOLD) == gold - 1000), "the gold boost was not paid");
        Assert.True(MainCity.StepUntil(() => dragon.add_gem_panel.gameObject.activeSelf), "the gem boost was not offered");
        if (tryGems)
        {
            MainCity.Click(dragon.add_gem_panel.gem_button.gameObject);
            Assert.True(MainCity.StepUntil(() => MainCity.Hinted("The gem boost needs 150 diamonds.")), "the gem boost was not refused");
        }

        MainCity.Click(dragon.add_gem_panel.m_to_fight_btn.gameObject);
        UIComfirmManager confirm = NGUIManager.instance.hintPanel.comfirmManager;
        Assert.True(MainCity.StepUntil(() => confirm.gameObject.activeInHierarchy), "the team was not asked about");
        Assert.Equal("您有未上阵英雄，是否需要添加出战英雄！", confirm.mText.text);
        MainCity.Click(confirm.mButton_Cancel.gameObject);
        Assert.True(MainCity.StepUntil(() => LevelLogicManage.instance.m_curlogic is LevelLogicBossSmallDragon, 20), "the dragon's level was not entered");
        Assert.Equal("play_xiaolong1", LevelLogicManage.instance.GetMapLevelInfo().levelId);
        int scales = GameData.instance.summoner.bag.GetItemByID("30223");
        UILittleDragonOverStatusPanel over = null;
        Assert.True(MainCity.StepUntil(() => (over = MainCity.Shown<UILittleDragonOverStatusPanel>("UILittleDragonOverStatusPanel")) != null, 120), "the dragon's fight did not end");
        Assert.Equal("1", over.over_status.my_rank_label.text);
        Assert.True(MainCity.StepUntil(() => GameData.instance.summoner.bag.GetItemByID("30223") == scales + 30), "the stages' rewards were not granted");
        Assert.True(MainCity.StepUntil(() => over.leave_room_button.enabled, 30), "leaving was not offered");
    }

    /// <summary>
    /// The dragon's result left: back to the city.
    /// </summary>
    static void Leave()
    {
        MainCity.Click(MainCity.Shown<UILittleDragonOverStatusPanel>("UILittleDragonOverStatusPanel").leave_room_button.gameObject);
        Assert.True(MainCity.StepUntil(() => LevelLogicManage.instance.IsMainCity() && !MainThread.instance.roomManager.isChangeing, 30), "leaving did not lead back to the city");
    }
}
