using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The heroes and items, each from the main city as the player reaches it, against the servers'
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
    /// The ItemCompose icon opens the recipes (ItemCompose.csv: 3 iron ore make an iron
    /// ingot, 4 copper ore a copper ingot); the iron recipe picked and composed, the bag gives up
    /// the ore for the ingot and the result popup shows it. The copper recipe with 2 ore of 4 is
    /// refused with the stand-in's text; the copper ore's tips list where to get it, and the Forest
    /// Path way leads to that level's select screen. The profile's bag then shows the ingot's cell.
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
        Assert.False(result.m_failSpri.gameObject.activeInHierarchy);
        result.ClosePanelImmediate();

        MainCity.Click(ingots.showItemList[1].btnTip.gameObject);
        Assert.Equal("[ff0000]2[ffffff]/4", panel.costIconRank.GetActiveIconList()[0].itemNum.text);
        MainCity.Click(panel.button_compose.gameObject);
        Assert.True(MainCity.StepUntil(() => NGUIManager.instance.hintPanel.GetComponentsInChildren<UILabel>().Any(l => l.text == "You do not have enough materials.")),
            "too little ore was not refused");
        Assert.Equal(2, bag.GetItemByID("41003"));

        MainCity.Click(panel.costIconRank.GetActiveIconList()[0].btnTip.gameObject);
        UIItemTips1 tips = null;
        Assert.True(MainCity.StepUntil(() => (tips = MainCity.Shown<UIItemTips1>("UIItemTips1")) != null), "the ore's tips did not open");
        UIItemGetWay[] ways = tips.itemList.itemObjList.Where(o => o.activeSelf).Select(o => o.GetComponent<UIItemGetWay>()).ToArray();
        Assert.Equal(new[] { "Forest Path", "Wolf Den" }, ways.Select(w => w.wayText1.text));
        MainCity.Click(ways[0].GoTo.gameObject);
        Assert.True(MainCity.StepUntil(() => BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_LEVEL_SELECT_NEW) is UIPanelLevelSelectNew select
            && select.m_levelName.text == "Forest Path"), "the way did not lead to Forest Path's select screen");
        UIPanelMapNew.Close();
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
    /// The slave icon opens the soul atlas (SoulOdd.csv's three souls, with the cards
    /// held). The Fire Soul's card opens its page (12 shards of 10): compose brings the card, and
    /// its dispose gives 5 crystals. The Water Soul's page (4 shards of 10) refuses to compose with
    /// its text. The fragment tab counts the shards; disposing all green and blue souls gives their
    /// crystals (2 x 2 + 1 x 3) and empties them from the bag. After a logout and a new entry the
    /// atlas is gone with the other screens, and an ingot composed then refreshes none of its cards.
    /// </summary>
    static void SoulCompose()
    {
        UIPanelMainCity city = (UIPanelMainCity)BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_MAINCITY);
        SummonerBag bag = GameData.instance.summoner.bag;
        MainCity.Click(city.GetIcon(SystemManager.SystemEnum.slave).button.gameObject);
        SoulIllustrated atlas = null;
        Assert.True(MainCity.StepUntil(() => (atlas = BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_SOUL_ILLUSTRATED) as SoulIllustrated) != null
            && atlas.GetComponentsInChildren<SoulItem>().Length == 3), "the soul atlas did not open with its souls");
        System.Func<string, SoulItem> soul = id => atlas.GetComponentsInChildren<SoulItem>().Single(i => i.m_soulID == id);
        Assert.Equal("2", soul("51002").m_item.itemNum.text);

        MainCity.Click(soul("51001").m_btnButton.gameObject);
        SoulInformation card = null;
        Assert.True(MainCity.StepUntil(() => (card = BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_SOUL_INFORMATION) as SoulInformation) != null), "the card did not open its page");
        Assert.Equal("12/10", card.m_lblSoulFragmentCount.text);
        MainCity.Click(card.m_btnComposeSoul.gameObject);
        Assert.True(MainCity.StepUntil(() => card.m_lblSoulCount.text == "[c48d51]拥有：1张"), "the compose brought no card");
        Assert.Equal(2, bag.GetItemByID("51101"));
        Assert.True(MainCity.StepUntil(() => UIPanelBase.Get<UIPanelHintEffect>() != null && UIPanelBase.Get<UIPanelHintEffect>().gameObject.activeSelf));
        UIPanelBase.Get<UIPanelHintEffect>().ClosePanelImmediate();
        MainCity.Click(card.m_btnDisposeSoul.gameObject);
        Assert.Equal("X 5", card.m_SoulPageConfirmDispose.m_lblItemNumber.text);
        MainCity.Click(card.m_SoulPageConfirmDispose.m_btnConfirm.gameObject);
        Assert.True(MainCity.StepUntil(() => card.m_lblSoulCount.text == "[c48d51]拥有：0张"), "the dispose took no card");
        Assert.Equal(5, bag.GetItemByID("51100"));
        Assert.True(MainCity.StepUntil(() => UIPanelBase.Get<UIPanelHintEffect>() != null && UIPanelBase.Get<UIPanelHintEffect>().gameObject.activeSelf));
        UIPanelBase.Get<UIPanelHintEffect>().ClosePanelImmediate();
        card.ClosePanel();

        MainCity.Click(soul("51002").m_btnButton.gameObject);
        Assert.True(MainCity.StepUntil(() => card.gameObject.activeInHierarchy && card.m_lblSoulFragmentCount.text == "4/10"));
        MainCity.Click(card.m_btnUnComposeSoul.gameObject);
        Assert.Contains(NGUIManager.instance.hintPanel.GetComponentsInChildren<UILabel>(), l => l.text == "Too few shards to compose this soul.");
        card.ClosePanel();

        MainCity.Click(atlas.m_gopItemGruop.m_itemExList[1].gameObject);
        Assert.Equal("4", soul("51002").m_item.itemNum.text);
        MainCity.Click(atlas.m_gopItemGruop.m_itemExList[0].gameObject);
        MainCity.Click(atlas.m_btnDisposeAll.gameObject);
        SoulPageDispose dispose = atlas.m_pgeSoulDispose;
        EngineLoop.Step();
        MainCity.Click(dispose.m_tgeGreen.gameObject);
        MainCity.Click(dispose.m_tgeBlue.gameObject);
        Assert.Equal(new[] { "0", "4", "3" }, dispose.m_list_resolve.Select(l => l.text));
        MainCity.Click(dispose.m_btnConfirm.gameObject);
        Assert.True(MainCity.StepUntil(() => bag.GetItemByID("51100") == 5 + 4 + 3), "the dispose gave no crystals");
        Assert.Equal(0, bag.GetItemByID("51002") + bag.GetItemByID("51003"));
        atlas.ClosePanelImmediate();

        LoginGamePanel login = MainCity.Logout(city);
        MainCity.Click(login.enterButton.gameObject);
        Assert.True(MainCity.StepUntil(() => (city = BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_MAINCITY) as UIPanelMainCity) != null
            && !MainThread.instance.roomManager.isChangeing, 60), "the main city did not open again");
        Assert.True(atlas == null, "the atlas was not let go with the other screens");
        int cardRefreshes = 0;
        CE.Connection<int> onCardRefresh = CE.GlobalEventSet.SubscribeEvent(CE.eEventType.SOUL_PLAYER_BAG_FRESH, args => { cardRefreshes++; return true; });
        try
        {
            MainCity.Click(city.GetIcon(SystemManager.SystemEnum.ItemCompose).button.gameObject);
            UIItemComposePanel compose = null;
            Assert.True(MainCity.StepUntil(() => (compose = BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_ITEMCOMPOSE) as UIItemComposePanel) != null
                && compose.itemList.itemObjList.Count > 0), "the compose screen did not open");
            MainCity.Click(compose.itemList.itemObjList[0].GetComponent<UIItemComposeItemShow>().showItemList[0].btnTip.gameObject);
            MainCity.Click(compose.button_compose.gameObject);
            Assert.True(MainCity.StepUntil(() => GameData.instance.summoner.bag.GetItemByID("41002") == 1), "the ingot was not composed");
            Assert.Equal(0, cardRefreshes);
        }
        finally
        {
            onCardRefresh.disconnect();
        }
    }
}
