using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The city and the way back to the login panel, each from the main city as the player
/// reaches it, against the servers' stand-in.
/// </summary>
[Collection("EngineLoop")]
public class JobsCityTests
{
    [Fact]
    public void MainCityIconsOpenTheirScreensAndTheCityComesBack()
    {
        MainCity.Run(typeof(JobsCityTests), nameof(MainCityIcons));
    }

    /// <summary>
    /// Two of the icons the main city's prefab ships (mail, chat): a tap opens the icon's screen
    /// with its data and tells the guides which system was entered; the screen's close button
    /// brings the city back with the player's data.
    /// </summary>
    static void MainCityIcons()
    {
        UIPanelMainCity city = (UIPanelMainCity)BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_MAINCITY);
        object entered = null;
        CE.Connection<int> onEnter = CE.GlobalEventSet.SubscribeEvent(CE.eEventType.guide_enterSysPanel, args => { entered = args.m_obj; return true; });
        try
        {
            foreach (SystemManager.SystemEnum sys in new[] { SystemManager.SystemEnum.Mail, SystemManager.SystemEnum.Chat })
            {
                UIPanelMainCity.MainCityIcon icon = city.GetIcon(sys);
                MainCity.Click(icon.button.gameObject);
                UIPanelBase screen = null;
                Assert.True(MainCity.StepUntil(() => (screen = BootScene.ShownPanel(icon.type)) != null), "the " + sys + " icon opened nothing");
                Assert.Equal(sys, entered);
                if (screen is UIMail)
                {
                    Assert.True(MainCity.StepUntil(() => ((UIMail)screen).m_title.text == "Welcome"), "the mailbox shows no mail");
                }

                MainCity.Click(screen.closeButton.gameObject);
                Assert.True(MainCity.StepUntil(() => BootScene.ShownPanel(icon.type) == null
                    && BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_MAINCITY) != null), "the city did not come back after " + sys);
            }
            Assert.Equal(GameData.instance.summoner.name, city.label_roleName.text);
        }
        finally
        {
            onEnter.disconnect();
        }
    }

    [Fact]
    public void LogoutGoesBackToTheLoginPanelWhereTheAgreementShowsAndAnotherServerIsEntered()
    {
        // The servers' clock 20 seconds before 04:00, when the sign-in's daily timer asks for the month.
        MainCity.RunAt(typeof(JobsCityTests), nameof(LogoutAndServerChoice), "03:59:40");
    }

    /// <summary>
    /// The settings' logout (avatar, settings) goes back to the login panel offering the
    /// server of the player's role; its agreement link pages through UserAgre.csv; its server
    /// button lists the login centre's servers, and the second recommended one chosen is the one
    /// the login panel enters: the main city opens again on that server. Left and entered once
    /// more, the city keeps no daily timers of the entries before: at 04:00 the sign-in asks for
    /// its month once.
    /// </summary>
    static void LogoutAndServerChoice()
    {
        UIPanelMainCity city = (UIPanelMainCity)BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_MAINCITY);
        LoginGamePanel login = MainCity.Logout(city);
        Assert.Equal("Local 1", login.serverNameLable.text);

        MainCity.Click(login.agreement_button.gameObject);
        UIAgreementPanel agreement = null;
        Assert.True(MainCity.StepUntil(() => (agreement = MainCity.Shown<UIAgreementPanel>("UiAgreement")) != null), "the agreement did not open");
        Assert.StartsWith("User agreement page 1", agreement.mNGUISymbolText.Text);
        Assert.Equal("/2", agreement.m_allPageLabel.text);
        MainCity.Click(agreement.m_rightBtn.gameObject);
        Assert.StartsWith("User agreement page 2", agreement.mNGUISymbolText.Text);
        MainCity.Click(agreement.closeButton.gameObject);
        Assert.True(MainCity.StepUntil(() => MainCity.Shown<UIAgreementPanel>("UiAgreement") == null));

        MainCity.Click(login.changeSeverButton.gameObject);
        UIPanelServerSelect select = null;
        Assert.True(MainCity.StepUntil(() => (select = MainCity.Shown<UIPanelServerSelect>("SelectServer")) != null), "the server list did not open");
        MainCity.Click(select.m_groupLeft.GetItem<UIAreaItem1>(1).buttonOnclick.gameObject);
        UIServerItem2 second = select.m_pageTuiJian.m_group.GetItem<UIServerItem2>(1);
        Assert.Equal("Local 2", second.serverName.text);
        MainCity.Click(second.itemEx.gameObject);
        Assert.True(MainCity.StepUntil(() => (login = BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_LOGIN_GAME_PANEL) as LoginGamePanel) != null
            && login.serverNameLable.text == "Local 2"), "the login panel does not offer the server chosen");

        MainCity.Click(login.enterButton.gameObject);
        Assert.True(MainCity.StepUntil(() => (city = BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_MAINCITY) as UIPanelMainCity) != null
            && city.label_roleName.text == GameData.instance.summoner.name, 60), "the main city did not open again");
        Assert.Equal(2, LoginManager.Instance.lastServerId);

        MainCity.Click(MainCity.Logout(city).enterButton.gameObject);
        Assert.True(MainCity.StepUntil(() => (city = BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_MAINCITY) as UIPanelMainCity) != null
            && city.label_roleName.text == GameData.instance.summoner.name, 60), "the main city did not open a third time");
        Assert.True(ServerTimeSynch.GetServerTime().Hour == 3, "the main city opened again after 04:00");
        Assert.True(MainCity.StepUntil(() => ServerTimeSynch.GetServerTime().Hour == 4, 30), "the servers' clock did not reach 04:00");
        MainCity.StepUntil(() => false, 1);
        Assert.Single(MessageConfig.GetFailPacket(0), p => p.cmdid == 3 && p.module == (byte)System.MacroDefine.ModuleDefine.MODULE_SIGNIN);
    }

    [Fact]
    public void TheCityHubShowsTheHeroOtherPlayersTheShopsGoodsAndTheChatLine()
    {
        MainCity.Run(typeof(JobsCityTests), nameof(CityHub));
    }

    /// <summary>
    /// The player's hero stands on the city's born point and the other players in the city
    /// walk in; gold + opens the shop's items and diamond + its recharge goods, as the stand-in
    /// lists them; a world message sent from the chat shows on the city's chat line.
    /// </summary>
    static void CityHub()
    {
        UIPanelMainCity city = (UIPanelMainCity)BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_MAINCITY);
        Vector3 hero = MainThread.instance.roleManager.battlePlayer.transform.position;
        Assert.Equal(0f, hero.x, 2);
        Assert.Equal(0f, hero.z, 2);
        Assert.True(MainCity.StepUntil(() => MainThread.instance.roleManager.GetAllRoleByFlag(GlobalRemotePlayer.Remote_Player_Flag).Count == 2),
            "the city's other players did not come");

        UIShopInfoAgent shop = MainThread.instance.nguiManager.shopInfoAgent;
        MainCity.Click(city.button_addGold.gameObject);
        UIShopInfo panel = null;
        Assert.True(MainCity.StepUntil(() => (panel = MainCity.Shown<UIShopInfo>("UIShopInfo")) != null && shop.shopItemDataList.Count == 3),
            "gold + did not open the shop with its goods");
        Assert.Equal("50101", shop.shopItemDataList[0].showItemId);
        Assert.Equal(100, shop.shopItemDataList[0].priceShowNum);
        MainCity.Click(panel.closeButton.gameObject);
        Assert.True(MainCity.StepUntil(() => MainCity.Shown<UIShopInfo>("UIShopInfo") == null));

        MainCity.Click(city.button_addZS.gameObject);
        Assert.True(MainCity.StepUntil(() => MainCity.Shown<UIShopInfo>("UIShopInfo") != null && shop.shopRechargeDataList.Count == 2),
            "diamond + did not open the recharge goods");
        Assert.Equal("Month card", shop.shopRechargeDataList[1].payConfig.name);
        MainCity.Click(panel.closeButton.gameObject);
        Assert.True(MainCity.StepUntil(() => MainCity.Shown<UIShopInfo>("UIShopInfo") == null));

        MainCity.Click(city.GetIcon(SystemManager.SystemEnum.Chat).button.gameObject);
        UIChatPanel chat = null;
        Assert.True(MainCity.StepUntil(() => (chat = BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_CHAT) as UIChatPanel) != null));
        chat.chatWorld.m_editInput.value = "hello";
        MainCity.Click(chat.chatWorld.button_sendMsg.gameObject);
        Assert.True(MainCity.StepUntil(() => chat.chatWorld.m_editInput.value == string.Empty), "the message did not come back");
        MainCity.Click(chat.closeButton.gameObject);
        Assert.True(MainCity.StepUntil(() => BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_MAINCITY) != null));
        Assert.Equal(GameData.instance.summoner.name + ":hello", city.chatPushTip.msgLabel.text);
    }

    [Fact]
    public void SweepingAThreeStarLevelPaysATicketAndGivesItsRewards()
    {
        MainCity.Run(typeof(JobsCityTests), nameof(Sweep));
    }

    /// <summary>
    /// The Wolf Den task's Go opens the level's select screen, where a level without stars can't be
    /// swept (saodang_not_open). Forest Path, cleared with three stars, sweeps once a ticket: each
    /// pays one and the level's stamina and brings the level's gold, exp and drop, which the sweep
    /// page shows (a row for the ore); with no ticket left a sweep is refused (saodang_no_item). The node's star chest of 3 stars is claimed, the one of
    /// 6 needs more stars (level_box_2).
    /// </summary>
    static void Sweep()
    {
        SummonerDataMe summoner = GameData.instance.summoner;
        int tickets = summoner.bag.GetItemByID(UISaoDangAgent.SAO_DANG_ITEM_ID);
        int ore = summoner.bag.GetItemByID("41003");
        int powder = summoner.bag.GetItemByID("41001");
        int gold = summoner.money.GetById(0);
        long exp = summoner.exp;
        int energy = RoleEnergyAgent.CurValue;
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
            Assert.True(MainCity.StepUntil(() => summoner.money.GetById(0) == gold + 100 * i && summoner.exp == exp + 20 * i && RoleEnergyAgent.CurValue == energy - 6 * i),
                "the sweep brought no gold or exp or took no stamina");
            Assert.True(MainCity.StepUntil(() => rewards.mGold.text == "100" && rewards.mExp.text == "20" && rewards.mTip.activeSelf, 20), "the sweep page did not count its rewards");
            Assert.Equal(new[] { "item01" }, rewards.mGrid.GetChildList().Select(row => row.name));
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
