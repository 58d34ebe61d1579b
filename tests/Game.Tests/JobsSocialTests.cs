using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The social screens, each from the main city as the player reaches it, against the servers' stand-in.
/// </summary>
[Collection("EngineLoop")]
public class JobsSocialTests
{
    [Fact]
    public void MailGiftsGoToTheBagAndAMailWithoutAGiftHasNoClaim()
    {
        MainCity.Run(typeof(JobsSocialTests), nameof(Mail));
    }

    [Fact]
    public void ChatShowsAnotherPlayersMessageBlocksHimSendsAnEmoticonToTheWorldAndAPrivateMessageToAFriend()
    {
        MainCity.Run(typeof(JobsSocialTests), nameof(Chat));
    }

    [Fact]
    public void TheHelpSpriteAnswersTypedTappedAndHotQuestionsAndOpensCustomerService()
    {
        MainCity.Run(typeof(JobsSocialTests), nameof(Help));
    }

    /// <summary>
    /// The texts of the help sprite's chat bubbles, oldest first, each as its rendered runs read.
    /// </summary>
    static string[] Bubbles(UIAllianceElves elves)
    {
        return elves.talk_1.chatLayoutManager.talkView.GetComponentsInChildren<UIChatTipMsg>()
            .Select(b => string.Concat(b.chatText.GetComponentsInChildren<UILabel>().OrderBy(l => -l.transform.localPosition.y).ThenBy(l => l.transform.localPosition.x).Select(l => l.text)))
            .ToArray();
    }

