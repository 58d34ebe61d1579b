using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The campaign and battle, each from the main city as the player reaches a
/// level: the missions icon, the Wolf Den task's Go, the world map and the level's select screen,
/// against the servers' stand-in.
/// </summary>
[Collection("EngineLoop")]
public class JobsBattleTests
{
    [Fact]
    public void AMissionLeadsToWolfDenWhichIsWonForItsStarsAndRewards()
    {
        MainCity.Run(typeof(JobsBattleTests), nameof(WinWolfDen));
    }

    [Fact]
    public void TheSkillBarsProjectileHitsAndItsBuffEndsWhileTheWolvesChaseAndHowl()
    {
        MainCity.Run(typeof(JobsBattleTests), nameof(SkillsBuffsAndAI));
    }

    [Fact]
    public void ThePauseMenuStopsTheBattleAndLeavingEndsItWithoutARecord()
    {
        MainCity.Run(typeof(JobsBattleTests), nameof(PauseAndLeave));
    }

    [Fact]
    public void NightHuntIsLostAndTheFailScreenLeadsBackToTheCity()
    {
        MainCity.Run(typeof(JobsBattleTests), nameof(LoseNightHunt));
    }

    [Fact]
    public void ARingChallengeIsFoughtAgainstTheHoldersTeamAndWonForTheRing()
    {
        MainCity.Run(typeof(JobsBattleTests), nameof(RingFight));
    }

    [Fact]
    public void AnArenaChallengeIsFoughtOnTheArenaHudAndItsResultShowsTheDamage()
    {
        MainCity.Run(typeof(JobsBattleTests), nameof(ArenaFight));
    }

