using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The profile, other players and friends jobs (13-15), each from the main city as the player
/// reaches it, against the servers' stand-in.
/// </summary>
[Collection("EngineLoop")]
public class JobsProfileTests
{
    [Fact]
    public void TheSummonerCardRenamesChangesHeadWearsATitleRedeemsAGiftCodeAndSetsTheMusic()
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
    /// Job 13: the avatar opens the summoner card of the player the stand-in logged in. A name
    /// another player has is refused with its text; a new one, paid in gold, shows on the card. A
    /// head of the head table is taken. The card's title button lists the two titles, and the
    /// usable one is worn. An unknown gift code shows the game's text; a known one puts its items
    /// in the bag and shows the reward popup. The language list offers the game's languages, and
    /// the settings' music toggle turns the music off.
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

        MainCity.Click(info.m_langugeBtn.gameObject);
        UILangugePanle languages = null;
        Assert.True(MainCity.StepUntil(() => (languages = MainCity.Shown<UILangugePanle>("LangugeChage")) != null), "the languages did not open");
        Assert.Equal(ComLanguage.LanguageTypesCN.Length, languages.m_langgugeGroup.Count);
        MainCity.Click(languages.m_cancelBtn.gameObject);

        MainCity.Click(info.button_setting.gameObject);
        UIPanelSysSetting settings = null;
        Assert.True(MainCity.StepUntil(() => (settings = BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_SYSTEM_SETTING) as UIPanelSysSetting) != null
            && settings.teMusic.value), "the settings did not open");
        MainCity.Click(settings.teMusic.gameObject);
        Assert.Equal(0, SysSettingLoader.MusicOpen);
        Assert.Equal(0, PlayerPrefs.GetInt("SysSetingMusicOpen", 1));
        Assert.True(settings.scMusic.disable);
    }

    [Fact]
    public void AFriendsCardShowsHisHeroesAndRemovingHimTwiceIsChecked()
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
    /// Job 14: a friend's row, its check window and the info button show the other player's card
    /// as the server sends it: name, level and his heroes. From Alice's card she is removed as a
    /// friend; a second tap of the button is caught with its text.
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
    }

    [Fact]
    public void FriendsGiveAndTakeGiftsFindPlayersAndRemoveAFriend()
    {
        MainCity.Run(typeof(JobsProfileTests), nameof(Friends));
    }

    /// <summary>
    /// Job 15: the social icon lists the two friends, the online one first. Bob gets the day's
    /// gift; with nobody left, the one-key gift is caught with its text. The gift tab lists the
    /// two gifts sent; taking one brings a stamina. The find tab recommends the two players who
    /// are no friends, and the search window finds one by name and none by an unknown name (its
    /// text). Alice is removed through her check window.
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
        Assert.True(MainCity.StepUntil(() => RoleEnergyAgent.CurValue == stamina + 1 && social.m_getGift.m_gridObject.GetComponentsInChildren<UIFriendItemGift>().Length == 1),
            "the gift brought no stamina");

        MainCity.Click(social.m_findFriendBtn.gameObject);
        MainCity.Click(social.m_findFriend.m_recommendBtn.gameObject);
        UIFriendPanelFound find = social.m_findFriend;
        System.Func<string> found = () => string.Join(",", find.m_gridObject.GetComponentsInChildren<UIFriendItemFound>().Select(f => f.m_name.text));
        Assert.True(MainCity.StepUntil(() => found() == "Carol,Dave"), "no players were recommended");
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
    }
}