    /// <summary>
    /// The social screen's help sprite opens the assistant, which greets the player and
    /// lists the robot's hot questions. An empty question is caught with its text; a typed one, a
    /// tapped link of an answer and a tapped hot question each show in the player's bubble and get
    /// the robot's answer to them, and rating an answer reaches the robot. Customer service asks
    /// the server for the support site's token and opens the site with it.
    /// </summary>
    static void Help()
    {
        UIPanelMainCity city = (UIPanelMainCity)BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_MAINCITY);
        MainCity.Click(city.icons.First(i => i.sys == SystemManager.SystemEnum.social).button.gameObject);
        UIFriendMainPanel social = null;
        Assert.True(MainCity.StepUntil(() => (social = BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_SOCIAL) as UIFriendMainPanel) != null));
        MainCity.Click(social.m_myFriend.m_elvesAskBtn.gameObject);
        UIAllianceElves elves = null;
        Assert.True(MainCity.StepUntil(() => (elves = BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_ALLIANCE_ELVAS) as UIAllianceElves) != null
            && Bubbles(elves).Length == 1), "the help sprite did not greet");
        Assert.StartsWith("Hello Player, welcome to Local 1!", Bubbles(elves)[0]);
        UIHotWordItem[] hot = null;
        Assert.True(MainCity.StepUntil(() => (hot = elves.hotWordPage.GetComponentsInChildren<UIHotWordItem>(true).Where(h => h.gameObject.activeSelf).ToArray()).Length == 4),
            "the hot questions did not show");
        Assert.Equal(new[] { "·How do I get gold?·", "How do I get diamonds?", "·How do I raise my VIP level?·", "How do I add a friend?" }, hot.Select(h => h.m_lblHotWord.text).ToArray());

        MainCity.Click(elves.button_send.gameObject);
        Assert.True(MainCity.StepUntil(() => MainCity.Hinted(StrUtil.GetStr("提问内容不能为空"))), "the empty question was not caught");
        elves.mInput.value = "How do I get gold";
        MainCity.Click(elves.button_send.gameObject);
        Assert.True(MainCity.StepUntil(() => Bubbles(elves).Length == 3), "the question was not answered");
        Assert.Equal("How do I get gold", Bubbles(elves)[1]);
        Assert.Equal("Gold comes from levels, missions and mail gifts; the Daily sign-in gives some every day.", Bubbles(elves)[2]);
        Assert.Equal(UIElvasSay.SayState.YesOrNo, elves.elvasSay.sayState);
        MainCity.Click(elves.elvasSay.button_yes.gameObject);
        Assert.True(MainCity.StepUntil(() => elves.elvasSay.sayState == UIElvasSay.SayState.YesSay), "the rating did not reach the robot");

        UIChatTipMsg answer = elves.talk_1.chatLayoutManager.talkView.GetComponentsInChildren<UIChatTipMsg>()[2];
        MainCity.Click(answer.chatText.GetComponentsInChildren<UILabel>().First(l => l.text == "sign-in").gameObject);
        Assert.True(MainCity.StepUntil(() => Bubbles(elves).Length == 5), "the answer's link asked nothing");
        Assert.Equal("Daily sign-in", Bubbles(elves)[3]);
        Assert.Equal("The daily sign-in gives a reward each day of the month.", Bubbles(elves)[4]);

        MainCity.Click(elves.button_recommendElvas.gameObject);
        Assert.False(elves.talk_1.gameObject.activeSelf);
        MainCity.Click(hot[1].m_btnAsk.gameObject);
        Assert.True(MainCity.StepUntil(() => Bubbles(elves).Length == 7 && elves.talk_1.gameObject.activeSelf), "the hot question was not answered");
        Assert.Equal("How do I get diamonds?", Bubbles(elves)[5]);
        Assert.Equal("Diamonds come from top-ups, the arena's weekly prizes and the Seven days event.", Bubbles(elves)[6]);

        MainCity.Click(elves.button_customerService.gameObject);
        Assert.True(elves.customerCdCollider.activeSelf);
        Assert.True(MainCity.StepUntil(() => NtUniSdk.Unity3d.SdkU3d.openedGMSite == "lm gm-10001-1"), "the support site was not opened with the server's token");
    }

    /// <summary>
    /// The Chat icon opens the world tab with another player's message. An empty message
    /// is caught with its text. Her name opens her popup: she is blocked, her card shows, and the
    /// block list lists her until she is unblocked from it. An emoticon picked goes into the world
    /// message; the message sent comes back from the channel, clears the input and shows on the
    /// city's chat line; the chat opened again shows the messages once; the daily task of world
    /// chat shows done (1/1) and ready to claim in the missions. A friend's check window opens a private chat: an offline friend is caught with the
    /// game's text, an online one gets the chat with him, where a message sent is kept and shown.
    /// </summary>
    static void Chat()
    {
        UIPanelMainCity city = (UIPanelMainCity)BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_MAINCITY);
        MainCity.Click(city.icons.First(i => i.sys == SystemManager.SystemEnum.Chat).button.gameObject);
        UIChatPanel chat = null;
        Assert.True(MainCity.StepUntil(() => (chat = BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_CHAT) as UIChatPanel) != null), "the Chat icon opened nothing");
        UILabel carol = null;
        Assert.True(MainCity.StepUntil(() => (carol = chat.chatWorld.symbolText.GetComponentsInChildren<UILabel>().FirstOrDefault(l => l.text == "Carol")) != null),
            "another player's message did not show");
        MainCity.Click(chat.chatWorld.button_sendMsg.gameObject);
        Assert.True(MainCity.StepUntil(() => MainCity.Hinted("An empty message cannot be sent.")), "the empty message was not caught");

        UIChatPlayerData popup = chat.chatPlayerData;
        MainCity.Click(carol.gameObject);
        Assert.True(popup.gameObject.activeSelf && popup.playerName.text == "Carol" && popup.playerLevel.text == "Lv.15", "her name did not open her popup");
        MainCity.Click(popup.button_shield.gameObject);
        UIComfirmManager confirm = NGUIManager.instance.hintPanel.comfirmManager;
        Assert.True(MainCity.StepUntil(() => confirm.gameObject.activeInHierarchy));
        MainCity.Click(confirm.mButton_OK.gameObject);
        Assert.True(MainCity.StepUntil(() => popup.shieldState == UIChatPlayerData.ShieldState.DoneShield), "she was not blocked");
        MainCity.Click(popup.button_see.gameObject);
        UIPlayerInfoPanel card = null;
        Assert.True(MainCity.StepUntil(() => (card = MainCity.Shown<UIPlayerInfoPanel>("UIPlayerInfoPanel")) != null && card.m_playerName.text == "Carol"), "her card did not show");
        Assert.False(popup.gameObject.activeSelf);
        MainCity.Click(card.closeButton.gameObject);
        Assert.True(MainCity.StepUntil(() => MainCity.Shown<UIPlayerInfoPanel>("UIPlayerInfoPanel") == null));

        MainCity.Click(chat.button_openShieldList.gameObject);
        UIChatShieldList blocked = chat.chatShieldList;
        Assert.Equal(new[] { "Carol" }, blocked.grid.GetComponentsInChildren<UILabel>().Select(l => l.text));
        MainCity.Click(blocked.grid.GetComponentInChildren<UIButton>().gameObject);
        Assert.True(MainCity.StepUntil(() => blocked.grid.GetComponentsInChildren<UILabel>().Length == 0 && blocked.emptyTip.activeSelf), "she was not unblocked");
        MainCity.Click(blocked.button_close.gameObject);

        chat.chatWorld.m_editInput.value = "hello world";
        MainCity.Click(chat.chatWorld.button_openBq.gameObject);
        UISprite smile = null;
        Assert.True(MainCity.StepUntil(() => (smile = chat.chatExpression.symbolText.GetComponentsInChildren<UISprite>().FirstOrDefault(e => e.GetComponent<NodeMouseEvent>() != null)) != null),
            "the emoticons did not show");
        MainCity.Click(smile.gameObject);
        Assert.Equal("hello world#1", chat.chatWorld.m_editInput.value);
        Assert.False(chat.chatExpression.gameObject.activeSelf);
        MainCity.Click(chat.chatWorld.button_sendMsg.gameObject);
        Assert.True(MainCity.StepUntil(() => chat.chatWorld.m_editInput.value == string.Empty), "the own message did not come back");
        Assert.Equal("Player:hello world#1", city.chatPushTip.msgLabel.text);
        Assert.True(MainCity.StepUntil(() => chat.chatWorld.symbolText.GetComponentsInChildren<UISprite>().Any(e => e.spriteName.StartsWith("bq_smile"))),
            "the emoticon did not show in the world");
        MainCity.Click(chat.closeButton.gameObject);
        Assert.True(MainCity.StepUntil(() => BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_CHAT) == null));
        MainCity.Click(city.icons.First(i => i.sys == SystemManager.SystemEnum.Chat).button.gameObject);
        Assert.True(MainCity.StepUntil(() => BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_CHAT) != null && chat.chatWorld.gameObject.activeInHierarchy));
        Assert.False(MainCity.StepUntil(() => chat.chatWorld.symbolText.GetComponentsInChildren<UILabel>().Count(l => l.text == "Carol") > 1, 1), "the messages showed twice");
        MainCity.Click(chat.closeButton.gameObject);
        Assert.True(MainCity.StepUntil(() => BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_CHAT) == null));

        MainCity.Click(city.GetIcon(SystemManager.SystemEnum.mission).button.gameObject);
        UIMissionPanelNew missions = null;
        Assert.True(MainCity.StepUntil(() => (missions = MainCity.Shown<UIMissionPanelNew>("missionNew")) != null), "the missions did not open");
        MainCity.Click(missions.button_missionDaily.gameObject);
        UIMissionDailyData task = null;
        Assert.True(MainCity.StepUntil(() => (task = missions.missionDaily.GetComponentsInChildren<UIMissionDailyData>().FirstOrDefault(t => t.taskName.text == "Chat in the world channel")) != null),
            "the daily tasks did not list the world chat");
        Assert.Equal("1/1", task.taskProgress.text);
        Assert.True(task.button_getReward.gameObject.activeSelf, "the world chat's task was not ready to claim");
        missions.ClosePanelImmediate();

        MainCity.Click(city.icons.First(i => i.sys == SystemManager.SystemEnum.social).button.gameObject);
        UIFriendMainPanel social = null;
        Assert.True(MainCity.StepUntil(() => (social = BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_SOCIAL) as UIFriendMainPanel) != null
            && social.m_myFriend.GetShowList().Count == 2));
        UIFriendPanelCheck check = social.m_myFriend.m_checkWindow.GetComponent<UIFriendPanelCheck>();
        UIFriendItemMine[] rows = social.m_myFriend.m_gridObject.GetComponentsInChildren<UIFriendItemMine>();
        MainCity.Click(rows.First(r => r.m_name.text == "Alice").m_checkBtn.gameObject);
        MainCity.StepUntil(() => check.gameObject.activeSelf);
        EngineLoop.Step(); // the window shows
        MainCity.Click(check.m_talkBtn.gameObject);
        Assert.True(MainCity.StepUntil(() => MainCity.Hinted(StrUtil.GetStr("该玩家不在线"))), "the offline friend was not caught");
        MainCity.Click(rows.First(r => r.m_name.text == "Bob").m_checkBtn.gameObject);
        MainCity.StepUntil(() => check.gameObject.activeSelf);
        EngineLoop.Step(); // the window shows
        MainCity.Click(check.m_talkBtn.gameObject);
        UIChatPrivateContent talk = null;
        Assert.True(MainCity.StepUntil(() => (chat = BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_CHAT) as UIChatPanel) != null
            && (talk = chat.chatPrivate.chatPrivateContent).gameObject.activeInHierarchy && talk.nameLabel.text == "Bob"), "the private chat with Bob did not open");
        talk.m_editInput.value = "hi Bob";
        MainCity.Click(talk.button_sendMsg.gameObject);
        Assert.True(MainCity.StepUntil(() => talk.m_editInput.value == string.Empty), "the private message was not taken");
        Assert.Equal("hi Bob", chat.chatPrivate.privateAllArray[20003].getJSONObject(0).getString("message"));
    }

    /// <summary>
    /// The Mail icon opens the mailbox on the newest gift mail and marks it read; taking
    /// its gift puts it in the bag and the game deletes the mail, then the next gift mail (two
    /// items) likewise; the notice left has no gift and no claim, and deleting it leaves the
    /// mailbox empty (its text shows).
    /// </summary>
    static void Mail()
    {
        SummonerBag bag = GameData.instance.summoner.bag;
        int potions = bag.GetItemByID("50101"), ore = bag.GetItemByID("41001"), tickets = bag.GetItemByID("30200");
        UIPanelMainCity city = (UIPanelMainCity)BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_MAINCITY);
        MainCity.Click(city.GetIcon(SystemManager.SystemEnum.Mail).button.gameObject);
        UIMail mail = null;
        Assert.True(MainCity.StepUntil(() => (mail = BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_MAIL) as UIMail) != null
            && mail.m_title.text == "Welcome"), "the mailbox did not show the gift mail");
        UIMailAgent agent = MainThread.instance.nguiManager.mailAgent;
        Assert.Equal(3, agent.mailCount);
        Assert.True(agent.Get(1).isRead);

        MainCity.Click(mail.m_btnGet.gameObject);
        Assert.True(MainCity.StepUntil(() => bag.GetItemByID("50101") == potions + 50), "the gift did not reach the bag");
        Assert.True(MainCity.StepUntil(() => agent.mailCount == 2 && mail.m_title.text == "Arena prize"), "the claimed mail was not deleted");
        Assert.Equal(2, mail.m_items.Count);

        MainCity.Click(mail.m_btnGet.gameObject);
        Assert.True(MainCity.StepUntil(() => bag.GetItemByID("41001") == ore + 3 && bag.GetItemByID("30200") == tickets + 1), "the two gifts did not reach the bag");
        Assert.True(MainCity.StepUntil(() => agent.mailCount == 1 && mail.m_title.text == "Notice"), "the second mail was not deleted");
        Assert.Equal(0, mail.m_items.Count);
        Assert.False(mail.m_btnGet.gameObject.activeSelf);

        MainCity.Click(mail.m_btnDel.gameObject);
        Assert.True(MainCity.StepUntil(() => agent.mailCount == 0 && mail.m_noTip.text == "You have no mail."), "the notice was not deleted");
        mail.ClosePanelImmediate();
    }
}
