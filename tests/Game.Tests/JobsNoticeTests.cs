using UnityEngine;
using Xunit;

/// <summary>
/// The notices, story and shared popups, each from the main city as the player reaches
/// it, against the servers' stand-in.
/// </summary>
[Collection("EngineLoop")]
public class JobsNoticeTests
{
    [Fact]
    public void TheMarqueeScrollsTheServersNoticeAndAGameNotice()
    {
        MainCity.Run(typeof(JobsNoticeTests), nameof(Marquee));
    }

    /// <summary>
    /// In the main city the servers push their running server notice and a game notice
    /// (a table type whose item id the game names); the marquee scrolls the server notice first,
    /// right to left, then the game notice.
    /// </summary>
    static void Marquee()
    {
        UINoticeManager marquee = NGUIManager.instance.hintPanel.noticeManager;
        Assert.True(MainCity.StepUntil(() => marquee.m_textLabel.Text.Contains("The server restarts at 24:00 for maintenance.")),
            "the marquee did not show the server notice");
        float start = marquee.m_textLabel.transform.localPosition.x;
        Assert.True(MainCity.StepUntil(() => marquee.m_textLabel.transform.localPosition.x < start - 50f), "the notice does not scroll");
        Assert.True(MainCity.StepUntil(() => marquee.m_textLabel.Text.Contains("Alice bought Stamina Potion in the shop!"), 40),
            "the marquee did not show the game notice");
    }

    [Fact]
    public void ARulesButtonShowsTheModesRulesText()
    {
        MainCity.Run(typeof(JobsNoticeTests), nameof(RulesText));
    }

    /// <summary>
    /// The ring match's rules button (main city arena icon, the hub's ring button) opens the
    /// rules dialog with the ring's rule text from RuleConfig.csv, its daily ranking rewards laid in
    /// as rich text, one line a rank range with the reward's icon and count; its close button closes it.
    /// </summary>
    static void RulesText()
    {
        MainCity.Click(((UIPanelMainCity)BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_MAINCITY)).GetIcon(SystemManager.SystemEnum.arena).button.gameObject);
        UIPanelArenaMain hub = null;
        Assert.True(MainCity.StepUntil(() => (hub = MainCity.Shown<UIPanelArenaMain>("arenaMain")) != null), "the arena hub did not open");
        MainCity.Click(hub.botton_enterRing.gameObject);
        UIRingNewMainPanel ring = null;
        Assert.True(MainCity.StepUntil(() => (ring = MainCity.Shown<UIRingNewMainPanel>(typeof(UIRingNewMainPanel).Name)) != null), "the ring match did not open");

        MainCity.Click(ring.m_ruleBtn.gameObject);
        UIPanelDescEx panel = null;
        Assert.True(MainCity.StepUntil(() => (panel = MainCity.Shown<UIPanelDescEx>("UIPanelDescEx")) != null && panel.desText.Text.Length > 0), "the rules dialog did not open");
        string[] lines = panel.desText.Text.Split('\n');
        Assert.Matches(@"^Hold a ring to earn medals every minute\. Daily ranking rewards:#r#r +第1名#x\d+ #W#iicon_41001\[30,30\]#i5#x\d+$", lines[0]);
        Assert.Matches(@"^#r +第2-10名#x\d+ #W#iicon_41001\[30,30\]#i1#x\d+$", lines[1]);

        MainCity.Click(panel.button_close.gameObject);
        Assert.True(MainCity.StepUntil(() => MainCity.Shown<UIPanelDescEx>("UIPanelDescEx") == null));
    }
}
