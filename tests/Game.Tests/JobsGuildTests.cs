using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The guild, guild war and team dungeon, each from the main city as the player reaches
/// it, against the servers' stand-in; and the guild war's rows on data the stand-in does not send.
/// </summary>
[Collection("EngineLoop")]
public class JobsGuildTests
{
    [Fact]
    public void GuildIconListsTheGuildsAndANewGuildPaysItsCostTakesDonationsSellsGoodsShowsItsMembersLogAndRankAndIsManagedByItsLeader()
    {
        // The servers' clock before 04:00, where the boss's day turns: the boss set for tomorrow
        // becomes today's.
        RunBefore(nameof(Guild), DayOfWeek.Saturday, 4, 18);
    }

    [Fact]
    public void GuildBossOfAJoinedGuildIsFoughtToItsDeathAndItsRewardsClaimed()
    {
        // The servers' clock before the boss's hours (GameGuild.csv: 20 to 22) on the Sunday after
        // the guild war's battle.
        RunBefore(nameof(GuildBoss), DayOfWeek.Sunday, 20, 12);
    }

    [Fact]
    public void GuildWarOfAJoinedGuildSetsATeamBeforeTheBattleAndTakesAnEnemyStrongholdInIt()
    {
        // The servers' clock 45 seconds before the week's battle (GameNoticeItems.csv's notice 11:
        // Saturdays at 20:00).
        RunBefore(nameof(GuildWar), DayOfWeek.Saturday, 20, 45);
    }

    [Fact]
    public void GuildWarOfAFoundedGuildHasItsLimitSetAndFiresInTheBattleByItsLeader()
    {
        RunBefore(nameof(FoundedGuildWar), DayOfWeek.Saturday, 20, 12);
    }

    /// <summary>
    /// Runs the scenario with the servers' clock the seconds before the hour of the next such day.
    /// </summary>
    static void RunBefore(string scenario, DayOfWeek day, int hour, int seconds)
    {
        DateTime now = DateTime.Now, at = now.Date.AddDays(((int)day - (int)now.DayOfWeek + 7) % 7).AddHours(hour);
        MainCity.RunAt(typeof(JobsGuildTests), scenario, (at < now ? at.AddDays(7) : at).AddSeconds(-seconds).ToString("s"));
    }

    [Fact]
    public void TeamDungeonIconListsTheDungeonsAndTeamsAndATeamJoinedLeftLedAndStartedEntersItsDungeon()
    {
        MainCity.Run(typeof(JobsGuildTests), nameof(TeamDungeon));
    }

    /// <summary>
    /// A row of the guild war's hero choice, on heroes the stand-in does not send: one counting down
    /// a dead hero's revival, given a living hero wounded and in another team, keeps that hero's
    /// health and state after the old revival's time has passed.
    /// </summary>
    [Fact]
    public void AHeroRowGivenALivingHeroStopsTheDeadHerosRevival()
    {
        EngineLoop.Reset();
        GWSelectHeroItem row = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("GWSelectHeroItem")).GetComponent<GWSelectHeroItem>();
        DateTime revived = ServerTimeSynch.GetServerTime().AddSeconds(1);
        long javaTicks = (long)(revived.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
        row.UpdateData(new GW.GWHeroInfo { heroid = "101", currentHp = 0, maxHp = 600, local = new GW.Local(), relivetime = javaTicks }, new GW.Local { id = 2 });
        Assert.Equal(GWSelectHeroItem.State.reliving, row.state);

        GW.GWHeroInfo living = new GW.GWHeroInfo { heroid = "102", currentHp = 300, maxHp = 600, local = new GW.Local { id = 1 }, teamid = 1 };
        row.UpdateData(living, new GW.Local { id = 2 });
        while (ServerTimeSynch.GetServerTime() < revived.AddSeconds(1))
        {
            EngineLoop.Step();
            System.Threading.Thread.Sleep(10);
        }
        // Two seconds of frames more, so the old count, which looks once a second, has looked since.
        EngineLoop.RunUntil(() => false, 60);
        Assert.Equal(GWSelectHeroItem.State.otherselected, row.state);
        Assert.Equal("300/600", row.transform.Find("hp").GetComponent<UILabel>().text);
        Assert.Equal(300, living.currentHp);
    }

