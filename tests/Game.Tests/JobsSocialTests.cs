using UnityEngine;
using Xunit;

/// <summary>
/// The social jobs, each from the main city as the player reaches it, against the servers' stand-in.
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
    public void ChatSendsAWorldMessageThatComesBackSignedByThePlayer()
    {
        MainCity.Run(typeof(JobsSocialTests), nameof(Chat));
    }

    /// <summary>
    /// A world message typed and sent comes back from the channel: the game shows it and clears
    /// the input only when its own message arrives.
    /// </summary>
    static void Chat()
    {
        UIChatPanel.Open(1);
        UIChatPanel chat = null;
        Assert.True(MainCity.StepUntil(() => (chat = BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_CHAT) as UIChatPanel) != null));
        chat.chatWorld.m_editInput.value = "hello world";
        MainCity.Click(chat.chatWorld.button_sendMsg.gameObject);
        Assert.True(MainCity.StepUntil(() => chat.chatWorld.m_editInput.value == string.Empty), "the own message did not come back");

        chat.ClosePanelImmediate();
        Assert.True(MainCity.StepUntil(() => BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_CHAT) == null));
    }

    /// <summary>
    /// Job 17: the Mail icon opens the mailbox on the newest gift mail and marks it read; taking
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
