using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The hero roster, hero development, forge and runes, each from the main city as the player
/// reaches it, against the servers' stand-in.
/// </summary>
[Collection("EngineLoop")]
public class JobsRosterTests
{
    [Fact]
    public void TheHeroHallUnlocksAHeroAndSavesTheLineup()
    {
        MainCity.Run(typeof(JobsRosterTests), nameof(HeroHall));
    }

    /// <summary>
    /// Whether a hint with that text shows.
    /// </summary>
    static bool Hinted(string text)
    {
        return NGUIManager.instance.hintPanel.GetComponentsInChildren<UILabel>(true).Any(l => l.text == text);
    }

    static string SkillTip(GameObject tip)
    {
        return tip.transform.Find("Lab_skillDescription").GetComponent<UILabel>().text;
    }

    static EndlessSVItemNew HallItem(UIPanelSummonerHallNewTwo hall, string roleid)
    {
        return hall.m_listRank.Select(go => go.GetComponent<EndlessSVItemNew>()).Single(i => i.roleid == roleid);
    }

    /// <summary>
    /// The city shows the team's power (10) and no confirm box; the summonerHall icon opens the hall:
    /// its hero models shown, three heroes with their power, the Mage locked. An empty main slot is
    /// refused with its text, as is the Mage's
    /// unlock with 5 of his 10 tokens (the draw brings the rest: JobsStoreTests); the Mage's, the
    /// Swordsman's and the Archer's details show their first skill's tip, a tap on another skill that
    /// one's; the detail's lineup button puts the Swordsman back and the Archer beside him, and leaving
    /// the hall saves the lineup, whose power (40) the city then shows. The hero's costumes open with
    /// no error line for their view; turned to the Archer, they sell his Green Ranger for 50 diamonds
    /// with its text; his Sky Ranger's 500 are more than the player holds and are refused. His
    /// starting costume, worn, offers its take-off, the bought Green Ranger its wear, neither a price.
    /// </summary>
    static void HeroHall()
    {
        UIPanelMainCity city = (UIPanelMainCity)BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_MAINCITY);
        Assert.Equal("10", city.label_capacity.text);
        Assert.False(NGUIManager.instance.hintPanel.comfirmManager.gameObject.activeInHierarchy, "a confirm box stands open in the city");
        MainCity.Click(city.GetIcon(SystemManager.SystemEnum.summonerHall).button.gameObject);
        UIPanelSummonerHallNewTwo hall = null;
        Assert.True(MainCity.StepUntil(() => (hall = BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_SUMMONER) as UIPanelSummonerHallNewTwo) != null
            && hall.m_listRank.Count == 3 && !hall.IsHandleing()), "the hero hall did not open with the roster");
        Assert.True(MainCity.StepUntil(() => hall.m_mods.gameObject.activeInHierarchy && hall.m_mods.HaveModelShowing()), "the hall shows no hero models");
        Assert.Equal(new[] { "10", "30", "41" }, new[] { "101", "102", "103" }.Select(id => HallItem(hall, id).labPoint.text));
        Assert.True(HallItem(hall, "103").sprLock.gameObject.activeSelf, "the Mage is not shown locked");
        Assert.Equal("Swordsman", hall.m_arrayContainer[0].lab_name.text);
        Assert.False(hall.m_arrayContainer[2].isOpen, "the third slot is open below its level");

        MainCity.Click(hall.m_arrayContainer[0].btn_del.gameObject);
        MainCity.Click(hall.m_btnReturn.gameObject);
        Assert.True(Hinted("Choose a main hero first."), "the empty main slot was not refused");
        Assert.Same(hall, BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_SUMMONER));

        SummonerDataMe summoner = GameData.instance.summoner;
        UIHeroDetailNew detail = null;
        MainCity.Click(HallItem(hall, "103").uiButton.gameObject);
        Assert.True(MainCity.StepUntil(() => (detail = MainCity.Shown<UIHeroDetailNew>("heroDetailNew")) != null), "the hero's detail did not open");
        Assert.Equal("Unlocked with 10 Mage Tokens.", detail.m_lock_lable.text);
        Assert.Equal("Hurls a bolt of fire at a foe.", SkillTip(detail.skillTips00));
        MainCity.Click(detail.m_groupEx.GetItem<HeroSKillIcon>(1).gameObject);
        Assert.True(detail.skillTips01.activeSelf && !detail.skillTips00.activeSelf, "the second skill's tip did not show");
        Assert.Equal("Freezes the foes around.", SkillTip(detail.skillTips01));
        MainCity.Click(detail.btn_Open.gameObject);
        Assert.True(Hinted("Not enough materials to unlock this hero."), "the Mage was unlocked with 5 tokens of 10");
        Assert.True(summoner.GetRoleData("103").m_isLock);
        MainCity.Click(detail.m_btn_return.gameObject);

        foreach (string id in new[] { "101", "102" })
        {
            MainCity.Click(HallItem(hall, id).uiButton.gameObject);
            Assert.True(MainCity.StepUntil(() => (detail = MainCity.Shown<UIHeroDetailNew>("heroDetailNew")) != null && detail.btn_GoSite.isEnabled));
            Assert.Equal(id == "101" ? "Throws a blade of wind that lowers the armour of those it cuts." : "Shoots an arrow through a line of foes.", SkillTip(detail.skillTips00));
            MainCity.Click(detail.btn_GoSite.gameObject);
            Assert.True(MainCity.StepUntil(() => hall.m_arrayContainer.Any(c => c.heroID == id)), "the hero did not go into the lineup");
        }
        Assert.Equal(new[] { "101", "102" }, hall.m_arrayContainer.Take(2).Select(c => c.heroID));
        Assert.Equal("2", HallItem(hall, "102").labSite.text);

        MainCity.Click(hall.m_btnReturn.gameObject);
        Assert.True(MainCity.StepUntil(() => summoner.GetBattleList().Count == 2 && BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_SUMMONER) == null),
            "the lineup was not saved");
        Assert.Equal(new[] { "101", "102" }, summoner.GetBattleList());
        Assert.True(MainCity.StepUntil(() => city.label_capacity.text == "40"), "the city's power did not follow the lineup");

        MainCity.Click(city.GetIcon(SystemManager.SystemEnum.hero).button.gameObject);
        UIHeroInfoPanel info = null;
        Assert.True(MainCity.StepUntil(() => (info = BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_HERO_INFO_NEW) as UIHeroInfoPanel) != null), "the hero's info did not open");
        UIFashionShow costumes = null;
        System.IO.StringWriter log = new System.IO.StringWriter();
        System.IO.TextWriter console = System.Console.Out;
        System.Console.SetOut(log);
        try
        {
            MainCity.Click(info.toFashion.gameObject);
            Assert.True(MainCity.StepUntil(() => (costumes = MainCity.Shown<UIFashionShow>("FashionShow")) != null), "the costumes did not open");
        }
        finally
        {
            System.Console.SetOut(console);
        }
        Assert.DoesNotContain("FashionShow.prefab", log.ToString());
        MainCity.Click(costumes.m_next_btn.gameObject);
        FashionData archer = summoner.GetRoleData("102").fashionData;
        int diamonds = summoner.money.GetById(1);
        UIComfirmManager confirm = NGUIManager.instance.hintPanel.comfirmManager;
        UiFashionRight right = costumes.m_right_class;
        System.Func<string> buttons = () => string.Join(" ", new[] { right.m_put_btn, right.m_take_btn, right.m_buy_btn }.Where(b => b.gameObject.activeInHierarchy).Select(b => b.name))
            + (right.m_price.gameObject.activeInHierarchy ? " " + right.m_price.text : "");
        Assert.Equal("m_take_btn", buttons());
        foreach (string id in new[] { "90205", "90206" })
        {
            MainCity.Click(costumes.m_itemGrop.m_itemExList.Single(i => i.GetComponent<UIFashionTable>().m_prop_id == id).gameObject);
            string price = id == "90205" ? "50" : "500";
            Assert.Equal("m_buy_btn " + price, buttons());
            Assert.Equal("Sold for " + price + " diamonds.", right.m_get_lable.text);
            MainCity.Click(right.m_buy_btn.gameObject);
            Assert.True(MainCity.StepUntil(() => confirm.gameObject.activeInHierarchy && confirm.mText.text == "您是否确定花" + price + "钻石购买时装"), "the buy did not ask first");
            MainCity.Click(confirm.mButton_OK.gameObject);
            if (id == "90205")
            {
                Assert.True(MainCity.StepUntil(() => archer.IsHave(id) && confirm.gameObject.activeInHierarchy && confirm.mText.text == "要现在切换外观吗？"), "the Green Ranger was not bought");
                MainCity.Click(confirm.mButton_Cancel.gameObject);
                Assert.Equal("m_put_btn", buttons());
            }
        }
        Assert.True(MainCity.StepUntil(() => MainCity.Hinted("钻石不足！购买时装需要500钻石")), "the costume the diamonds cannot pay was not refused");
        Assert.False(archer.IsHave("90206"));
        Assert.Equal(diamonds - 50, summoner.money.GetById(1));
        foreach (string id in new[] { "90205", "90204" })
        {
            MainCity.Click(costumes.m_itemGrop.m_itemExList.Single(i => i.GetComponent<UIFashionTable>().m_prop_id == id).gameObject);
            Assert.Equal(id == "90205" ? "m_put_btn" : "m_take_btn", buttons());
        }
    }

    [Fact]
    public void HeroDevelopmentLevelsASkillAndRaisesTheStage()
    {
        MainCity.Run(typeof(JobsRosterTests), nameof(HeroDevelopment));
    }

    /// <summary>
    /// The skill icon opens the hero's skill tab: the Wind Blade's second level is learnt for its
    /// books and gold, the third, whose gold the player lacks, is refused with its text. The stage
    /// tab raises the hero to stage 1 for two stage stones. On the soul chain tab the Blade chain,
    /// whose Fire Soul is not held, answers a tap with its text.
    /// </summary>
    static void HeroDevelopment()
    {
        UIPanelMainCity city = (UIPanelMainCity)BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_MAINCITY);
        MainCity.Click(city.GetIcon(SystemManager.SystemEnum.skill).button.gameObject);
        UIHeroInfoPanel info = null;
        Assert.True(MainCity.StepUntil(() => (info = BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_HERO_INFO_NEW) as UIHeroInfoPanel) != null
            && info.skillInfo.activeSelf), "the hero's skill tab did not open");
        UIPanelSkillNew2 skills = info.skillInfo.GetComponentInChildren<UIPanelSkillNew2>();
        Assert.Equal(new[] { "Wind Blade", "Wind Blade II", "Wind Blade III" },
            Enumerable.Range(0, 3).Select(i => skills.skillTreeFir.GetItem<UISkillItem>(i).name.text));

        SummonerDataMe summoner = GameData.instance.summoner;
        SkillLevelAgent hero = summoner.GetRoleData("101").skillLevelAgent;
        UISkillItem second = skills.skillTreeFir.GetItem<UISkillItem>(1);
        MainCity.Click(second.itemEx.gameObject);
        Assert.Equal("Wind Blade II", skills.uiDesView.skillName.text);
        MainCity.Click(skills.uiDesView.btnLvUp.gameObject);
        Assert.True(MainCity.StepUntil(() => hero.GetSkillLevel(0) == 2), "the skill did not level up");
        Assert.Equal(7000, summoner.money.GetById(0));
        Assert.Equal(4, summoner.bag.GetItemByID("30501"));
        Assert.Equal((int)UISkillItem.State.normal, second.itemEx.m_curState);

        MainCity.Click(skills.skillTreeFir.GetItem<UISkillItem>(2).itemEx.gameObject);
        MainCity.Click(skills.uiDesView.btnLvUp.gameObject);
        Assert.True(MainCity.StepUntil(() => Hinted("You cannot learn this skill level: too little gold or materials or too low a level.")),
            "the level the gold cannot pay was not refused");
        Assert.Equal(2, hero.GetSkillLevel(0));

        MainCity.Click(info.stage.gameObject);
        Assert.True(MainCity.StepUntil(() => info.stageInfo.activeSelf), "the stage tab did not open");
        MainCity.Click(info.StageView.m_btnStageUp.gameObject);
        UIPanelHeroStageUp stageUp = null;
        Assert.True(MainCity.StepUntil(() => (stageUp = MainCity.Shown<UIPanelHeroStageUp>("HeroStageUp")) != null), "the stage-up screen did not open");
        Assert.Equal("6/2", stageUp.m_costGroup.GetItem<UIStageCostMaterialItem>(0).cost.text);
        MainCity.Click(stageUp.m_btnUp.gameObject);
        Assert.True(MainCity.StepUntil(() => summoner.GetRoleData("101").stageAgent.m_stage == 1 && info.StageView.m_stage.text == "+1"), "the stage did not go up");
        Assert.Equal(4, summoner.bag.GetItemByID("30601"));
        stageUp.ClosePanelImmediate();

        MainCity.Click(info.fightSpirit.gameObject);
        SoulChainItem chain = null;
        Assert.True(MainCity.StepUntil(() => (chain = info.fightSpiritInfo.GetComponentInChildren<SoulChainItem>()) != null), "the soul chain tab did not open");
        Assert.Equal("[909090]Blade chain", chain.m_lblName.text);
        MainCity.Click(chain.m_btnActiveless.gameObject);
        Assert.True(Hinted("Hold this chain's souls to activate it."), "the chain whose soul is not held gave no hint");
    }

    [Fact]
    public void TheForgeUpgradesAndComposesGear()
    {
        string file = MainCity.PlayerFile("forge", json =>
        {
            JSONArray gear = json.getJSONObject("summoner").getJSONArray("heroEquipList");
            for (int i = 0; i < gear.length(); i++)
            {
                if (gear.getJSONObject(i).getInt("equipId") == 6)
                {
                    gear.getJSONObject(i).put("wakeMap", new JSONObject("{\"10\":{\"id\":10,\"type\":1,\"qua\":1,\"level\":1}}"));
                }
            }
        });
        MainCity.RunWithPlayer(typeof(JobsRosterTests), nameof(Forge), file);
    }

    /// <summary>
    /// The equip icon opens the forge on its upgrade tab: the Iron Sword goes up a level for the
    /// gold itemLevel.csv asks, the Flame Sword at the summoner's level is refused with its text.
    /// The Iron Sword gains a star for a Star Stone and 500 gold (itemStrong.csv); the Flame Sword's
    /// star, 20000 gold, is refused by its check. The compose tab makes a Steel Sword of ten shards.
    /// The upgrade tab's filter with its not-worn box unticked shows less gear; after the compose
    /// tab's filter, the forge opened again shows all five weapons on the upgrade tab. On the
    /// decompose tab the Copper Ring, awakened, gives back a recovery stone beside its strengthening
    /// stones; picked off again its slot is free, and the Flame Sword's gold then joins the Leather
    /// Armour's in their one slot; letting both go empties every slot.
    /// </summary>
    static void Forge()
    {
        UIPanelMainCity city = (UIPanelMainCity)BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_MAINCITY);
        MainCity.Click(city.GetIcon(SystemManager.SystemEnum.equip).button.gameObject);
        UIEquipInfoPanel forge = null;
        Assert.True(MainCity.StepUntil(() => (forge = BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_EQUIP_INFO) as UIEquipInfoPanel) != null
            && forge.content_upgrade.gameObject.activeSelf && !forge.content_compose.gameObject.activeSelf), "the forge did not open on its upgrade tab");
        var weapons = forge.content_upgrade.equipItemList.Get<UIEquipInfoItemData>().Where(i => i.gameObject.activeSelf).ToList();
        Assert.Equal(new[] { "10103", "10102", "10102", "10101" }, weapons.Select(i => (string)i.equipData.itemid));

        SummonerDataMe summoner = GameData.instance.summoner;
        UIEquipInfoUpgradeDetail detail = UIEquipInfoUpgradeDetail.instance;
        UIEquipInfoItemData ironSword = weapons[3];
        MainCity.Click(ironSword.toDetail.gameObject);
        Assert.Equal("Lv5", detail.itemLevel.text);
        MainCity.Click(detail.upgrade.gameObject);
        MainCity.Click(detail.equipUpgradePanel.enterUpgrade.gameObject);
        Assert.True(MainCity.StepUntil(() => ironSword.level.text == "Lv6"), "the Iron Sword did not go up a level");
        Assert.Equal(9500, summoner.money.GetById(0));

        MainCity.Click(weapons[0].toDetail.gameObject);
        MainCity.Click(detail.upgrade.gameObject);
        MainCity.Click(detail.equipUpgradePanel.enterUpgrade.gameObject);
        Assert.True(MainCity.StepUntil(() => Hinted("The gear cannot go up a level: it is at your level or you have too little gold.")),
            "the gear at the summoner's level was not refused");
        Assert.Equal(10, (int)summoner.equip.GetEquip(5).level);

        UIEquipStrengthTip strengthen = detail.equipStrengthTip;
        MainCity.Click(ironSword.toDetail.gameObject);
        MainCity.Click(detail.strengthen.gameObject);
        Assert.True(strengthen.gameObject.activeInHierarchy && strengthen.strengthen.gameObject.activeSelf, "the strengthening did not open");
        Assert.Equal("[f8e9bb]成功率:100%", strengthen.strenghenRate.text);
        Assert.Equal(new[] { "[7ed259]3[ffffff]/1", "[7ed259]9500[ffffff]/500" }, strengthen.consumeIcon.Take(2).Select(c => c.consumeIcon.itemNum.text));
        MainCity.Click(strengthen.strengthen.gameObject);
        Assert.True(MainCity.StepUntil(() => summoner.equip.GetEquip(1).star == 1 && strengthen.consumeIcon[0].consumeIcon.itemNum.text == "[7ed259]2[ffffff]/2"), "the Iron Sword gained no star");
        Assert.Equal(9000, summoner.money.GetById(0));
        Assert.Equal(2, summoner.bag.GetItemByID("30704"));

        MainCity.Click(weapons[0].toDetail.gameObject);
        MainCity.Click(detail.strengthen.gameObject);
        Assert.Equal("[ff4242]9000[ffffff]/20000", strengthen.consumeIcon[1].consumeIcon.itemNum.text);
        MainCity.Click(strengthen.strengthen_no.gameObject);
        Assert.True(Hinted("Gold数量不足"), "the Flame Sword's star the gold cannot pay was not refused");
        Assert.Equal(0, (int)summoner.equip.GetEquip(5).star);

        MainCity.Click(forge.button_toCompose.gameObject);
        Assert.True(MainCity.StepUntil(() => forge.content_compose.gameObject.activeSelf && UIEquipInfoComposeDetail.instance != null), "the compose tab did not open");
        UIEquipInfoComposeDetail compose = UIEquipInfoComposeDetail.instance;
        Assert.Equal("12/10", forge.content_compose.equipItemList.GetActive<UIEquipComposeItem>().Single().suipianData.text);
        MainCity.Click(compose.button_toEvolveYes.gameObject);
        Assert.True(MainCity.StepUntil(() => summoner.equip.GetEquipCountByItemId("10102").Count == 3), "the Steel Sword was not composed");
        Assert.Equal(2, summoner.bag.GetItemByID("10112"));

        System.Func<int> shown = () => forge.content_upgrade.equipItemList.Get<UIEquipInfoItemData>().Count(i => i.gameObject.activeSelf);
        MainCity.Click(forge.button_toUpgrade.gameObject);
        MainCity.Click(forge.content_upgrade.toScreening.gameObject);
        MainCity.Click(forge.screenPanel.noEquip.gameObject);
        MainCity.Click(forge.screenPanel.button_close.gameObject);
        Assert.True(MainCity.StepUntil(() => shown() < 5), "the filter did not leave out the gear not worn");
        MainCity.Click(forge.button_toCompose.gameObject);
        MainCity.Click(forge.content_compose.toScreening.gameObject);
        MainCity.Click(forge.screenPanel.button_close.gameObject);
        MainCity.Click(forge.button_close.gameObject);
        Assert.True(MainCity.StepUntil(() => BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_EQUIP_INFO) == null), "the forge did not close");
        MainCity.Click(city.GetIcon(SystemManager.SystemEnum.equip).button.gameObject);
        Assert.True(MainCity.StepUntil(() => (forge = BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_EQUIP_INFO) as UIEquipInfoPanel) != null), "the forge did not open again");
        MainCity.Click(forge.button_toUpgrade.gameObject);
        Assert.True(MainCity.StepUntil(() => shown() == 5), "the forge opened again did not show all its weapons");

        MainCity.Click(forge.button_toDecompose.gameObject);
        UIEquipInfoDecomposition decompose = forge.content_decomposition;
        Assert.True(MainCity.StepUntil(() => decompose.gameObject.activeSelf && decompose.m_equipItemDataList.Count > 0), "the decompose tab did not open");
        UIEquipDecompositionView[] slots = UIEquipWillDecompItemManager.instance.viewManager.itemIconView;
        System.Func<string> held = () => string.Join(" ", slots.Where(v => v.state).Select(v => v.itemId + "|" + v.num));
        System.Action<int> tap = id => MainCity.Click(decompose.m_equipItemDataList.Single(i => i.equipData.equipid == id).toDecompose.gameObject);
        tap(6);
        Assert.Equal("30702|2 30701|1", held());
        tap(2);
        tap(6);
        tap(5);
        Assert.Equal("30702|6 " + Money.GoldItemId + "|5500", held());
        tap(2);
        tap(5);
        Assert.Equal("", held());
    }

    [Fact]
    public void RunesAreSetInStrengthenedFilteredAndDismantled()
    {
        MainCity.Run(typeof(JobsRosterTests), nameof(RuneStrengthen));
    }

    /// <summary>
    /// The rune icon opens the runes (three held, no hole open). The first hole is bought
    /// (500 gold, FuWenOpenConfig.csv); the Rune of Might is set in it from its details and shows
    /// its effect (FuWenEffect.csv). Strengthened twice it pays 3 then 5 dust (FuWenQuaStar.csv) for
    /// star 3; a third time, 4 dust of 8, its check refuses with its text. The filter shows the rune
    /// set in, then none, then the others but the highest, and its sort the highest first. Taken
    /// off, the hole is empty again. The dismantle refuses the junior runes (none at one star) with
    /// its text and turns the Rune of Guard into 4 dust.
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
        Assert.Equal(3, RuneInfo.UpRuneInfo("60001")["601010"].m_num);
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

        RuneShaiXuan filter = null;
        System.Action openFilter = () =>
        {
            MainCity.Click(panel.m_shuaiXuan_btn.gameObject);
            Assert.True(MainCity.StepUntil(() => (filter = MainCity.Shown<RuneShaiXuan>("RuneShaiXuan")) != null && !filter.IsHandleing()), "the rune filter did not open");
        };
        openFilter();
        Assert.Equal("Filter runes", filter.outTitle.m_label.text);
        Assert.All(filter.m_list_ex, e => Assert.Equal((int)RuneShaiXuan.ThisDraw.DRAW, e.m_curState));
        MainCity.Click(filter.m_list_ex[0].gameObject);
        MainCity.Click(filter.m_close_btn.gameObject);
        Assert.Equal(new[] { "60001" }, panel.m_temp_list);
        Assert.Equal(1, panel.m_group.Count);
        openFilter();
        MainCity.Click(filter.m_list_ex[1].gameObject);
        MainCity.Click(filter.m_close_btn.gameObject);
        Assert.Empty(panel.m_temp_list);
        openFilter();
        MainCity.Click(filter.m_list_ex[0].gameObject);
        MainCity.Click(filter.m_list_ex[5].gameObject);
        MainCity.Click(filter.m_close_btn.gameObject);
        Assert.Equal(new[] { "60002" }, panel.m_temp_list);
        openFilter();
        MainCity.Click(filter.queReBtn.gameObject);
        Assert.Equal(new[] { "60003", "60002", "60001" }, panel.m_temp_list);
        MainCity.Click(filter.m_close_btn.gameObject);

        MainCity.Click(panel.m_listItem[0].m_itemEx.gameObject);
        Assert.True(MainCity.StepUntil(() => MainCity.Shown<UIRuneDetailsPanel>("RuneDetailPanel") != null));
        MainCity.Click(details.m_takeOffBtn.gameObject);
        Assert.True(MainCity.StepUntil(() => runes.IsEquip("60001") == -1 && runes.m_rune_hole_id[0] == "0"), "the rune was not taken off");

        MainCity.Click(panel.m_resolve_btn.gameObject);
        UIRuneHuaHun dismantle = null;
        Assert.True(MainCity.StepUntil(() => (dismantle = MainCity.Shown<UIRuneHuaHun>("RuneHuaHun")) != null), "the dismantle did not open");
        Assert.Equal(new[] { "0", "1", "0" }, new[] { dismantle.m_junior_lable, dismantle.m_middle_lable, dismantle.m_high_lable }.Select(l => l.text));
        Assert.Equal(new[] { "0", "4", "0" }, dismantle.m_list_resolve.Select(l => l.text));
        MainCity.Click(dismantle.m_sure_btn.gameObject);
        Assert.True(Hinted("当前没有可分解的符文"), "dismantling no rune gave no hint");
        MainCity.Click(panel.m_resolve_btn.gameObject);
        Assert.True(MainCity.StepUntil(() => MainCity.Shown<UIRuneHuaHun>("RuneHuaHun") != null));
        MainCity.Click(dismantle.m_middle_btn.gameObject);
        MainCity.Click(dismantle.m_sure_btn.gameObject);
        Assert.True(MainCity.StepUntil(() => bag.GetItemByID("60101") == 8 && panel.m_group.Count == 2), "the Rune of Guard was not dismantled");
        Assert.DoesNotContain("60002", runes.m_rune_item_id);
        panel.ClosePanelImmediate();
    }
}
