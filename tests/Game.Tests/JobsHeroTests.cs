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
    /// Job 9: the ItemCompose icon opens the recipes (ItemCompose.csv: 3 iron ore make an iron
    /// ingot, 4 copper ore a copper ingot); the iron recipe picked and composed, the bag gives up
    /// the ore for the ingot and the result popup shows it. The copper recipe with 2 ore of 4 is
    /// refused with the stand-in's text. The profile's bag then shows the ingot's cell.
    /// </summary>
    static void ItemCompose()
    {
        UIPanelMainCity city = (UIPanelMainCity)BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_MAINCITY);
        SummonerBag bag = GameData.instance.summoner.bag;
        int ore = bag.GetItemByID("41001");
        MainCity.Click(city.GetIcon(SystemManager.SystemEnum.ItemCompose).button.gameObject);
        UIItemComposePanel panel = null;
        Assert.True(MainCity.StepUntil(() => (panel = BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_ITEMCOMPOSE) as UIItemComposePanel) != null
            && panel.itemList.itemObjList.Count > 0), "the compose screen did not open with its recipes");
        UIItemComposeItemShow ingots = panel.itemList.itemObjList[0].GetComponent<UIItemComposeItemShow>();
        Assert.Equal("Ingots", ingots.titleName.text);
        MainCity.Click(ingots.showItemList[0].btnTip.gameObject);
        Assert.Equal("100%", panel.successRateText.text);
        Assert.Equal("[ffffff]" + ore + "[ffffff]/3", panel.costIconRank.GetActiveIconList()[0].itemNum.text);

        MainCity.Click(panel.button_compose.gameObject);
        UIPanelHintEffect result = null;
        Assert.True(MainCity.StepUntil(() => (result = UIPanelBase.Get<UIPanelHintEffect>()) != null && result.gameObject.activeSelf, 15), "the compose showed no result");
        Assert.Equal(1, bag.GetItemByID("41002"));
        Assert.Equal(ore - 3, bag.GetItemByID("41001"));
        Assert.Contains("Iron Ingot", result.m_itemTemplate.itemName.text);
        result.ClosePanelImmediate();

        MainCity.Click(ingots.showItemList[1].btnTip.gameObject);
        Assert.Equal("[ff0000]2[ffffff]/4", panel.costIconRank.GetActiveIconList()[0].itemNum.text);
        MainCity.Click(panel.button_compose.gameObject);
        Assert.True(MainCity.StepUntil(() => NGUIManager.instance.hintPanel.GetComponentsInChildren<UILabel>().Any(l => l.text == "You do not have enough materials.")),
            "too little ore was not refused");
        Assert.Equal(2, bag.GetItemByID("41003"));
        panel.ClosePanelImmediate();

        MainCity.Click(city.button_showRoleInfo.gameObject);
        UIPanelSummonerInfo profile = null;
        Assert.True(MainCity.StepUntil(() => (profile = BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_SUMMONER_INFO) as UIPanelSummonerInfo) != null));
        MainCity.Click(profile.button_bag.gameObject);
        UIBagInfoItem cell = null;
        Assert.True(MainCity.StepUntil(() => (cell = profile.bagInfo.svCacheList.FirstOrDefault(c => c.itemIcon.itemName.text.Contains("Iron Ingot"))) != null), "the bag shows no ingot");
        Assert.Equal("2", profile.bagInfo.svCacheList.Single(c => c.itemIcon.itemName.text.Contains("Iron Ore")).itemIcon.itemNum.text);
        profile.ClosePanelImmediate();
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
