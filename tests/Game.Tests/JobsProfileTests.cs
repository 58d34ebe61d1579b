using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The profile, other players and friends, each from the main city as the player
/// reaches it, against the servers' stand-in.
/// </summary>
[Collection("EngineLoop")]
public class JobsProfileTests
{
    [Fact]
    public void TheSummonerCardRenamesChangesHeadWearsATitleRedeemsAGiftCodeSetsTheMusicAndSwitchesLanguage()
    {
        MainCity.Run(typeof(JobsProfileTests), nameof(Profile));
    }

    static UIPanelSummonerInfo OpenCard()
    {
        UIPanelMainCity city = (UIPanelMainCity)BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_MAINCITY);
        MainCity.Click(city.button_showRoleInfo.gameObject);
        UIPanelSummonerInfo info = null;
        Assert.True(MainCity.StepUntil(() => (info = BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_SUMMONER_INFO) as UIPanelSummonerInfo) != null),
            "the avatar did not open the summoner card");
        return info;
    }

    /// <summary>
    /// The avatar opens the summoner card of the player the stand-in logged in. A name
    /// another player has is refused with its text; a new one, paid in gold, shows on the card. A
    /// head of the head table is taken. The card's title button lists the two titles, and the
    /// usable one is worn. An unknown gift code shows the game's text; a known one puts its items
    /// in the bag and shows the reward popup. The settings' music toggle turns the music off; the
    /// team-members toggle hides the city's other players and shows them again. The language list
    /// offers the game's languages: the one in use only closes it; English logs in again with the
    /// English texts and back to Chinese with the Chinese ones.
    /// </summary>
    static void Profile()
    {
        UIPanelSummonerInfo info = OpenCard();
        Assert.Equal("Player", info.label_summonerName.text);
        Assert.Equal("Lv10", info.label_summonerLevel.text);
        Assert.Equal(GameData.instance.summoner.id.idForShow.ToString(), info.label_id.text);

        int gold = GameData.instance.summoner.money.GetById(0);
        UISummonerName rename = info.m_setSummonerName;
        MainCity.Click(info.m_resetNameBtn.gameObject);
        Assert.True(MainCity.StepUntil(() => rename.gameObject.activeSelf && rename.m_nameInput.value != string.Empty), "no name was suggested");
        EngineLoop.Step(); // the dialog shows
        rename.m_nameInput.value = "Alice";
        MainCity.Click(rename.m_sureBtn.gameObject);
        Assert.True(MainCity.StepUntil(() => MainCity.Hinted("That name is already taken.")), "a taken name was not refused");
        Assert.Equal("Player", GameData.instance.summoner.name);
        MainCity.Click(info.m_resetNameBtn.gameObject);
        rename.m_nameInput.value = "Knight3";
        MainCity.Click(rename.m_sureBtn.gameObject);
        Assert.True(MainCity.StepUntil(() => info.label_summonerName.text == "Knight3" && GameData.instance.summoner.money.GetById(0) == gold - 100),
            "the new name was not taken");

        MainCity.Click(info.button_changeSummonerIcon.gameObject);
        UISummonerHeadItem[] heads = null;
        Assert.True(MainCity.StepUntil(() => (heads = info.summonerHead.GetComponentsInChildren<UISummonerHeadItem>()).Length == 3), "the heads were not listed");
        MainCity.Click(heads[1].button.gameObject);
        Assert.True(MainCity.StepUntil(() => GameData.instance.summoner.iconId == "2" && !info.summonerHead.gameObject.activeSelf), "the head was not changed");
        Assert.Equal("102_yuan", info.sprtite_summonerIcon.spriteName);

        MainCity.Click(info.m_noTitleBtn.gameObject);
        UITtileNamePanelShow titles = null;
        Assert.True(MainCity.StepUntil(() => (titles = MainCity.Shown<UITtileNamePanelShow>("TitleName")) != null), "the titles did not open");
        Assert.Equal(2, titles.m_leftGroup.Count);
        Assert.Equal("Won by reaching level 5.", titles.m_rightInfo.m_getLabel.text);
        MainCity.Click(titles.m_rightInfo.m_btnEx.gameObject);
        Assert.True(MainCity.StepUntil(() => GameData.instance.summoner.titleData.m_currentId == "1" && titles.m_rightInfo.m_btnEx.m_curState == 0),
            "the title was not worn");
        MainCity.Click(titles.closeButton.gameObject);
        Assert.True(MainCity.StepUntil(() => MainCity.Shown<UITtileNamePanelShow>("TitleName") == null && info.m_toTitlePanelBtn.m_curState == 1));

        int potions = GameData.instance.summoner.bag.GetItemByID("50101");
        MainCity.Click(info.button_gift.gameObject);
        UIPanelGiftPack gift = null;
        Assert.True(MainCity.StepUntil(() => (gift = BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_GIFTPACKS) as UIPanelGiftPack) != null), "the gift code did not open");
        gift.m_iptCode.value = "NOPE";
        MainCity.Click(gift.m_btnExchange.gameObject);
        Assert.True(MainCity.StepUntil(() => MainCity.Hinted(StrUtil.GetStr("礼包码有误"))), "an unknown code was not refused");
        gift.m_iptCode.value = "WELCOME";
        MainCity.Click(gift.m_btnExchange.gameObject);
        Assert.True(MainCity.StepUntil(() => GameData.instance.summoner.bag.GetItemByID("50101") == potions + 5
            && BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_GETREWARD_NEW) != null && BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_GIFTPACKS) == null),
            "the gift code gave nothing");

        MainCity.Click(info.button_setting.gameObject);
        UIPanelSysSetting settings = null;
        Assert.True(MainCity.StepUntil(() => (settings = BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_SYSTEM_SETTING) as UIPanelSysSetting) != null
            && settings.teMusic.value), "the settings did not open");
        MainCity.Click(settings.teMusic.gameObject);
        Assert.Equal(0, SysSettingLoader.MusicOpen);
        Assert.Equal(0, PlayerPrefs.GetInt("SysSetingMusicOpen", 1));
        Assert.True(settings.scMusic.disable);
        Assert.NotNull(MainThread.instance.roleManager.GetRoleByDBID(20003));
        MainCity.Click(settings.teMembers.gameObject);
        Assert.True(MainCity.StepUntil(() => MainThread.instance.roleManager.GetRoleByDBID(20003) == null), "the team members still show");
        MainCity.Click(settings.teMembers.gameObject);
        Assert.True(MainCity.StepUntil(() => MainThread.instance.roleManager.GetRoleByDBID(20003) != null), "the team members did not come back");
        MainCity.Click(settings.closeButton.gameObject);
        Assert.True(MainCity.StepUntil(() => BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_SYSTEM_SETTING) == null));
        info = OpenCard();

        string ok;
        Assert.Null(SwitchLanguage(info, 0, out ok));
        Assert.True(MainCity.StepUntil(() => MainCity.Shown<UILangugePanle>("LangugeChage") == null && BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_LOGIN_GAME_PANEL) == null),
            "the language in use did not only close the list");
        info = SwitchLanguage(info, 1, out ok);
        Assert.Equal("确定", ok);
        Assert.Equal("lvl.10", info.label_summonerLevel.text);
        info = SwitchLanguage(info, 0, out ok);
        Assert.Equal("OK", ok);
        Assert.Equal("Lv10", info.label_summonerLevel.text);
    }

    /// <summary>
    /// The card's language button, the language of that index and Sure; the confirmation's OK
    /// switches to another language, which logs in again: the login panel's Enter goes back to the
    /// city, whose card opens again (null for the language in use, which only closes the list).
    /// ok is the confirmation's OK as it read, in the texts of the language left.
    /// </summary>
    static UIPanelSummonerInfo SwitchLanguage(UIPanelSummonerInfo info, int language, out string ok)
    {
        MainCity.Click(info.m_langugeBtn.gameObject);
        UILangugePanle languages = null;
        Assert.True(MainCity.StepUntil(() => (languages = MainCity.Shown<UILangugePanle>("LangugeChage")) != null), "the languages did not open");
        Assert.Equal(ComLanguage.LanguageTypesCN, languages.m_langgugeGroup.m_itemExList.ConvertAll(l => l.GetComponent<UILabel>().text));
        MainCity.Click(languages.m_langgugeGroup.GetItem(language).gameObject);
        MainCity.Click(languages.m_sureBtn.gameObject);
        UIComfirmManager confirm = NGUIManager.instance.hintPanel.comfirmManager;
        Assert.True(MainCity.StepUntil(() => confirm.gameObject.activeInHierarchy));
        bool other = (int)ComLanguage.instance.UseLanguage != language;
        ok = confirm.m_okText.text;
        MainCity.Click(confirm.mButton_OK.gameObject);
        if (!other)
            return null;
        LoginGamePanel login = null;
        Assert.True(MainCity.StepUntil(() => (login = BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_LOGIN_GAME_PANEL) as LoginGamePanel) != null
            && LoginManager.Instance.login_state_flag, 30), "the switch did not log in again");
        Assert.Equal(language, (int)ComLanguage.instance.UseLanguage);
        MainCity.Click(login.enterButton.gameObject);
        Assert.True(MainCity.StepUntil(() => BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_MAINCITY) != null && !MainThread.instance.roomManager.isChangeing, 60),
            "the city did not open again");
        return OpenCard();
    }

    [Fact]
    public void OtherPlayersCardsShowTheirHeroesAndLineupAndRemovingAFriendTwiceIsChecked()
    {
        MainCity.Run(typeof(JobsProfileTests), nameof(OtherPlayers));
    }

    static UIFriendMainPanel OpenSocial()
    {
        UIPanelMainCity city = (UIPanelMainCity)BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_MAINCITY);
        MainCity.Click(city.icons.First(i => i.sys == SystemManager.SystemEnum.social).button.gameObject);
        UIFriendMainPanel social = null;
        Assert.True(MainCity.StepUntil(() => (social = BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_SOCIAL) as UIFriendMainPanel) != null
            && social.m_myFriend.GetShowList().Count == 2), "the social icon did not list the friends");
        return social;
    }

    static UIFriendItemMine Row(UIFriendMainPanel social, string name)
    {
        return social.m_myFriend.m_gridObject.GetComponentsInChildren<UIFriendItemMine>().First(r => r.m_name.text == name);
    }

    /// <summary>
    /// A friend's row, its check window and the info button show the other player's card
    /// as the server sends it: name, level and his heroes. From Alice's card she is removed as a
    /// friend; a second tap of the button is caught with its text. The brawl's show buttons show
    /// two opponents' cards, and a cross-server rival's look button his; the lineup button
    /// shows the other's lineup beside the player's.
    /// </summary>
    static void OtherPlayers()
    {
        UIFriendMainPanel social = OpenSocial();
        UIFriendPanelCheck check = social.m_myFriend.m_checkWindow.GetComponent<UIFriendPanelCheck>();
        UIPlayerInfoPanel card = null;
        foreach (string name in new[] { "Bob", "Alice" })
        {
            MainCity.Click(Row(social, name).m_checkBtn.gameObject);
            Assert.True(MainCity.StepUntil(() => check.gameObject.activeSelf && check.m_friendNameLabel.text == name));
            EngineLoop.Step(); // the window shows
            MainCity.Click(check.m_friendInfoBtn.gameObject);
            Assert.True(MainCity.StepUntil(() => (card = MainCity.Shown<UIPlayerInfoPanel>("UIPlayerInfoPanel")) != null && card.m_playerName.text == name),
                "the info button did not show " + name + "'s card");
            Assert.Equal("Swordsman", card.m_heroObjects[0].GetComponent<UIPlayerHeroItem>().m_heroName.text);
            Assert.False(card.m_heroObjects[1].GetComponent<UIPlayerHeroItem>().m_heroNameObj.activeSelf);
            Assert.True(card.m_deleteBtn.gameObject.activeSelf);
            if (name == "Bob")
            {
                Assert.Equal("Lv8", card.m_playerLevel.text);
                MainCity.Click(card.closeButton.gameObject);
                Assert.True(MainCity.StepUntil(() => MainCity.Shown<UIPlayerInfoPanel>("UIPlayerInfoPanel") == null));
            }
        }
        Assert.Equal("Lv12", card.m_playerLevel.text);
        MainCity.Click(card.m_deleteBtn.gameObject);
        UIComfirmManager confirm = NGUIManager.instance.hintPanel.comfirmManager;
        Assert.True(MainCity.StepUntil(() => confirm.gameObject.activeInHierarchy));
        MainCity.Click(confirm.mButton_OK.gameObject);
        Assert.True(MainCity.StepUntil(() => NGUIManager.instance.friendAgent.m_friendData.MyFriendCnt == 1), "Alice was not removed");
        MainCity.Click(card.m_deleteBtn.gameObject);
        Assert.True(MainCity.StepUntil(() => MainCity.Hinted("This player is no longer your friend.")), "the second removal was not caught");
        MainCity.Click(card.closeButton.gameObject);
        Assert.True(MainCity.StepUntil(() => MainCity.Shown<UIPlayerInfoPanel>("UIPlayerInfoPanel") == null && !social.isAniOpening));
        MainCity.Click(social.closeButton.gameObject);
        Assert.True(MainCity.StepUntil(() => BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_SOCIAL) == null));

        UIPanelMainCity city = (UIPanelMainCity)BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_MAINCITY);
        MainCity.Click(city.GetIcon(SystemManager.SystemEnum.Moba).button.gameObject);
        UIMobaMain brawl = null;
        Assert.True(MainCity.StepUntil(() => (brawl = MainCity.Shown<UIMobaMain>(UIPanelName.UIMobaMain)) != null && brawl.m_fighters.Count == 3), "the brawl did not open");
        foreach (string name in new[] { "Arlo", "Bryn" })
        {
            MainCity.Click(brawl.m_fighters.GetItem<UIMobaMainItem>(name == "Arlo" ? 0 : 1).btnShow.gameObject);
            Assert.True(MainCity.StepUntil(() => (card = MainCity.Shown<UIPlayerInfoPanel>("UIPlayerInfoPanel")) != null && card.m_playerName.text == name),
                "the brawl's show button did not show " + name + "'s card");
            Assert.True(card.m_addBtn.gameObject.activeSelf);
            if (name == "Arlo")
            {
                Assert.Equal("Lv5", card.m_playerLevel.text);
                MainCity.Click(card.closeButton.gameObject);
                Assert.True(MainCity.StepUntil(() => MainCity.Shown<UIPlayerInfoPanel>("UIPlayerInfoPanel") == null));
            }
        }
        Lineup(card, "排位赛阵型");
        MainCity.Click(card.closeButton.gameObject);
        MainCity.Click(brawl.closeButton.gameObject);
        Assert.True(MainCity.StepUntil(() => MainCity.Shown<UIPlayerInfoPanel>("UIPlayerInfoPanel") == null && MainCity.Shown<UIMobaMain>(UIPanelName.UIMobaMain) == null));

        MainCity.Click(city.GetIcon(SystemManager.SystemEnum.CrossFight).button.gameObject);
        UIPanelCross cross = null;
        Assert.True(MainCity.StepUntil(() => (cross = MainCity.Shown<UIPanelCross>("CrossFight")) != null && cross.m_rankGroup.Count > 2), "the cross-server arena did not open");
        MainCity.Click(cross.m_rankGroup.GetItem<UICrossFightRank>(2).m_lookInfo.gameObject);
        Assert.True(MainCity.StepUntil(() => (card = MainCity.Shown<UIPlayerInfoPanel>("UIPlayerInfoPanel")) != null && card.m_playerName.text == "Cera"),
            "the rival's look button did not show his card");
        Assert.False(card.m_addBtn.gameObject.activeSelf);
        Lineup(card, "跨服阵型");
    }

    /// <summary>
    /// The card's lineup button: the player's lineup beside the other's, whose one hero stands
    /// first, under the mode's title.
    /// </summary>
    static void Lineup(UIPlayerInfoPanel card, string title)
    {
        Assert.Equal(title, card.m_arenaArrayLabel.text);
        MainCity.Click(card.m_arenaArrayBtn.gameObject);
        UIPlayerArenaArrayPanel lineup = null;
        Assert.True(MainCity.StepUntil(() => (lineup = MainCity.Shown<UIPlayerArenaArrayPanel>("UIZhenYingTwo")) != null), "the lineup did not open");
        Assert.Equal(title, lineup.m_titleName.text);
        Assert.Equal(new[] { "101", null, null }, lineup.m_rightArenaArray.ConvertAll(i => i.m_heroId));
        Assert.Equal("1", lineup.m_rightArenaArray[0].m_numLable.text);
        MainCity.Click(lineup.closeButton.gameObject);
        Assert.True(MainCity.StepUntil(() => MainCity.Shown<UIPlayerArenaArrayPanel>("UIZhenYingTwo") == null));
    }

    [Fact]
    public void FriendsGiveAndTakeGiftsFindPlayersRemoveAFriendAndAnswerRequests()
    {
        MainCity.Run(typeof(JobsProfileTests), nameof(Friends));
    }

    /// <summary>
    /// The social icon lists the two friends, the online one first. Bob gets the day's
    /// gift; with nobody left, the one-key gift is caught with its text. The gift tab lists the
    /// two gifts sent; taking one brings its reward's stamina (reward.csv's friendGift: 2) and
    /// leaves 19 of the day's 20. The find tab recommends the two players who are no friends, and
    /// a request sent to Dave takes him off the list, with nothing left waiting for an answer; the
    /// search window finds one by name and none by an unknown name (its text). Alice is removed through her check window. The requests tab lists the two requests
    /// sent to the player: Carol's accepted makes her a friend, Dave's refused leaves the tab empty.
    /// </summary>
    static void Friends()
    {
        UIFriendMainPanel social = OpenSocial();
        Assert.Equal("2/" + UIFriendAgent.MaxFriendMineCount, social.m_friendCount.text);
        Assert.Equal(new[] { "Bob", "Alice" }, NGUIManager.instance.friendAgent.m_friendData.m_myFriendDatas.ConvertAll(f => f.m_name));

        UIFriendItemMine bob = Row(social, "Bob");
        Assert.True(bob.m_giftObject.activeSelf);
        MainCity.Click(bob.m_giveGiftBtn.gameObject);
        Assert.False(bob.m_giftObject.activeSelf);
        MainCity.Click(social.m_myFriend.m_oneKeyGiftBtn.gameObject);
        Assert.True(MainCity.StepUntil(() => MainCity.Hinted("No friend can take a gift now.")), "the one-key gift with nobody left was not caught");

        MainCity.Click(social.m_getGiftBtn.gameObject);
        UIFriendItemGift[] gifts = null;
        Assert.True(MainCity.StepUntil(() => (gifts = social.m_getGift.m_gridObject.GetComponentsInChildren<UIFriendItemGift>()).Length == 2), "the gifts were not listed");
        int stamina = RoleEnergyAgent.CurValue;
        MainCity.Click(gifts[0].m_getGiftBtn.gameObject);
        Assert.True(MainCity.StepUntil(() => RoleEnergyAgent.CurValue == stamina + 2 && social.m_getGift.m_gridObject.GetComponentsInChildren<UIFriendItemGift>().Length == 1),
            "the gift did not bring its reward's stamina");
        Assert.True(MainCity.Hinted(StrUtil.GetStr("体力") + " +2"));
        Assert.Equal(StrUtil.GetStr("[909090]今日剩余可领取次数:[FFFFFF]") + "19", social.m_getGift.m_getCountTips.text);

        MainCity.Click(social.m_findFriendBtn.gameObject);
        MainCity.Click(social.m_findFriend.m_recommendBtn.gameObject);
        UIFriendPanelFound find = social.m_findFriend;
        System.Func<string> found = () => string.Join(",", find.m_gridObject.GetComponentsInChildren<UIFriendItemFound>().Select(f => f.m_name.text));
        Assert.True(MainCity.StepUntil(() => found() == "Carol,Dave"), "no players were recommended");
        MainCity.Click(find.m_gridObject.GetComponentsInChildren<UIFriendItemFound>()[1].m_requestBtn.gameObject);
        Assert.True(MainCity.StepUntil(() => found() == "Carol" && Singleton<LoadingMgr>.Instance.ListenNum == 0), "the friend request to Dave was left waiting for an answer");
        UIFriendPanelSearch search = find.m_sreachWindow.GetComponent<UIFriendPanelSearch>();
        MainCity.Click(find.m_sreachBtn.gameObject);
        Assert.True(search.gameObject.activeSelf);
        EngineLoop.Step(); // the window shows
        search.m_input.value = "Carol";
        MainCity.Click(search.m_searchBtn.gameObject);
        Assert.True(MainCity.StepUntil(() => found() == "Carol"), "the search did not find Carol");
        MainCity.Click(find.m_sreachBtn.gameObject);
        search.m_input.value = "Nobody";
        MainCity.Click(search.m_searchBtn.gameObject);
        Assert.True(MainCity.StepUntil(() => MainCity.Hinted("No player has that name.") && find.m_panelTips.activeSelf), "an unknown name was found");

        MainCity.Click(social.m_myFriendBtn.gameObject);
        UIFriendPanelCheck check = social.m_myFriend.m_checkWindow.GetComponent<UIFriendPanelCheck>();
        Assert.True(MainCity.StepUntil(() => social.m_myFriend.GetShowList().Count == 2));
        MainCity.Click(Row(social, "Alice").m_checkBtn.gameObject);
        MainCity.StepUntil(() => check.gameObject.activeSelf);
        EngineLoop.Step(); // the window shows
        MainCity.Click(check.m_deleteBtn.gameObject);
        UIComfirmManager confirm = NGUIManager.instance.hintPanel.comfirmManager;
        Assert.True(MainCity.StepUntil(() => confirm.gameObject.activeInHierarchy));
        MainCity.Click(confirm.mButton_OK.gameObject);
        Assert.True(MainCity.StepUntil(() => social.m_friendCount.text == "1/" + UIFriendAgent.MaxFriendMineCount && social.m_myFriend.GetShowList().Count == 1),
            "Alice was not removed");

        Assert.True(social.m_friendRequestRedTips.activeSelf);
        Assert.Equal("2", social.m_friendRequestTipsLabel.text);
        MainCity.Click(social.m_requestFriendBtn.gameObject);
        System.Func<UIFriendItemRequest[]> requests = () => social.m_requestFriend.m_gridObject.GetComponentsInChildren<UIFriendItemRequest>();
        Assert.True(MainCity.StepUntil(() => requests().Length == 2), "the requests were not listed");
        Assert.Equal(new[] { "Carol", "Dave" }, requests().Select(r => r.m_name.text));
        MainCity.Click(requests()[0].m_acceptBtn.gameObject);
        Assert.True(MainCity.StepUntil(() => MainCity.Hinted("A new friend is added.") && social.m_friendCount.text == "2/" + UIFriendAgent.MaxFriendMineCount),
            "the accepted request made no friend");
        MainCity.Click(requests()[0].m_refuseBtn.gameObject);
        Assert.True(MainCity.StepUntil(() => requests().Length == 0 && social.m_requestFriend.m_panelTips.activeSelf), "the refused request stayed");
        MainCity.Click(social.m_myFriendBtn.gameObject);
        Assert.True(MainCity.StepUntil(() => social.m_myFriend.GetShowList().Count == 2));
        Assert.Equal(new[] { "Bob", "Carol" }, social.m_myFriend.m_gridObject.GetComponentsInChildren<UIFriendItemMine>().Select(r => r.m_name.text));
    }
}
