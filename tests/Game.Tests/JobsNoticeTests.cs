using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The notice, story and shared-popup jobs (40-44), each from the main city as the player reaches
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
    /// Job 41: in the main city the servers push their running server notice and a game notice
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
    /// Job 44: a mode's rules button (the demon tower's) opens the rules dialog with that mode's
    /// text from RuleConfig.csv, laid out as rich text; its close button closes it.
    /// </summary>
    static void RulesText()
    {
        UIPanelDescEx.Open(RuleState.SuoYaoTa);
        UIPanelDescEx panel = null;
        Assert.True(MainCity.StepUntil(() => (panel = MainCity.Shown<UIPanelDescEx>("UIPanelDescEx")) != null && panel.desText.Text.Length > 0));
        Assert.Equal(RulesDesData.GetRuleInfo("16").m_des, panel.desText.Text);
        Assert.StartsWith("Climb", panel.desText.Text);

        MainCity.Click(panel.button_close.gameObject);
        Assert.True(MainCity.StepUntil(() => MainCity.Shown<UIPanelDescEx>("UIPanelDescEx") == null));
    }
}