    /// <summary>
    /// A row of the guild war's season progress, on a round whose start and time differ (the
    /// stand-in sends them equal): the current round, with no result yet and its time set, shows
    /// the start layout, its start (starTime) under the begin labels and its time under the pre
    /// labels.
    /// </summary>
    [Fact]
    public void ARoundAboutToStartShowsItsStartAsBeginAndItsTimeAsPre()
    {
        EngineLoop.Reset();
        GWBattleProgressItem row = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("GWBattleProgressItem")).GetComponent<GWBattleProgressItem>();
        DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc), begin = new DateTime(2026, 12, 19, 20, 0, 0, DateTimeKind.Local);
        GW.GWProgressData data = new GW.GWProgressData { current = 0, hasJoin = true };
        data.Results.Add(new GW.GWProgressData.Result("Tigers", GW.GWProgressData.Result.RT.Null,
            (long)(begin.ToUniversalTime() - epoch).TotalMilliseconds, (long)(begin.AddMinutes(30).ToUniversalTime() - epoch).TotalMilliseconds));
        row.UpdateData(data, 0);
        Assert.Equal(GWBattleProgressItem.State.starting, row.state);
        Assert.Equal("20:00", row.transform.Find("begin_hour").GetComponent<UILabel>().text);
        Assert.Equal("20:30", row.transform.Find("pre_hour").GetComponent<UILabel>().text);
    }

    /// <summary>
    /// The texts of the hints on the screen.
    /// </summary>
    static string[] Hints()
    {
        return NGUIManager.instance.hintPanel.hintManager.GetComponentsInChildren<UIHintTips>().Select(h => h.label.text).ToArray();
    }

    /// <summary>
    /// Without a guild the icon opens the guild list, its first page and the next one
    /// (union:rankLimit 2); a guild above the player's level refuses the application; a search
    /// by ID finds its guild; a new guild costs its diamonds and opens the guild's screen, where a
    /// gold donation (once a day; the VIP one refused below its VIP level) gives contribution that
    /// buys the guild shop's goods, whose members and log show its leader, and whose ranking lists
    /// the guilds by strength (the new one's the player's power, the ladder's 1200), the new one
    /// last, with its rules.
    /// </summary>
    static void Guild()
    {
        UIPanelMainCity city = (UIPanelMainCity)BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_MAINCITY);
        MainCity.Click(city.GetIcon(SystemManager.SystemEnum.guild).button.gameObject);
        GuildUIApply apply = null;
        Assert.True(MainCity.StepUntil(() => (apply = MainCity.Shown<GuildUIApply>("GuildApply")) != null && apply.m_group.Count == 3), "the guild list did not show its two pages");
        Assert.Equal("Tigers (ID:1002)", apply.m_group.GetItem<GuildUIApplyItem>(1).m_lbGuildName.text);
        Assert.Equal("Owls (ID:1003)", apply.m_group.GetItem<GuildUIApplyItem>(2).m_lbGuildName.text);

        MainCity.Click(apply.m_group.GetItem<GuildUIApplyItem>(1).m_btnApply.gameObject);
        Assert.Contains("等级不足", Hints());
        Assert.Empty(NGUIManager.instance.gameGuildAgent.m_RequestGuildList);

        apply.m_input.value = "1003";
        MainCity.Click(apply.m_btnSearch.gameObject);
        Assert.True(MainCity.StepUntil(() => apply.m_group.Count == 1 && apply.m_group.GetItem<GuildUIApplyItem>(0).m_lbGuildName.text == "Owls (ID:1003)"), "the search did not find its guild");

        int diamonds = GameData.instance.summoner.money.GetById(1);
        MainCity.Click(apply.m_btnCreate.gameObject);
        GuildUICreate create = null;
        Assert.True(MainCity.StepUntil(() => (create = MainCity.Shown<GuildUICreate>("GuildCreate")) != null));
        Assert.Equal("20", create.m_lblDiamondCost.text);
        create.m_input.value = "Wolves";
        MainCity.Click(create.m_btnCreate.gameObject);
        GuildUIMain main = null;
        Assert.True(MainCity.StepUntil(() => (main = MainCity.Shown<GuildUIMain>("GuildMain")) != null), "the new guild's screen did not open");
        Assert.Equal("Wolves", main.m_lbGuildName.text);
        Assert.Equal(diamonds - 20, GameData.instance.summoner.money.GetById(1));
        Assert.Null(MainCity.Shown<GuildUIApply>("GuildApply"));

        int gold = GameData.instance.summoner.money.GetById(0);
        MainCity.Click(main.m_group.GetItem<GuildUIMainItem>(0).m_btnEnter.gameObject);
        GuildUIGive give = null;
        Assert.True(MainCity.StepUntil(() => (give = MainCity.Shown<GuildUIGive>("GuildGive")) != null), "the donations did not open");
        MainCity.Click(give.m_btnGold.gameObject);
        Assert.True(MainCity.StepUntil(() => give.m_lbContributeNum.text == "个人贡献：[36dbfe]10"), "the gold donation gave no contribution");
        Assert.Equal(gold - 5000, GameData.instance.summoner.money.GetById(0));
        MainCity.Click(give.m_btnGold.gameObject);
        Assert.True(MainCity.StepUntil(() => Hints().Contains("You cannot donate this way again today.")), "a second gold donation was not refused");
        MainCity.Click(give.m_btnDiamond2.gameObject);
        Assert.True(MainCity.StepUntil(() => Hints().Contains("Your VIP level is too low for this donation.")), "the VIP donation was not refused for the VIP level");
        give.ClosePanel();
        MainCity.Click(main.m_group.GetItem<GuildUIMainItem>(1).m_btnEnter.gameObject);
        GuildUIShop shop = null;
        Assert.True(MainCity.StepUntil(() => (shop = MainCity.Shown<GuildUIShop>("GuildShop")) != null), "the guild shop did not open");
        int potions = UIGetItemNum.GetitemNum("50101");
        MainCity.Click(shop.m_group.GetItem<GuildUIShopItem>(0).m_btnBuy.gameObject);
        Assert.True(MainCity.StepUntil(() => UIGetItemNum.GetitemNum("50101") == potions + 1), "the goods bought did not come");
        Assert.Equal("可购买2次", shop.m_group.GetItem<GuildUIShopItem>(0).m_lbLeftTimes.text);
        Assert.Equal(0, NGUIManager.instance.gameGuildAgent.m_guildInfo.contribute);
        shop.ClosePanel();

        MainCity.Click(main.m_btnMember.gameObject);
        GuildUIMember members = null;
        Assert.True(MainCity.StepUntil(() => (members = MainCity.Shown<GuildUIMember>("GuildMember")) != null), "the members did not open");
        Assert.Equal("Player（会长）", members.m_page1.GetItem<GuildUIMemberOnlineItem>(0).m_lbName.text);

        MainCity.Click(main.m_btnLog.gameObject);
        GuildUIDailyRecord log = null;
        Assert.True(MainCity.StepUntil(() => (log = MainCity.Shown<GuildUIDailyRecord>("GuildDailyRecord")) != null), "the log did not open");
        Assert.Equal("[34e3c1]Player[ffffff]创建了公会\n", log.m_group.GetItem<GuildUIDailyItem>(1).m_lbContent.text);
        log.ClosePanel();

        MainCity.Click(main.m_btnRank.gameObject);
        GuildUIRank rank = null;
        Assert.True(MainCity.StepUntil(() => (rank = MainCity.Shown<GuildUIRank>("GuildRank")) != null), "the guild ranking did not open");
        Assert.Equal(new[] { "Tigers  (ID 1002)", "Dragons  (ID 1001)", "Owls  (ID 1003)", "Wolves  (ID 1004)" },
            Enumerable.Range(0, rank.m_group.Count).Select(i => rank.m_group.GetItem<GuildUIRankItem>(i).m_lbGuildName.text));
        Assert.Equal("9600", rank.m_group.GetItem<GuildUIRankItem>(0).m_lbGuildProsperity.text);
        Assert.Equal("1200", rank.m_group.GetItem<GuildUIRankItem>(3).m_lbGuildProsperity.text);
        Assert.Equal("3", rank.m_seasonNum.text);
        Assert.True(rank.m_group.GetItem<GuildUIRankItem>(3).m_rankBg.gameObject.activeSelf);
        MainCity.Click(rank.m_btnRule.gameObject);
        UIPanelDescEx rules = null;
        Assert.True(MainCity.StepUntil(() => (rules = MainCity.Shown<UIPanelDescEx>("UIPanelDescEx")) != null && rules.desText.Text.StartsWith("Guilds are ranked")), "the ranking's rules did not open");
        MainCity.Click(rules.button_close.gameObject);
        rank.ClosePanel();

        Manage(main);
    }

    /// <summary>
    /// The guild, the leader's part: the applications to the new guild, one agreed and one ignored;
    /// its notice and who may join set; the member who joined made a manager, then put out of the
    /// guild; tomorrow's boss chosen (the one above the guild's level refused), which is today's
    /// once the servers' clock passes 04:00 (before the boss's hours, its challenge not open yet);
    /// at last the guild broken up. Then the guild open to all whose leader has been away is
    /// joined, and its impeachment refused for the player's contribution below 100.
    /// </summary>
    static void Manage(GuildUIMain main)
    {
        MainCity.Click(main.m_btnManage.gameObject);
        GuildUIManage1 manage = null;
        Assert.True(MainCity.StepUntil(() => (manage = MainCity.Shown<GuildUIManage1>("GuildManage1")) != null), "the leader's manage panel did not open");
        MainCity.Click(manage.m_btnApply.gameObject);
        GuildUIApplyList applications = null;
        Assert.True(MainCity.StepUntil(() => (applications = MainCity.Shown<GuildUIApplyList>("GuildApplyList")) != null), "the applications did not open");
        Assert.Equal(new[] { "Frank", "Eve" }, Enumerable.Range(0, applications.m_group.Count).Select(i => applications.m_group.GetItem<GuildUIApplyListItem>(i).m_lblName.text));
        MainCity.Click(applications.m_group.GetItem<GuildUIApplyListItem>(1).m_btnAgree.gameObject);
        Assert.True(MainCity.StepUntil(() => applications.m_group.Count == 1), "the agreed application stayed");
        MainCity.Click(applications.m_group.GetItem<GuildUIApplyListItem>(0).m_btnIgnore.gameObject);
        Assert.True(MainCity.StepUntil(() => applications.m_lbEmptyDesc.gameObject.activeSelf), "the ignored application stayed");
        applications.ClosePanel();

        MainCity.Click(manage.m_btnDesc.gameObject);
        GuildUISetDesc notice = null;
        Assert.True(MainCity.StepUntil(() => (notice = MainCity.Shown<GuildUISetDesc>("GuildSetDesc")) != null), "the notice did not open");
        notice.m_lbInput.value = "Wolves hunt at night.";
        MainCity.Click(notice.m_btnModify.gameObject);
        Assert.True(MainCity.StepUntil(() => main.m_lbNotice.text == "Wolves hunt at night."), "the notice was not set");
        MainCity.Click(manage.m_btnSetting.gameObject);
        GuildUISetting setting = null;
        Assert.True(MainCity.StepUntil(() => (setting = MainCity.Shown<GuildUISetting>("GuildSetting")) != null), "who may join did not open");
        Assert.Equal("申请加入", setting.m_lbType.text);
        Assert.Equal("5", setting.m_lbLevel.text);
        MainCity.Click(setting.m_btnLType.gameObject);
        Assert.Equal("无需申请", setting.m_lbType.text);
        MainCity.Click(setting.m_btnOK.gameObject);
        Assert.True(MainCity.StepUntil(() => Hints().Contains("修改成功")), "who may join was not set");
        MainCity.Click(manage.m_btnClose.gameObject);

        MainCity.Click(main.m_btnMember.gameObject);
        GuildUIMember members = null;
        Assert.True(MainCity.StepUntil(() => (members = MainCity.Shown<GuildUIMember>("GuildMember")) != null && members.m_page1.Count == 2), "the new member was not listed");
        GuildUIMemberOnlineItem eve = Enumerable.Range(0, 2).Select(i => members.m_page1.GetItem<GuildUIMemberOnlineItem>(i)).Single(m => m.m_lbName.text.StartsWith("Eve"));
        GuildUIEditor editor = Edit(eve, 2);
        MainCity.Click(editor.m_group.GetItem<GuildUIEditorItem>(0).m_btnItem.gameObject);
        Confirm("你确定要提升【Eve】为管理吗？");
        Assert.True(MainCity.StepUntil(() => eve.m_lbName.text == "Eve（管理）"), "Eve was not made a manager");
        editor = Edit(eve, 3);
        Assert.Equal("踢出公会", editor.m_group.GetItem<GuildUIEditorItem>(2).m_lbBtnDesc.text);
        MainCity.Click(editor.m_group.GetItem<GuildUIEditorItem>(2).m_btnItem.gameObject);
        Confirm("你确定要移除成员【Eve】吗？");
        Assert.True(MainCity.StepUntil(() => members.m_page1.Count == 1), "Eve was not put out of the guild");
        members.ClosePanel();

        MainCity.Click(main.m_group.GetItem<GuildUIMainItem>(2).m_btnEnter.gameObject);
        GuildUIFuben bosses = null;
        Assert.True(MainCity.StepUntil(() => (bosses = MainCity.Shown<GuildUIFuben>("GuildFuben")) != null), "the guild's bosses did not open");
        Assert.Equal("会长没有把该BOSS设为目标", bosses.m_group.GetItem<GuildUIFubenItem>(0).m_lbState.text);
        Assert.Equal("[e23333]公会达到4级开启", bosses.m_group.GetItem<GuildUIFubenItem>(1).m_lbState.text);
        MainCity.Click(bosses.m_btnSetBoss.gameObject);
        GuildUISetBoss choice = null;
        Assert.True(MainCity.StepUntil(() => (choice = MainCity.Shown<GuildUISetBoss>("GuildSetBoss")) != null), "tomorrow's boss was not offered");
        MainCity.Click(choice.m_group.GetItem<GuildUISetBossItem>(1).m_btnSet.gameObject);
        MainCity.Click(choice.m_group.GetItem<GuildUISetBossItem>(0).m_btnSet.gameObject);
        Assert.Equal(1, choice.m_group.GetItem(0).m_curState);
        choice.ClosePanel();
        Assert.True(MainCity.StepUntil(() => Hints().Contains("成功设置公会BOSS")), "tomorrow's boss was not set");
        bosses.ClosePanel();
        Assert.True(MainCity.StepUntil(() => ServerTimeSynch.GetServerTime().Hour == 4, 40), "the servers' clock did not pass 04:00");
        MainCity.Click(main.m_group.GetItem<GuildUIMainItem>(2).m_btnEnter.gameObject);
        Assert.True(MainCity.StepUntil(() => (bosses = MainCity.Shown<GuildUIFuben>("GuildFuben")) != null && bosses.m_group.GetItem<GuildUIFubenItem>(0).m_btnChallenge.gameObject.activeSelf),
            "tomorrow's boss did not become today's");
        GuildUIFubenItem wolf = bosses.m_group.GetItem<GuildUIFubenItem>(0);
        Assert.Equal(1, wolf.m_btnChallenge.m_curState);
        Assert.False(wolf.m_lbState.gameObject.activeSelf);
        Assert.False(wolf.m_lbKillFaild.gameObject.activeSelf);
        bosses.ClosePanel();

        MainCity.Click(main.m_btnManage.gameObject);
        Assert.True(MainCity.StepUntil(() => (manage = MainCity.Shown<GuildUIManage1>("GuildManage1")) != null));
        MainCity.Click(manage.m_btnBreakGuild.gameObject);
        Confirm("Leave and break up the guild?");
        Assert.True(MainCity.StepUntil(() => MainCity.Shown<GuildUIMain>("GuildMain") == null && Hints().Contains("已退出Wolves公会")), "the guild was not broken up");
        Assert.Equal("", GameData.instance.summoner.guildName);
        MainCity.Click(((UIPanelMainCity)BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_MAINCITY)).GetIcon(SystemManager.SystemEnum.guild).button.gameObject);
        GuildUIApply apply = null;
        Assert.True(MainCity.StepUntil(() => (apply = MainCity.Shown<GuildUIApply>("GuildApply")) != null && apply.m_group.Count == 3), "without the guild the icon did not open the guild list");

        MainCity.Click(apply.m_group.GetItem<GuildUIApplyItem>(2).m_btnApplyNow.gameObject);
        Assert.True(MainCity.StepUntil(() => (main = MainCity.Shown<GuildUIMain>("GuildMain")) != null && main.m_lbGuildName.text == "Owls"), "the Owls were not joined");
        MainCity.Click(main.m_btnTanhe.gameObject);
        GuildUIStartTanhe impeach = null;
        Assert.True(MainCity.StepUntil(() => (impeach = MainCity.Shown<GuildUIStartTanhe>("GuildStartTanhe")) != null), "the impeachment did not open");
        MainCity.Click(impeach.m_btnStart.gameObject);
        Assert.True(MainCity.StepUntil(() => Hints().Contains("Your contribution is too low to start an impeachment.")), "the impeachment was not refused for the contribution");
    }

    /// <summary>
    /// The member's row edited: the editor with its buttons.
    /// </summary>
    static GuildUIEditor Edit(GuildUIMemberOnlineItem member, int buttons)
    {
        MainCity.Click(member.m_btnEdit.gameObject);
        GuildUIEditor editor = null;
        Assert.True(MainCity.StepUntil(() => (editor = MainCity.Shown<GuildUIEditor>("GuildEditor")) != null && editor.m_group.Count == buttons), "the member's editor did not open");
        return editor;
    }

    /// <summary>
    /// The confirmation with that text, agreed.
    /// </summary>
    static void Confirm(string text)
    {
        UIComfirmManager confirm = NGUIManager.instance.hintPanel.comfirmManager;
        Assert.True(MainCity.StepUntil(() => confirm.gameObject.activeInHierarchy && confirm.mText.text == text), "no confirmation: " + text);
        MainCity.Click(confirm.mButton_OK.gameObject);
    }

    /// <summary>
    /// The team dungeon's icon opens, through the war studio, the dungeons (the one above
    /// the player's level locked), the teams published on the team channel and the attempts left.
    /// Creating without a dungeon chosen, or joining a full team, is refused; a team with room is
    /// joined and left; a team led by the player and started (not full, so it asks) goes into its
    /// dungeon with its members' fighting data, its three goblins are beaten, and the win's gold, exp
    /// and drop (its Room.csv row's) show on the score screen and come into the player's money, exp
    /// and bag; a card of the flip is won into the bag, and the flip leads back to the city.
    /// </summary>
    static void TeamDungeon()
    {
        int gold = GameData.instance.summoner.money.GetById(0), ingots = GameData.instance.summoner.bag.GetItemByID("41002");
        long exp = GameData.instance.summoner.exp;
        UIPanelMainCity city = (UIPanelMainCity)BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_MAINCITY);
        MainCity.Click(city.GetIcon(SystemManager.SystemEnum.teamLevel).button.gameObject);
        UIPanelTeamInstance dungeons = null;
        Assert.True(MainCity.StepUntil(() => (dungeons = BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_TEAM_INSTANCE) as UIPanelTeamInstance) != null
            && dungeons.teamList.currentItemIndex == 2), "the team dungeons did not show the published teams");
        Assert.Equal("[7e94a5]今日剩余次数：[e8d49b]3/3", dungeons.m_lblAtackTime.text);
        TeamInstanceItem goblins = dungeons.instanceList.getGameObject(0).GetComponent<TeamInstanceItem>();
        Assert.Equal("Goblin Camp", goblins.m_lblInstanceName.text);
        Assert.False(dungeons.instanceList.getGameObject(1).GetComponent<TeamInstanceItem>().m_btnSelect.enabled);

        MainCity.Click(dungeons.m_btnCreate.gameObject);
        Assert.Contains("请选择副本", Hints());
        TeamInstanceMessageItem alice = dungeons.teamList.getGameObject(0).GetComponent<TeamInstanceMessageItem>();
        TeamInstanceMessageItem carol = dungeons.teamList.getGameObject(1).GetComponent<TeamInstanceMessageItem>();
        Assert.StartsWith("[u][34e3c1]Carol[/u]", carol.m_lblMessage.text);
        MainCity.Click(carol.m_btnJoin.gameObject);
        Assert.True(MainCity.StepUntil(() => Hints().Contains("This team is full.")), "the full team was not refused");

        MainCity.Click(alice.m_btnJoin.gameObject);
        UIPanelTeamInformation other = null;
        Assert.True(MainCity.StepUntil(() => (other = BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_JOIN_TEAM) as UIPanelTeamInformation) != null), "Alice's team did not show");
        MainCity.Click(other.m_btnJoinTeam.gameObject);
        UIPanelTeamInformation team = null;
        Assert.True(MainCity.StepUntil(() => (team = BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_TEAM_INFORMATION) as UIPanelTeamInformation) != null
            && team.teammateList.getGameObject(1).GetComponent<TeammateItem>().m_lblName.text == "Player"), "the joined team did not show the player");
        Assert.Equal("Alice", team.teammateList.getGameObject(0).GetComponent<TeammateItem>().m_lblName.text);
        MainCity.Click(team.m_btnLeave.gameObject);
        Assert.True(MainCity.StepUntil(() => BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_TEAM_INFORMATION) == null
            && (dungeons = BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_TEAM_INSTANCE) as UIPanelTeamInstance) != null), "leaving did not go back to the dungeons");

        MainCity.Click(dungeons.instanceList.getGameObject(0).GetComponent<TeamInstanceItem>().m_btnSelect.gameObject);
        MainCity.Click(dungeons.m_btnCreate.gameObject);
        Assert.True(MainCity.StepUntil(() => (team = BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_TEAM_INFORMATION) as UIPanelTeamInformation) != null
            && team.m_btnPublish.gameObject.activeSelf), "the new team did not show its captain's buttons");
        Assert.Equal("3/3", team.m_lblAtackTime.text);
        MainCity.Click(team.m_btnBegin.gameObject);
        UIComfirmManager confirm = NGUIManager.instance.hintPanel.comfirmManager;
        Assert.True(MainCity.StepUntil(() => confirm.gameObject.activeInHierarchy && confirm.mText.text == "Your team is not full. Enter the dungeon anyway?"));
        MainCity.Click(confirm.mButton_OK.gameObject);
        Assert.True(MainCity.StepUntil(() => TeamAgent.getTeammateList() != null && TeamAgent.getTeammateList().Count == 1
            && BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_TEAM_INFORMATION) == null), "the team did not go into its dungeon");
        Assert.Equal("Player", TeamAgent.getTeammateList()[0].name);

        Assert.True(MainCity.StepUntil(() => LevelLogicManage.instance.m_curlogic is LevelLogicFriendTeam && !MainThread.instance.roomManager.isChangeing
            && MainThread.instance.roleManager.GetRoles().Count(r => r.m_team == IObject.Team.Enemy) == 3, 30), "the dungeon did not load with its goblins");
        UIPanelLevelScoreNew2 score = null;
        Assert.True(MainCity.StepUntil(() => (score = MainCity.Shown<UIPanelLevelScoreNew2>("xinTongGuanJieSuan2")) != null && !score.IsPlaying, 60), "the dungeon was not won");
        MapLevelInfo room = LevelLogicManage.instance.GetMapLevelInfo();
        Assert.Equal("200", score.m_gold.text);
        Assert.Equal(room.rewardMoney.ToString(), score.m_gold.text);
        Assert.Equal(room.rewardExp, score.m_exValue.mScoreAdd);
        Assert.Equal(new[] { "[3fa9f5]Iron Ingot[-]" }, JobsBattleTests.Drops(score));
        Assert.Contains("41002", room.showDrop);
        Assert.Equal(gold + 200, GameData.instance.summoner.money.GetById(0));
        Assert.Equal(exp + 40, (long)GameData.instance.summoner.exp);
        Assert.Equal(ingots + 1, GameData.instance.summoner.bag.GetItemByID("41002"));

        MainCity.Click(score.m_touchClose.gameObject);
        UIPanelLevelRewardNew flip = null;
        Assert.True(MainCity.StepUntil(() => (flip = MainCity.Shown<UIPanelLevelRewardNew>("xinTongGuanFanPai")) != null && flip.CanChooseCard(), 20), "the card flip did not come");
        int ores = GameData.instance.summoner.bag.GetItemByID("41001");
        MainCity.Click(flip.cards[0].m_button.gameObject);
        Assert.True(MainCity.StepUntil(() => flip.isChooseed && GameData.instance.summoner.bag.GetItemByID("41001") == ores + 2), "the chosen card was not won");
        Assert.DoesNotContain(Hints(), h => h.Contains("没有配置"));
        Assert.True(MainCity.StepUntil(() => flip.CanTouchClose() && !flip.m_clickTween.IsPlaying));
        MainCity.Click(flip.m_touchClose.gameObject);
        Assert.True(MainCity.StepUntil(() => LevelLogicManage.instance.IsMainCity() && !MainThread.instance.roomManager.isChangeing, 30), "the flip did not lead back to the city");
    }

    /// <summary>
    /// The guild open to all joined from the guild icon's list: its screen.
    /// </summary>
    static GuildUIMain JoinDragons()
    {
        UIPanelMainCity city = (UIPanelMainCity)BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_MAINCITY);
        MainCity.Click(city.GetIcon(SystemManager.SystemEnum.guild).button.gameObject);
        GuildUIApply apply = null;
        Assert.True(MainCity.StepUntil(() => (apply = MainCity.Shown<GuildUIApply>("GuildApply")) != null && apply.m_group.Count == 3));
        MainCity.Click(apply.m_group.GetItem<GuildUIApplyItem>(0).m_btnApplyNow.gameObject);
        GuildUIMain main = null;
        Assert.True(MainCity.StepUntil(() => (main = MainCity.Shown<GuildUIMain>("GuildMain")) != null && main.m_lbGuildName.text == "Dragons"), "the guild open to all was not joined");
        return main;
    }

    /// <summary>
    /// The guild boss: in a guild open to all, joined, the impeachment of its leader,
    /// started by Bob, is agreed to (the votes 1/3, then 2/3). Before the boss's hours today's boss
    /// is not open; in them, with 30% of its life left, it is challenged from the guild's bosses:
    /// its level is entered and the boss killed; back in the city, with nothing left waiting for an
    /// answer, the challenge's contribution is shown and given, and the kill's rewards, the last
    /// shot's with them, are claimed into the bag.
    /// The guild war's map shows the week's battle won against the Tigers (120 to 90 points).
    /// </summary>
    static void GuildBoss()
    {
        GuildUIMain main = JoinDragons();
        MainCity.Click(main.m_btnTanhe.gameObject);
        GuildUIAgreeTanhe vote = null;
        Assert.True(MainCity.StepUntil(() => (vote = MainCity.Shown<GuildUIAgreeTanhe>("GuildAgreeTanhe")) != null), "the impeachment running did not open");
        Assert.Equal("弹劾发起人：[34e3c1]Bob", vote.m_lbStartPlayer.text);
        Assert.Equal("赞成弹劾人数：[f87266]1[ffffff]/3", vote.m_lbAgreeNum.text);
        MainCity.Click(vote.m_itemAgree.gameObject);
        Assert.True(MainCity.StepUntil(() => MainCity.Shown<GuildUIAgreeTanhe>("GuildAgreeTanhe") == null && Hints().Contains("已经赞成弹劾")), "the impeachment was not agreed to");
        MainCity.Click(main.m_btnTanhe.gameObject);
        Assert.True(MainCity.StepUntil(() => (vote = MainCity.Shown<GuildUIAgreeTanhe>("GuildAgreeTanhe")) != null && vote.m_lbAgreeNum.text == "赞成弹劾人数：[f87266]2[ffffff]/3"),
            "the vote was not counted");
        Assert.False(vote.m_itemAgree.gameObject.activeSelf);
        vote.ClosePanel();

        MainCity.Click(main.m_group.GetItem<GuildUIMainItem>(2).m_btnEnter.gameObject);
        GuildUIFuben bosses = null;
        Assert.True(MainCity.StepUntil(() => (bosses = MainCity.Shown<GuildUIFuben>("GuildFuben")) != null), "the guild's bosses did not open");
        GuildUIFubenItem wolf = bosses.m_group.GetItem<GuildUIFubenItem>(0);
        Assert.Equal(1, wolf.m_btnChallenge.m_curState);
        Assert.False(wolf.m_lbProgress.gameObject.activeSelf);
        MainCity.Click(wolf.m_btnChallenge.gameObject);
        Assert.Contains("This boss is not open yet.", Hints());
        Assert.True(MainCity.StepUntil(() => ServerTimeSynch.GetServerTime().Hour == 20, 30), "the boss's hours did not come");
        MainCity.Click(main.m_group.GetItem<GuildUIMainItem>(2).m_btnEnter.gameObject);
        Assert.True(MainCity.StepUntil(() => wolf.m_btnChallenge.m_curState == 0 && wolf.m_lbProgress.gameObject.activeSelf), "the boss did not open in its hours");
        Assert.Equal("30%", bosses.m_group.GetItem<GuildUIFubenItem>(0).m_lbProgress.text);
        MainCity.Click(bosses.m_group.GetItem<GuildUIFubenItem>(0).m_btnChallenge.gameObject);
        GuildUIChallenge challenge = null;
        Assert.True(MainCity.StepUntil(() => (challenge = MainCity.Shown<GuildUIChallenge>("GuildChallenge")) != null), "the challenge did not open");
        Assert.Equal("3/3", challenge.m_lbLeftTimes.text);
        Assert.Equal("Wolf Leader", challenge.m_lbBossName.text);
        MainCity.Click(challenge.m_btnChallenge.gameObject);
        Assert.True(MainCity.StepUntil(() => LevelLogicManage.instance.m_curlogic is LevelLogicGuildBoss, 20), "the boss's level was not entered");
        Assert.Equal("guild_boss_1", LevelLogicManage.instance.GetMapLevelInfo().levelId);

        GuildUIReward reward = null;
        Assert.True(MainCity.StepUntil(() => (reward = MainCity.Shown<GuildUIReward>("GuildReward")) != null && LevelLogicManage.instance.IsMainCity(), 90), "the boss was not killed and the challenge's reward not shown");
        Assert.Equal(new[] { "30221|20" }, reward.m_rewardList);
        Assert.True(MainCity.StepUntil(() => Singleton<LoadingMgr>.Instance.ListenNum == 0), "a request of the fight was left waiting for an answer");
        Assert.Equal(20, NGUIManager.instance.gameGuildAgent.m_guildInfo.contribute);
        MainCity.Click(reward.m_btnReward.gameObject);
        UIGetRewardTip tip = null;
        Assert.True(MainCity.StepUntil(() => (tip = MainCity.Shown<UIGetRewardTip>("getRewardTip")) != null), "the challenge's reward was not claimed");
        tip.ClosePanel();

        GuildUIFubenItem boss = (bosses = MainCity.Shown<GuildUIFuben>("GuildFuben")).m_group.GetItem<GuildUIFubenItem>(0);
        Assert.True(boss.m_sptKillIcon.gameObject.activeSelf);
        int ore = GameData.instance.summoner.bag.GetItemByID("41001"), copper = GameData.instance.summoner.bag.GetItemByID("41003"), ingots = GameData.instance.summoner.bag.GetItemByID("41002");
        MainCity.Click(boss.m_btnGetReward.gameObject);
        Assert.True(MainCity.StepUntil(() => (reward = MainCity.Shown<GuildUIReward>("GuildReward")) != null && reward.m_rewardList.Count == 3), "the kill's rewards were not shown");
        Assert.Equal(new[] { "41001|1", "41003|1", "41002|2" }, reward.m_rewardList);
        Assert.True(MainCity.StepUntil(() => GameData.instance.summoner.bag.GetItemByID("41001") == ore + 1 && GameData.instance.summoner.bag.GetItemByID("41003") == copper + 1
            && GameData.instance.summoner.bag.GetItemByID("41002") == ingots + 2), "the kill's rewards were not given");
        MainCity.Click(reward.m_btnReward.gameObject);
        Assert.True(MainCity.StepUntil(() => MainCity.Shown<UIGetRewardTip>("getRewardTip") != null && !boss.m_btnGetReward.gameObject.activeSelf), "the kill's rewards were claimed twice");
        MainCity.Shown<UIGetRewardTip>("getRewardTip").ClosePanel();
        MainCity.Shown<GuildUIFuben>("GuildFuben").ClosePanel();

        MainCity.Click(main.guildwarItem.m_btnEnter.gameObject);
        GWBattleMap map = null;
        Assert.True(MainCity.StepUntil(() => (map = MainCity.Shown<GWBattleMap>("GWBattleMap")) != null && map.state == GWBattleMap.State.Battled), "the war's map did not show the battle's result");
        GWGuildBattle[] guilds = map.GetComponentsInChildren<GWGuildBattle>();
        Assert.Equal(new[] { "Dragons", "Tigers" }, guilds.Select(g => g.transform.Find("guildName").GetComponent<UILabel>().text));
        Assert.Equal(new[] { GWGuildBattle.State.Win, GWGuildBattle.State.Lose }, guilds.Select(g => g.state));
    }

    /// <summary>
    /// A guild open to all is joined from the list, and its screen's guild war opens the
    /// war's map before the battle: the guild against the one it meets, its strongholds with their
    /// teams. A stronghold shows its teams; adding one without a hero is refused; a hero chosen
    /// makes the player's team, which the stronghold and the map then count, and which is edited
    /// to another hero; the war's record lists both guilds. When the battle starts the map shows
    /// it with the enemy's strongholds: one is attacked (a hero in a team is refused), its only
    /// team beaten in the war's level, and back on the map the stronghold is the guild's; the
    /// rankings list the guilds and the members by their points, with their power (the player's the
    /// ladder's 1200).
    /// </summary>
    static void GuildWar()
    {
        GuildUIMain main = JoinDragons();
        MainCity.Click(main.guildwarItem.m_btnEnter.gameObject);
        GWBattleMap map = null;
        Assert.True(MainCity.StepUntil(() => (map = MainCity.Shown<GWBattleMap>("GWBattleMap")) != null && map.state == GWBattleMap.State.Prepare), "the war's map did not open before the battle");
        UILabel[] guildNames = map.GetComponentsInChildren<GWGuildBattle>().Select(g => g.transform.Find("guildName").GetComponent<UILabel>()).ToArray();
        Assert.Equal(new[] { "Dragons", "Tigers" }, guildNames.Select(l => l.text));
        GWBattleLocal north = Stronghold(map, "SelfLocalItems0");
        UILabel northTeams = north.transform.Find("teamNum").GetComponent<UILabel>();
        Assert.Equal("1/3", northTeams.text);

        MainCity.Click(north.gameObject);
        GWStrongHold hold = null;
        Assert.True(MainCity.StepUntil(() => (hold = MainCity.Shown<GWStrongHold>("GWStrongHold")) != null && hold.storngData != null), "the stronghold did not open");
        Assert.Equal("Alice", hold.storngData.Teams[0].name);
        MainCity.Click(hold.transform.Find("addButton").gameObject);
        GWSelectBattleHero heroes = Heroes();
        GameObject sure = heroes.transform.Find("SureButton").gameObject;
        MainCity.Click(sure);
        Assert.Contains("Choose at least one hero.", Hints());

        MainCity.Click(heroes.GetComponentsInChildren<GWSelectHeroItem>()[0].gameObject);
        MainCity.Click(sure);
        Assert.True(MainCity.StepUntil(() => MainCity.Shown<GWSelectBattleHero>("GWSelectBattleHero") == null
            && hold.storngData.Teams.Count(t => t != null) == 2 && northTeams.text == "2/3"), "the player's team was not set at the stronghold");
        Assert.Equal("Player", hold.storngData.Teams.First(t => t != null && t.isSelf).name);

        // The team edited: the Mage in the Swordsman's place, who is then free to attack.
        SHTeamItem mine = hold.GetComponentsInChildren<SHTeamItem>().Single(t => t.state == SHTeamItem.State.Self);
        MainCity.Click(mine.transform.Find("editBtn").gameObject);
        heroes = Heroes();
        MainCity.Click(heroes.GetComponentsInChildren<GWSelectHeroItem>()[0].gameObject);
        MainCity.Click(heroes.GetComponentsInChildren<GWSelectHeroItem>()[1].gameObject);
        MainCity.Click(heroes.transform.Find("SureButton").gameObject);
        Assert.True(MainCity.StepUntil(() => MainCity.Shown<GWSelectBattleHero>("GWSelectBattleHero") == null
            && hold.storngData.Teams.First(t => t != null && t.isSelf).heros.SequenceEqual(new[] { "102" })), "the player's team was not edited");
        hold.ClosePanel();

        MainCity.Click(map.transform.Find("battleInfoButton").gameObject);
        GWBattleInfo record = null;
        Assert.True(MainCity.StepUntil(() => (record = MainCity.Shown<GWBattleInfo>("GWBattleInfo")) != null), "the war's record did not open");
        Assert.Contains("Player", record.GetComponentsInChildren<GWBattleMemberItem>().Select(m => m.transform.Find("name").GetComponent<UILabel>().text));
        record.ClosePanel();

        // The prepare's time runs out at the battle's start: the map asks again and shows the
        // battle, with the enemy's strongholds.
        Assert.True(MainCity.StepUntil(() => map.state == GWBattleMap.State.Battling, 90), "the war did not go into battle");
        GWBattleLocal south = Stronghold(map, "EnemyLocalItems1");
        UILabel southTeams = south.transform.Find("teamNum").GetComponent<UILabel>();
        Assert.Equal("1/3", southTeams.text);
        MainCity.Click(south.gameObject);
        Assert.True(MainCity.StepUntil(() => (hold = MainCity.Shown<GWStrongHold>("GWStrongHold")) != null && hold.storngData != null && !hold.storngData.currentSelf), "the enemy's stronghold did not open");
        SHTeamItem gus = hold.GetComponentsInChildren<SHTeamItem>().Single(t => t.state == SHTeamItem.State.Red);
        MainCity.Click(gus.transform.Find("attackBtn").gameObject);
        heroes = Heroes();
        MainCity.Click(heroes.GetComponentsInChildren<GWSelectHeroItem>()[1].gameObject);
        Assert.Contains("This hero is already in another team.", Hints());
        MainCity.Click(heroes.GetComponentsInChildren<GWSelectHeroItem>()[0].gameObject);
        MainCity.Click(heroes.transform.Find("SureButton").gameObject);
        Assert.True(MainCity.StepUntil(() => LevelLogicManage.instance.m_curlogic is LevelLogicGuildWar && !MainThread.instance.roomManager.isChangeing, 30), "the war's level was not entered");
        Assert.Equal("play_unionWar", LevelLogicManage.instance.GetMapLevelInfo().levelId);
        Assert.True(MainCity.StepUntil(() => MainCity.Shown<UIPanelLevelWin>("xinTongShengLi") != null, 90), "the enemy's team was not beaten");
        Assert.True(MainCity.StepUntil(() => LevelLogicManage.instance.IsMainCity() && (map = MainCity.Shown<GWBattleMap>("GWBattleMap")) != null
            && map.state == GWBattleMap.State.Battling, 60), "the fight did not lead back to the war's map");
        south = Stronghold(map, "EnemyLocalItems1");
        Assert.True(MainCity.StepUntil(() => south.teamState == GWBattleLocal.TeamState.Self), "the emptied stronghold was not taken");
        Assert.Equal("0/3", south.transform.Find("teamNum").GetComponent<UILabel>().text);

        MainCity.Click(map.transform.Find("rankingButton").gameObject);
        GWRankingInfo ranking = null;
        Assert.True(MainCity.StepUntil(() => (ranking = MainCity.Shown<GWRankingInfo>("GWRankingInfo")) != null
            && ranking.GetComponentsInChildren<GWGuildRankingItem>().Length == 2), "the guilds' ranking did not open");
        Assert.Equal(new[] { "Dragons", "Tigers" }, ranking.GetComponentsInChildren<GWGuildRankingItem>().Select(r => r.transform.Find("guildName").GetComponent<UILabel>().text));
        MainCity.Click(ranking.m_tabGroup.GetItem(1).gameObject);
        Assert.True(MainCity.StepUntil(() => ranking.GetComponentsInChildren<GWMemberRankingItem>().Length == 3), "the members' ranking did not open");
        Assert.Equal(new[] { "Alice", "Bob", "Player" }, ranking.GetComponentsInChildren<GWMemberRankingItem>().Select(r => r.transform.Find("guildName").GetComponent<UILabel>().text));
        Assert.Equal(new[] { "3200", "1500", "1200" }, ranking.GetComponentsInChildren<GWMemberRankingItem>().Select(r => r.transform.Find("battle").GetComponent<UILabel>().text));
    }

    /// <summary>
    /// The guild war, the leader's part: a guild founded before the week's battle is matched for it
    /// against the guild that had no opponent (the Owls). On the war's map its leader sets the
    /// least fight of a team (100); in the battle he fires at an enemy stronghold, which the map
    /// then marks while the fire cools down.
    /// </summary>
    static void FoundedGuildWar()
    {
        UIPanelMainCity city = (UIPanelMainCity)BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_MAINCITY);
        MainCity.Click(city.GetIcon(SystemManager.SystemEnum.guild).button.gameObject);
        GuildUIApply apply = null;
        Assert.True(MainCity.StepUntil(() => (apply = MainCity.Shown<GuildUIApply>("GuildApply")) != null));
        MainCity.Click(apply.m_btnCreate.gameObject);
        GuildUICreate create = null;
        Assert.True(MainCity.StepUntil(() => (create = MainCity.Shown<GuildUICreate>("GuildCreate")) != null));
        create.m_input.value = "Bears";
        MainCity.Click(create.m_btnCreate.gameObject);
        GuildUIMain main = null;
        Assert.True(MainCity.StepUntil(() => (main = MainCity.Shown<GuildUIMain>("GuildMain")) != null), "the new guild's screen did not open");

        MainCity.Click(main.guildwarItem.m_btnEnter.gameObject);
        GWBattleMap map = null;
        Assert.True(MainCity.StepUntil(() => (map = MainCity.Shown<GWBattleMap>("GWBattleMap")) != null && map.state == GWBattleMap.State.Prepare), "the war's map did not open before the battle");
        Assert.Equal(new[] { "Bears", "Owls" }, map.GetComponentsInChildren<GWGuildBattle>().Select(g => g.transform.Find("guildName").GetComponent<UILabel>().text));
        MainCity.Click(map.transform.Find("managerBtn").gameObject);
        GWJoinBattleLimit limit = null;
        Assert.True(MainCity.StepUntil(() => (limit = MainCity.Shown<GWJoinBattleLimit>("GWJoinBattleLimit")) != null), "the least fight did not open");
        GameObject more = limit.transform.Find("BattleLimit/addBtn").gameObject;
        UICamera.Notify(more, "OnPress", true);
        UICamera.Notify(more, "OnPress", false);
        Assert.Equal("100", limit.transform.Find("BattleLimit/valueLabel").GetComponent<UILabel>().text);
        MainCity.Click(limit.transform.Find("sureButton").gameObject);
        Assert.True(MainCity.StepUntil(() => MainCity.Shown<GWJoinBattleLimit>("GWJoinBattleLimit") == null && Singleton<GuildWarMgr>.Instance.GetBattleData().limitBattle == 100),
            "the least fight was not set");

        Assert.True(MainCity.StepUntil(() => map.state == GWBattleMap.State.Battling, 40), "the war did not go into battle");
        MainCity.Click(map.transform.Find("chat/fireItem").gameObject);
        GWBattleLocal target = Stronghold(map, "EnemyLocalItems0");
        MainCity.Click(target.gameObject);
        Assert.True(MainCity.StepUntil(() => target.isFireing && GWChatInfo.instance.fireState == GWChatInfo.FireState.CD), "the fire was not shown on the enemy's stronghold");
    }

    /// <summary>
    /// The map's stronghold of that part (SelfLocalItemsN the guild's, EnemyLocalItemsN the
    /// enemy's, N+1 its id).
    /// </summary>
    static GWBattleLocal Stronghold(GWBattleMap map, string part)
    {
        return map.GetComponentsInChildren<GWBattleLocal>().Single(l => l.name == part);
    }

    /// <summary>
    /// The player's heroes for a team, once they show.
    /// </summary>
    static GWSelectBattleHero Heroes()
    {
        GWSelectBattleHero heroes = null;
        Assert.True(MainCity.StepUntil(() => (heroes = MainCity.Shown<GWSelectBattleHero>("GWSelectBattleHero")) != null
            && heroes.GetComponentsInChildren<GWSelectHeroItem>().Length == 2), "the player's heroes did not show");
        return heroes;
    }
}
