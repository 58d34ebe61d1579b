using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The hero and item jobs, each from the main city as the player reaches it, against the servers'
/// stand-in.
/// </summary>
[Collection("EngineLoop")]
public class JobsHeroTests
{
    [Fact]
    public void ItemComposeTurnsTheRecipesMaterialsIntoItsTarget()
    {
        MainCity.Run(typeof(JobsHeroTests), nameof(ItemCompose));
    }

    /// <summary>
    /// The compose screen, a recipe picked (3 ore make 1 ingot), the compose button: the bag loses
    /// the ore and gains the ingot.
    /// </summary>
    static void ItemCompose()
    {
        SummonerBag bag = GameData.instance.summoner.bag;
        int ore = bag.GetItemByID("41001");
        int ingots = bag.GetItemByID("41002");
        Assert.True(ore >= 3, "the stand-in's bag holds too little ore");
        NGUIManager.instance.ShowPanel(UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_ITEMCOMPOSE), null);
        UIItemComposePanel panel = null;
        Assert.True(MainCity.StepUntil(() => (panel = BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_ITEMCOMPOSE) as UIItemComposePanel) != null),
            "the compose screen did not open");
        panel.DealShow(UIItemComposeConfigLoad.Get(1).itemComposeConfigList[0]);
        Assert.Equal("100%", panel.successRateText.text);

        MainCity.Click(panel.button_compose.gameObject);
        Assert.True(MainCity.StepUntil(() => bag.GetItemByID("41002") == ingots + 1), "the ingot did not come into the bag");
        Assert.Equal(ore - 3, bag.GetItemByID("41001"));

        panel.ClosePanelImmediate();
        Assert.True(MainCity.StepUntil(() => BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_ITEMCOMPOSE) == null));
    }

    [Fact]
    public void SoulShardsComposeIntoTheirSoulCard()
    {
        MainCity.Run(typeof(JobsHeroTests), nameof(SoulCompose));
    }

    /// <summary>
    /// The soul atlas, a soul's shard popup (as tapping its card opens it: 12 held, 10 needed), the
    /// compose button: the bag gives up 10 shards and holds the soul card.
    /// </summary>
    static void SoulCompose()
    {
        SummonerBag bag = GameData.instance.summoner.bag;
        int shardsHeld = bag.GetItemByID("51101");
        int cards = bag.GetItemByID("51001");
        NGUIManager.instance.ShowPanel(UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_SOUL_ILLUSTRATED), null);
        SoulIllustrated atlas = null;
        Assert.True(MainCity.StepUntil(() => (atlas = BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_SOUL_ILLUSTRATED) as SoulIllustrated) != null),
            "the soul atlas did not open");
        SoulFragmentInformation shards = atlas.m_pgeSoulFragmentInformation;
        shards.gameObject.SetActive(true);
        shards.init("51001");
        Assert.Contains(shardsHeld.ToString(), shards.m_lblItemNumber.text);
        Assert.True(shards.m_btnCompose.gameObject.activeSelf, "enough shards but no compose button");

        MainCity.Click(shards.m_btnCompose.gameObject);
        Assert.True(MainCity.StepUntil(() => bag.GetItemByID("51001") == cards + 1), "the soul card did not come into the bag");
        Assert.Equal(shardsHeld - 10, bag.GetItemByID("51101"));

        atlas.ClosePanelImmediate();
        Assert.True(MainCity.StepUntil(() => BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_SOUL_ILLUSTRATED) == null));
    }
}