    /// <summary>
    /// The missions icon lists the tasks; the Wolf Den task's Go opens the world map, which opens
    /// the level's select screen once the city has loaded.
    /// </summary>
    internal static UIPanelLevelSelectNew OpenWolfDen()
    {
        Assert.True(MainCity.StepUntil(() => !MainThread.instance.roomManager.isChangeing, 30), "the city did not finish loading");
        UIPanelMainCity city = (UIPanelMainCity)BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_MAINCITY);
        MainCity.Click(city.GetIcon(SystemManager.SystemEnum.mission).button.gameObject);
        UIMissionNormalData task = null;
        Assert.True(MainCity.StepUntil(() => UIMissionNormal.instance != null && (task = UIMissionNormal.instance.GetComponentsInChildren<UIMissionNormalData>()
            .FirstOrDefault(t => t.missionName.text == "Clear the Wolf Den")) != null && task.button_go.gameObject.activeSelf), "the missions did not list the Wolf Den task");
        MainCity.Click(task.button_go.gameObject);
        UIPanelLevelSelectNew select = null;
        Assert.True(MainCity.StepUntil(() => (select = BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_LEVEL_SELECT_NEW) as UIPanelLevelSelectNew) != null
            && select.m_levelName.text == "Wolf Den"), "the task's Go did not open the level's select screen");
        Assert.NotNull(BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_MAP));
        return select;
    }

    /// <summary>
    /// The level's select screen with another of the node's levels chosen by a tap on its item.
    /// </summary>
    internal static void Choose(UIPanelLevelSelectNew select, string levelName)
    {
        UILevelSelectItem item = Enumerable.Range(0, select.m_group.Count).Select(i => select.m_group.GetItem<UILevelSelectItem>(i)).First(i => i.name.text == levelName);
        MainCity.Click(item.gameObject);
        Assert.True(MainCity.StepUntil(() => select.m_levelName.text == levelName), "the level was not selected");
    }

    /// <summary>
    /// The enter button: the level loads with its battle HUD and its wave.
    /// </summary>
    static List<BaseRole> Enter(UIPanelLevelSelectNew select, int monsters)
    {
        MainCity.Click(select.m_btnEnter.gameObject);
        Assert.True(MainCity.StepUntil(() => UIGameLevelPanel.instance != null && UIGameLevelPanel.instance.gameObject.activeInHierarchy
            && !MainThread.instance.roomManager.isChangeing && Enemies().Count == monsters, 30), "the level did not load with its wave");
        return Enemies();
    }

    static List<BaseRole> Enemies()
    {
        return MainThread.instance.roleManager.GetRoles().Where(r => r.m_team == IObject.Team.Enemy && r.transform != null).ToList();
    }

    static bool BackInCity()
    {
        return LevelLogicManage.instance.IsMainCity() && !MainThread.instance.roomManager.isChangeing && BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_MAINCITY) != null;
    }

    /// <summary>
    /// A hint now on screen with that text.
    /// </summary>
    internal static bool Hint(string text)
    {
        return NGUIManager.instance.hintPanel.GetComponentsInChildren<UILabel>().Any(l => l.text == text);
    }

    /// <summary>
    /// Two levels in one session: Forest Path, then Wolf Den (6 stamina each, paid on
    /// entry), each loads its wave of three; the hero fights it on its own and wins. The server's
    /// answer (3 stars, the level's gold, exp and ore) shows on the score screen and is kept in the
    /// player's record, money, exp and bag; a card of the flip is won, and the flip leads back to
    /// the city.
    /// </summary>
    static void WinWolfDen()
    {
        SummonerDataMe summoner = GameData.instance.summoner;
        int gold = summoner.money.GetById(0);
        int ore = summoner.bag.GetItemByID("41003");
        int powder = summoner.bag.GetItemByID("41001");
        long exp = summoner.exp;
        UIPanelLevelSelectNew select = OpenWolfDen();
        Choose(select, "Forest Path");
        Win(select, 100, 1, "41003", ore + 1 + 1);
        Assert.Equal(exp + 20, (long)summoner.exp);

        select = OpenWolfDen();
        Assert.Equal("6", select.m_energy.text);
        Assert.Null(summoner.battleRecord.GetRecord("10102"));
        Win(select, 150, 1, "41001", powder + 2);
        Assert.Equal(3, (int)summoner.battleRecord.GetRecord("10102").star);
        Assert.Equal(gold + 100 + 150, summoner.money.GetById(0));
        Assert.Equal(ore + 1 + 1 + 2, summoner.bag.GetItemByID("41003"));
        Assert.Equal(exp + 20 + 30, (long)summoner.exp);
    }

    /// <summary>
    /// The names of the drop rows the score screen shows.
    /// </summary>
    internal static string[] Drops(UIPanelLevelScoreNew2 score)
    {
        return score.mGrid.GetComponentsInChildren<UIItemIcon>().Select(i => i.itemName.text).ToArray();
    }

    /// <summary>
    /// The selected level entered (its stamina paid) and won: its score screen shows the gold and
    /// the ore dropped; the card at place card is won (the item then held); the flip leads back to
    /// the city.
    /// </summary>
    static void Win(UIPanelLevelSelectNew select, int gold, int card, string item, int held)
    {
        int energy = RoleEnergyAgent.CurValue;
        Enter(select, 3);
        Assert.True(MainCity.StepUntil(() => RoleEnergyAgent.CurValue == energy - 6), "the level's stamina was not paid");
        UIPanelLevelScoreNew2 score = null;
        bool healed = false;
        Transform head = UIGameLevelPanel.instance.head.transform;
        Assert.True(MainCity.StepUntil(() =>
        {
            healed |= head.GetComponentsInChildren<UILabel>().Any(l => l.text.StartsWith("+"));
            return (score = MainCity.Shown<UIPanelLevelScoreNew2>("xinTongGuanJieSuan2")) != null;
        }, 60), "the level was not won");
        Assert.True(healed, "the picked-up life showed no heal");
        Assert.True(MainCity.StepUntil(() => !score.IsPlaying, 20));
        Assert.Equal(gold.ToString(), score.m_gold.text);
        Assert.Equal(new[] { "[61ef83]Copper Ore[-]" }, Drops(score));

        MainCity.Click(score.m_touchClose.gameObject);
        UIPanelLevelRewardNew flip = null;
        Assert.True(MainCity.StepUntil(() => (flip = MainCity.Shown<UIPanelLevelRewardNew>("xinTongGuanFanPai")) != null && flip.CanChooseCard(), 20), "the card flip did not come");
        MainCity.Click(flip.cards[card].m_button.gameObject);
        Assert.True(MainCity.StepUntil(() => flip.isChooseed && GameData.instance.summoner.bag.GetItemByID(item) == held), "the chosen card was not won");
        Assert.True(MainCity.StepUntil(() => flip.CanTouchClose() && !flip.m_clickTween.IsPlaying));
        MainCity.Click(flip.m_touchClose.gameObject);
        Assert.True(MainCity.StepUntil(BackInCity, 30), "the flip did not lead back to the city");
    }

    /// <summary>
    /// The wolves chase the hero and bite; the skill bar's first slot throws the Wind
    /// Blade, whose tip shows after the first cast (GuildSkill.csv) until a tap, and whose hit deals
    /// damage by the game's rules and sunders the wolf's armour (5 to 0); the hurt Wolf Leader's AI
    /// howls, which raises its attack by 10 for three seconds, and then it falls back.
    /// </summary>
    static void SkillsBuffsAndAI()
    {
        List<BaseRole> wolves = Enter(OpenWolfDen(), 3);
        Role hero = MainThread.instance.roleManager.battlePlayer;
        BaseRole leader = wolves.First(w => w.prototype.id == "202");
        float far = Vector3.Distance(leader.transform.position, hero.transform.position);
        Dictionary<BaseRole, float> armour = wolves.ToDictionary(w => w, w => w.m_attriAgent.GetRoleAttribute(2));

        UIJiNengItem slot = UIGameLevelPanel.instance.jinengTouch.jineng[0];
        MainCity.Click(slot.useJiNeng.gameObject);
        Assert.True(MainCity.StepUntil(() => HUDBigSpirit.s_curHudBigSprite != null && HUDBigSpirit.s_curHudBigSprite.gameObject.activeSelf
            && HUDBigSpirit.s_curHudBigSprite.m_middleTips.m_tipsLabel.text == "Wind Blade lowers the armour of those it cuts: strike them while it lasts."),
            "the Wind Blade's tip did not show");
        Input.Press(new Vector3(Screen.width / 2f, Screen.height / 2f, 0f));
        EngineLoop.Step();
        Input.Release();
        Assert.True(MainCity.StepUntil(() => HUDBigSpirit.s_curHudBigSprite == null || !HUDBigSpirit.s_curHudBigSprite.gameObject.activeSelf), "a tap did not close the tip");
        Assert.True(MainCity.StepUntil(() => wolves.Any(w => !w.isdeath && w.hp < w.max_hp && w.m_attriAgent.GetRoleAttribute(2) == Mathf.Max(0, armour[w] - 8)), 10),
            "the Wind Blade did not hit and sunder a wolf");
        Assert.True(MainCity.StepUntil(() => hero.hp < hero.max_hp && Vector3.Distance(leader.transform.position, hero.transform.position) < far - 2, 20),
            "the wolves did not chase and bite the hero");

        Assert.True(MainCity.StepUntil(() => leader.m_attriAgent.GetRoleAttribute(1) == 50, 20), "the hurt leader did not howl");
        Assert.True(MainCity.StepUntil(() => leader.m_attriAgent.GetRoleAttribute(1) == 40 || leader.isdeath, 10), "the howl did not end");
        Assert.False(leader.isdeath);
    }

    /// <summary>
    /// The battle HUD's auto-battle button tells when it opens; its leave button opens the
    /// pause menu, which stops the battle until continue; its joystick mode shows the move stick and
    /// the touch mode hides it again; leaving asks first (zhandou_3), and the answer ends the level
    /// as lost, back in the city with no record of it.
    /// </summary>
    static void PauseAndLeave()
    {
        Enter(OpenWolfDen(), 3);
        UIGameFuj fuj = UIGameLevelPanel.instance.fujiang;
        MainCity.Click(fuj.guaji.gameObject);
        Assert.True(MainCity.StepUntil(() => Hint("第6关可开启挂机功能")), "auto battle did not tell when it opens");
        Assert.False(AutoPlayManage.instance.IsAutoPlay());

        MainCity.Click(fuj.leave.gameObject);
        UIGameBattleSetting menu = null;
        Assert.True(MainCity.StepUntil(() => (menu = MainCity.Shown<UIGameBattleSetting>(typeof(UIGameBattleSetting).Name)) != null && MainTime.instance.IsGameStop()), "the pause menu did not stop the battle");
        MainCity.Click(menu.m_joystickModeBtn.gameObject);
        Assert.True(MainCity.StepUntil(() => !RoleInput.IsTouchInput && Joystick.instance != null && Joystick.instance.gameObject.activeInHierarchy), "the joystick did not show");
        MainCity.Click(menu.m_touchModeBtn.gameObject);
        Assert.True(RoleInput.IsTouchInput && !Joystick.instance.gameObject.activeSelf, "the joystick did not hide");
        MainCity.Click(menu.m_continueBtn.gameObject);
        Assert.True(MainCity.StepUntil(() => !MainTime.instance.IsGameStop() && MainCity.Shown<UIGameBattleSetting>(typeof(UIGameBattleSetting).Name) == null));

        MainCity.Click(fuj.leave.gameObject);
        Assert.True(MainCity.StepUntil(() => (menu = MainCity.Shown<UIGameBattleSetting>(typeof(UIGameBattleSetting).Name)) != null));
        MainCity.Click(menu.m_exitBtn.gameObject);
        UIComfirmManager confirm = NGUIManager.instance.hintPanel.comfirmManager;
        Assert.True(MainCity.StepUntil(() => confirm.gameObject.activeInHierarchy && confirm.mText.text == "Leave the battle? It will count as a loss."), "leaving did not ask first");
        MainCity.Click(confirm.mButton_OK.gameObject);
        Assert.True(MainCity.StepUntil(BackInCity, 30), "leaving did not lead back to the city");
        Assert.Null(GameData.instance.summoner.battleRecord.GetRecord("10102"));
    }

    /// <summary>
    /// A level lost: Night Hunt (60 stamina), chosen on the select screen, sends three night wolves
    /// the hero cannot beat; when it falls the fail screen shows two pieces of advice as
    /// FailMessage.csv names them (the souls the hero can link, then skills), and the skills advice leads back to the city, to the hero's skill tab, with
    /// no record of the level. The 40 stamina left can't pay Night Hunt again (energy_7), and
    /// nothing sent on the way, the lost battle's details among it, is left waiting for an answer.
    /// </summary>
    static void LoseNightHunt()
    {
        UIPanelLevelSelectNew select = OpenWolfDen();
        Choose(select, "Night Hunt");
        Assert.Equal("60", select.m_energy.text);
        Enter(select, 3);
        UIPanelLevelFailNew fail = null;
        Assert.True(MainCity.StepUntil(() => (fail = MainCity.Shown<UIPanelLevelFailNew>("xinTongGuanShiBai")) != null, 60), "the level was not lost");
        Assert.True(MainThread.instance.roleManager.battlePlayer.isdeath);
        Assert.Equal(40, RoleEnergyAgent.CurValue);
        Assert.Equal(new[] { "Link your heroes' souls.", "Upgrade your heroes' skills." },
            fail.m_grid.GetChildList().Where(t => t.gameObject.activeSelf).Select(t => t.GetComponentInChildren<UILabel>().text).OrderBy(t => t));
        MainCity.Click(fail.m_failMsgInfos[0].btnFailMsg.gameObject);
        UIHeroInfoPanel info = null;
        Assert.True(MainCity.StepUntil(() => BackInCity() && (info = BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_HERO_INFO_NEW) as UIHeroInfoPanel) != null, 30),
            "the skills advice did not lead back to the city's hero screen");
        Assert.True(MainCity.StepUntil(() => info.skillInfo.activeSelf), "the advice did not open the skill tab");
        Assert.Null(GameData.instance.summoner.battleRecord.GetRecord("10103"));
        MainCity.Click(info.back.gameObject);

        select = OpenWolfDen();
        Choose(select, "Night Hunt");
        MainCity.Click(select.m_btnEnter.gameObject);
        UIComfirmManager confirm = NGUIManager.instance.hintPanel.comfirmManager;
        Assert.True(MainCity.StepUntil(() => confirm.gameObject.activeInHierarchy && confirm.mText.text == "Not enough stamina to enter the level."), "too little stamina was not refused");
        MainCity.Click(confirm.mButton_Cancel.gameObject);
        Assert.True(MainCity.StepUntil(() => !confirm.gameObject.activeInHierarchy));
        Assert.True(LevelLogicManage.instance.IsMainCity() && !MainThread.instance.roomManager.isChangeing);
        Assert.Equal(40, RoleEnergyAgent.CurValue);
        Assert.True(MainCity.StepUntil(() => Singleton<LoadingMgr>.Instance.ListenNum == 0), "the lost battle's details were left waiting for an answer");
    }

    /// <summary>
    /// The ring fight: the arena icon, the hub's ring match, the first grade's rings, Bryn's
    /// ring 2 and its challenge (one of the three fights left) show both teams on the versus
    /// screen, then the ring level, where the hero beats Bryn's Swordsman; the score screen shows
    /// the 5 medals the server gave with the ring, and its tap leads back to the city.
    /// </summary>
    static void RingFight()
    {
        Assert.True(MainCity.StepUntil(() => !MainThread.instance.roomManager.isChangeing, 30));
        SummonerDataMe summoner = GameData.instance.summoner;
        int medals = summoner.bag.GetItemByID("30212");
        UIPanelMainCity city = (UIPanelMainCity)BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_MAINCITY);
        MainCity.Click(city.GetIcon(SystemManager.SystemEnum.arena).button.gameObject);
        UIPanelArenaMain hub = null;
        Assert.True(MainCity.StepUntil(() => (hub = BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_ARENA_MAIN) as UIPanelArenaMain) != null && hub.label_canRingCount.text == "3"));
        MainCity.Click(hub.botton_enterRing.gameObject);
        UIRingNewMainPanel main = null;
        Assert.True(MainCity.StepUntil(() => (main = MainCity.Shown<UIRingNewMainPanel>("UIRingNewMainPanel")) != null));
        MainCity.Click(main.m_ring1Btn.gameObject);
        UIRingNewPlayerItem bryn = null;
        Assert.True(MainCity.StepUntil(() => MainCity.Shown<UIRingNewListPanel>("UIRingNewListPanel") != null
            && (bryn = MainCity.Shown<UIRingNewListPanel>("UIRingNewListPanel").GetComponentsInChildren<UIRingNewPlayerItem>().FirstOrDefault(i => i.m_name.text == "Bryn")) != null),
            "the rings did not list Bryn's");
        MainCity.Click(bryn.m_itemBtn.gameObject);
        UIRingNewDetailPanel detail = null;
        Assert.True(MainCity.StepUntil(() => (detail = MainCity.Shown<UIRingNewDetailPanel>("UIRingNewDetailPanel")) != null && detail.m_playerName.text == "Bryn"));
        Assert.Equal("Swordsman", detail.m_heroInfos[0].m_heroName.text);

        MainCity.Click(detail.m_optState.gameObject);
        RingStart versus = null;
        Assert.True(MainCity.StepUntil(() => (versus = MainCity.Shown<RingStart>("RingStart")) != null), "the challenge did not start");
        Assert.Equal("Swordsman", versus.mRightHeros.GetItem<RingStartHeroItem>(0).name.text);
        Assert.True(MainCity.StepUntil(() => LevelLogicManage.instance.m_curlogic is LevelLogicRing && Enemies().Count == 1, 30), "the ring level did not load");

        RingScore score = null;
        Assert.True(MainCity.StepUntil(() => (score = MainCity.Shown<RingScore>("RingScore")) != null, 60), "the ring fight did not end");
        Assert.False(MainThread.instance.roleManager.battlePlayer.isdeath);
        Assert.Equal(medals + 5, summoner.bag.GetItemByID("30212"));
        Assert.True(MainCity.StepUntil(() =>
        {
            MainCity.Click(score.mBtnTouch.gameObject);
            return BackInCity();
        }, 30), "the score did not lead back to the city");
        RingNewDataInfo rings = NGUIManager.instance.ringNewAgent.m_ringNewData;
        Assert.True(MainCity.StepUntil(() => rings.m_myRingData.m_ringNum == 2 && rings.m_canPKTime == 2), "the won ring and the fight paid were not kept");
    }

    /// <summary>
    /// The arena fight: the hub's ladder lists Dorn (place 4) to challenge; the versus screen
    /// leads to the arena level with its own HUD (game_ArenaNew), where the hero beats Dorn; the
    /// score screen shows the win's honour the server gave, its data button the heroes' damage
    /// (UIOverPanel), and its tap leads back to the city.
    /// </summary>
    static void ArenaFight()
    {
        Assert.True(MainCity.StepUntil(() => !MainThread.instance.roomManager.isChangeing, 30));
        SummonerDataMe summoner = GameData.instance.summoner;
        int honour = summoner.arenaHonour;
        UIPanelMainCity city = (UIPanelMainCity)BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_MAINCITY);
        MainCity.Click(city.GetIcon(SystemManager.SystemEnum.arena).button.gameObject);
        UIPanelArenaMain hub = null;
        Assert.True(MainCity.StepUntil(() => (hub = BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_ARENA_MAIN) as UIPanelArenaMain) != null && hub.label_canChallengeCount.text == "4"));
        MainCity.Click(hub.botton_enterQualifying.gameObject);
        UIArenaGamePanel ladder = null;
        Assert.True(MainCity.StepUntil(() => (ladder = MainCity.Shown<UIArenaGamePanel>("arenaQuality")) != null && ladder.m_enemyGrid.Count > 3
            && ladder.m_enemyGrid.GetItem<UIRankFightInformation>(3).m_nameLabel.text == "Dorn"), "the ladder did not list Dorn");
        Assert.Equal("5", ladder.m_rankLabel.text);
        MainCity.Click(ladder.m_enemyGrid.GetItem<UIRankFightInformation>(3).m_toFightBtn.gameObject);

        Assert.True(MainCity.StepUntil(() => MainCity.Shown<RingStart>("RingStart") != null), "the challenge did not start");
        Assert.True(MainCity.StepUntil(() => LevelLogicManage.instance.m_curlogic is LevelLogicRodeo && MainCity.Shown<UIGameArenaPanel>("game_ArenaNew") != null
            && Enemies().Count == 1, 30), "the arena level did not load");
        RingScore score = null;
        Assert.True(MainCity.StepUntil(() => (score = MainCity.Shown<RingScore>("RingScore")) != null, 60), "the arena fight did not end");
        Assert.False(MainThread.instance.roleManager.battlePlayer.isdeath);
        Assert.Equal(honour + 20, summoner.arenaHonour);

        Assert.True(MainCity.StepUntil(() => score.m_btnData.gameObject.activeSelf, 20));
        MainCity.Click(score.m_btnData.gameObject);
        UIOverHurtPanel damage = null;
        Assert.True(MainCity.StepUntil(() => (damage = MainCity.Shown<UIOverHurtPanel>("UIOverPanel")) != null), "the damage table did not open");
        MainCity.Click(damage.closeButton.gameObject);
        Assert.True(MainCity.StepUntil(() => MainCity.Shown<UIOverHurtPanel>("UIOverPanel") == null), "the damage table did not close");
        Assert.True(MainCity.StepUntil(() =>
        {
            MainCity.Click(score.mBtnTouch.gameObject);
            return BackInCity();
        }, 30), "the score did not lead back to the city");
    }
}
