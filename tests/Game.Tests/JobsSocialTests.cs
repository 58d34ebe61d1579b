using UnityEngine;
using Xunit;

/// <summary>
/// The social jobs, each from the main city as the player reaches it, against the servers' stand-in.
/// </summary>
[Collection("EngineLoop")]
public class JobsSocialTests
{
    [Fact]
    public void MailShowsTheMailboxAndClaimingAllGiftsDeletesTheMail()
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
    /// The mailbox shows the gift mail first and marks it read; taking its gifts leaves it with
    /// every gift got, so the game deletes it and the other mail is shown.
    /// </summary>
    static void Mail()
    {
        UIMail.Open();
        UIMail mail = null;
        Assert.True(MainCity.StepUntil(() => (mail = BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_MAIL) as UIMail) != null
            && mail.m_title.text == "Welcome"), "the mailbox did not show the gift mail");
        UIMailAgent agent = MainThread.instance.nguiManager.mailAgent;
        Assert.Equal(2, agent.mailCount);
        Assert.True(agent.Get(1).isRead);

        MainCity.Click(mail.m_btnGet.gameObject);
        Assert.True(MainCity.StepUntil(() => agent.mailCount == 1 && mail.m_title.text == "Notice"), "the claimed mail was not deleted");
        Assert.Null(agent.Get(1));

        mail.ClosePanelImmediate();
        Assert.True(MainCity.StepUntil(() => BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_MAIL) == null));
    }
}
