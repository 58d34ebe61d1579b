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
    /// Job 10: the rune icon opens the runes (three held, no hole open). The first hole is bought
    /// (500 gold, FuWenOpenConfig.csv); the Rune of Might is set in it from its details and shows
    /// its effect (FuWenEffect.csv). Strengthened twice it pays 3 then 5 dust (FuWenQuaStar.csv) for
    /// star 3; a third time, 4 dust of 8, its check refuses with its text. Taken off, the hole is
    /// empty again.
    /// </summary>
    static void RuneStrengthen()
    {
        UIPanelMainCity city = (UIPanelMainCity)BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_MAINCITY);
        RuneNewData runes = GameData.instance.summoner.runeNewData;
        SummonerBag bag = GameData.instance.summoner.bag;
        MainCity.Click(city.GetIcon(SystemManager.SystemEnum.rune).button.gameObject);
        UIRunePanelShow panel = null;
        Assert.True(MainCity.StepUntil(() => (panel = BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_RUNE) as UIRunePanelShow) != null
            && panel.m_group.Count == 3), "the rune panel did not list the runes");
        MainCity.Click(panel.m_listItem[0].m_itemEx.gameObject);
        MainCity.Click(NGUIManager.instance.hintPanel.comfirmManager.mButton_OK.gameObject);
        Assert.True(MainCity.StepUntil(() => runes.m_rune_hole_id.Count == 1), "the hole did not open");
        Assert.Equal(9500, GameData.instance.summoner.money.GetById(0));

        UIItemRune might = Enumerable.Range(0, 3).Select(i => panel.m_group.GetItem<UIItemRune>(i)).Single(r => r.GetComponent<UIRuneIcon>().m_lable.text.Contains("Might"));
        MainCity.Click(might.m_item_ex.gameObject);
        UIRuneDetailsPanel details = null;
        Assert.True(MainCity.StepUntil(() => (details = MainCity.Shown<UIRuneDetailsPanel>("RuneDetailPanel")) != null), "the rune's details did not open");
        MainCity.Click(details.m_equipEx.gameObject);
        Assert.True(MainCity.StepUntil(() => runes.IsEquip("60001") == 1 && panel.m_show_text.m_item_text[0].m_now_lable.text == "Armour +2"), "the rune was not set in");

        MainCity.Click(panel.m_listItem[0].m_itemEx.gameObject);
        Assert.True(MainCity.StepUntil(() => MainCity.Shown<UIRuneDetailsPanel>("RuneDetailPanel") != null));
        MainCity.Click(details.m_intensifyEx.gameObject);
        UIRuneIntensify strengthen = null;
        Assert.True(MainCity.StepUntil(() => (strengthen = MainCity.Shown<UIRuneIntensify>("FuwenIntensify")) != null), "the strengthen screen did not open");
        Assert.Equal("[ffffff]12/3", strengthen.m_rune_need[0].m_value_lable.text);
        MainCity.Click(strengthen.m_intensify_btn.gameObject);
        Assert.True(MainCity.StepUntil(() => runes.RuneStar("60001") == 2 && strengthen.m_rune_need[0].m_value_lable.text == "[ffffff]9/5"), "the first strengthen did not pay");
        MainCity.Click(strengthen.m_intensify_btn.gameObject);
        Assert.True(MainCity.StepUntil(() => runes.RuneStar("60001") == 3 && bag.GetItemByID("60101") == 4), "the second strengthen did not pay");
        Assert.Equal("Armour +8", strengthen.m_next_lable.text);
        Assert.True(MainCity.StepUntil(() => strengthen.m_rune_need[0].m_value_lable.text == "[fb3939]4/8"));
        MainCity.Click(strengthen.m_intensify_btn.gameObject);
        Assert.Contains(NGUIManager.instance.hintPanel.GetComponentsInChildren<UILabel>(), l => l.text == "材料不足");
        Assert.Equal(3, runes.RuneStar("60001"));
        strengthen.ClosePanel();

        MainCity.Click(panel.m_listItem[0].m_itemEx.gameObject);
        Assert.True(MainCity.StepUntil(() => MainCity.Shown<UIRuneDetailsPanel>("RuneDetailPanel") != null));
        MainCity.Click(details.m_takeOffBtn.gameObject);
        Assert.True(MainCity.StepUntil(() => runes.IsEquip("60001") == -1 && runes.m_rune_hole_id[0] == "0"), "the rune was not taken off");
        panel.ClosePanelImmediate();
    }
}
