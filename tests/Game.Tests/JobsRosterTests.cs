using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The hero roster, hero development, forge and rune jobs, each from the main city as the player
/// reaches it, against the servers' stand-in.
/// </summary>
[Collection("EngineLoop")]
public class JobsRosterTests
{
    [Fact]
    public void TheHeroHallListsTheOwnedHero()
    {
        MainCity.Run(typeof(JobsRosterTests), nameof(HeroHall));
    }

    /// <summary>
    /// The hall icon's entry: the roster lists hero 101 (owned, unlocked, its power shown) and
    /// puts it in the first lineup slot.
    /// </summary>
    static void HeroHall()
    {
        NGUIManager.instance.hallAgentNew.CheckOpen();
        UIPanelSummonerHallNewTwo hall = null;
        Assert.True(MainCity.StepUntil(() => (hall = BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_SUMMONER) as UIPanelSummonerHallNewTwo) != null
            && hall.m_listRank.Count > 0), "the hero hall did not open with the roster");
        EndlessSVItemNew item = hall.m_listRank.Select(go => go.GetComponent<EndlessSVItemNew>()).Single(i => i.roleid == "101");
        Assert.False(item.sprLock.gameObject.activeSelf, "the owned hero shows locked");
        Assert.Equal(GameData.instance.summoner.GetRoleData("101").m_attriAgent.GetRoleCapacity().ToString(), item.labPoint.text);

        hall.ClosePanelImmediate();
        Assert.True(MainCity.StepUntil(() => BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_SUMMONER) == null));
    }

    [Fact]
    public void AStageUpRaisesTheHerosStage()
    {
        MainCity.Run(typeof(JobsRosterTests), nameof(StageUp));
    }

    /// <summary>
    /// The stage-up button's request for hero 101 (no gear spent): the stand-in's answer raises the
    /// hero's stage by one and the upgrade effect shows.
    /// </summary>
    static void StageUp()
    {
        StageRoleAgent stage = GameData.instance.summoner.GetRoleData("101").stageAgent;
        int before = stage.m_stage;
        NGUIManager.instance.heroStageAgent.SendStageUp("101", new System.Collections.Generic.List<int>());
        UIPanelHintEffect effect = null;
        Assert.True(MainCity.StepUntil(() => stage.m_stage == before + 1 && (effect = UIPanelBase.Get<UIPanelHintEffect>()) != null && effect.gameObject.activeSelf),
            "the stage did not go up");

        effect.ClosePanelImmediate();
    }

    [Fact]
    public void StrengtheningARuneRaisesItsStar()
    {
        MainCity.Run(typeof(JobsRosterTests), nameof(RuneStrengthen));
    }

    /// <summary>
    /// The rune bag pushed on the way in holds rune 60001 at one star; the strengthen request for it
    /// brings it to two stars and the strengthen effect shows.
    /// </summary>
    static void RuneStrengthen()
    {
        RuneNewData runes = GameData.instance.summoner.runeNewData;
        Assert.Equal(1, runes.RuneStar("60001"));
        NGUIManager.instance.runeAgent.SendUpgrade("60001");
        UIPanelHintEffect effect = null;
        Assert.True(MainCity.StepUntil(() => runes.RuneStar("60001") == 2 && (effect = UIPanelBase.Get<UIPanelHintEffect>()) != null && effect.gameObject.activeSelf),
            "the rune's star did not go up");

        effect.ClosePanelImmediate();
    }
}
