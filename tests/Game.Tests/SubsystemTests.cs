using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The subsystems behind the screens: rich text and sound on the screens the player opens, level logic.
/// </summary>
[Collection("EngineLoop")]
public class SubsystemTests
{
    /// <summary>
    /// The rich text of a mail the player opens. The Notice mail's markup is cut into runs
    /// in their colours (the default, a red pair, the assistant's blue link), its emoticon plays its
    /// frames, and a tap on the link asks the help sprite the linked question, which it answers.
    /// </summary>
    [Fact]
    public void AMailsRichTextShowsItsColoursAndEmoticonAndItsLinkAsksTheHelpSprite()
    {
        MainCity.Run(typeof(SubsystemTests), nameof(RichText));
    }

    static void RichText()
    {
        UIPanelMainCity city = (UIPanelMainCity)BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_MAINCITY);
        MainCity.Click(city.GetIcon(SystemManager.SystemEnum.Mail).button.gameObject);
        UIMail mail = null;
        Assert.True(MainCity.StepUntil(() => (mail = BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_MAIL) as UIMail) != null && mail.m_mails.Count == 3));
        MainCity.Click(mail.m_mails.m_itemExList.First(row => row.GetComponent<UIMailListItem>().m.title == "Notice").gameObject);
        UILabel[] runs = null;
        Assert.True(MainCity.StepUntil(() => mail.m_title.text == "Notice" && (runs = mail.m_context.GetComponentsInChildren<UILabel>()
            .OrderBy(l => -l.transform.localPosition.y).ThenBy(l => l.transform.localPosition.x).ToArray())[0].text == "Maintenance "), "the notice did not show");
        Assert.Equal("Maintenance is done. Double gold all weekend Questions? How do I get gold?", string.Concat(runs.Select(l => l.text)).Replace("  ", " "));
        Color blue = new Color(0x13 / 255f, 0xeb / 255f, 1f, 1f);
        Assert.All(runs.Where(l => l.text.StartsWith("Double") || l.text == "gold"), l => Assert.Equal(Color.red, l.color));
        Assert.All(runs.Where(l => l.text.StartsWith("Maintenance") || l.text.StartsWith("Questions")), l => Assert.Equal(mail.m_context.color, l.color));
        UILabel link = runs.Last();
        Assert.Equal("gold?", link.text);
        Assert.Equal(blue, link.color);
        UISprite smile = mail.m_context.GetComponentsInChildren<UISprite>().Single();
        Assert.True(MainCity.StepUntil(() => smile.spriteName == "bq_smile_2"), "the emoticon does not play");

        MainCity.Click(link.gameObject);
        UIAllianceElves elves = null;
        Assert.True(MainCity.StepUntil(() => (elves = BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_ALLIANCE_ELVAS) as UIAllianceElves) != null
            && elves.talk_1.chatLayoutManager.talkView.GetComponentsInChildren<UIChatTipMsg>().Length == 3), "the link did not ask the help sprite");
        UIChatTipMsg asked = elves.talk_1.chatLayoutManager.talkView.GetComponentsInChildren<UIChatTipMsg>()[1];
        Assert.Equal(UIChatTipMsg.PlayerType.Myself, asked.playerType);
        Assert.Equal("How do I get gold?", string.Concat(asked.chatText.GetComponentsInChildren<UILabel>().OrderBy(l => -l.transform.localPosition.y).ThenBy(l => l.transform.localPosition.x).Select(l => l.text)));
    }

    /// <summary>
    /// A chat line's item links each become their link where they stand in the text, in the text's
    /// order, a name given twice as often as it appears, with the text after the last one kept.
    /// </summary>
    [Fact]
    public void AChatLinesItemLinksStandWhereTheTextNamesThem()
    {
        var html = new UIHtmlText(new JALVIVO.NGUISymbolText(), 0, 10);
        var links = new System.Collections.Generic.List<string> { "[Shield]", "[Sword]" };
        var details = new System.Collections.Generic.List<string> { "wuping|1002|Shield", "wuping|1001|Sword" };
        Assert.Equal("Got #h#c[Sword]{wuping|1001|Sword}#h and #h#c[Shield]{wuping|1002|Shield}#h, #h#c[Sword]{wuping|1001|Sword}#h again!",
            html.AddText("Got [Sword] and [Shield], [Sword] again!", links, details, false));
    }

    /// <summary>
    /// The main city plays the music and ambience Room.csv names for it (the login's music
    /// stopped), and a tap's sound is a one-shot that ends and is let go. The settings' music toggle
    /// silences the music and brings it back (the ambience at its own table volume); with the sound
    /// toggle off a tap's sound is silent.
    /// </summary>
    [Fact]
    public void TheCityPlaysItsMusicAndTheSettingsTurnMusicAndSoundOffAndOn()
    {
        MainCity.Run(typeof(SubsystemTests), nameof(Sound));
    }

    static float Volume(string path)
    {
        float volume, final;
        FMOD_StudioSystem.System.instances.Last(i => i.path == path).getVolume(out volume, out final);
        return volume;
    }

    static int Playing(string path)
    {
        return FMOD_StudioSystem.System.instances.Count(i => i.path == path);
    }

    static void Sound()
    {
        Assert.True(MainCity.StepUntil(() => Playing("event:/music/bg_zhucheng") == 1), "the city plays no music");
        Assert.Equal(1, Playing("event:/amb/amb_zhucheng"));
        Assert.Equal(0, Playing("event:/music/bg_login"));
        float music = Volume("event:/music/bg_zhucheng"), amb = Volume("event:/amb/amb_zhucheng");
        Assert.True(music > 0);

        UIPanelMainCity city = (UIPanelMainCity)BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_MAINCITY);
        MainCity.Click(city.button_showRoleInfo.gameObject);
        UIPanelSummonerInfo info = null;
        Assert.True(MainCity.StepUntil(() => (info = BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_SUMMONER_INFO) as UIPanelSummonerInfo) != null));
        MainCity.Click(info.button_setting.gameObject);
        UIPanelSysSetting settings = null;
        Assert.True(MainCity.StepUntil(() => (settings = BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_SYSTEM_SETTING) as UIPanelSysSetting) != null
            && settings.teMusic.value && settings.teSound.value), "the settings did not open");
        Assert.True(MainCity.StepUntil(() => Playing("event:/ui/ui_btn_normal") == 0), "the taps' sounds did not end");

        MainCity.Click(settings.teMusic.gameObject);
        Assert.Equal(0f, Volume("event:/music/bg_zhucheng"));
        Assert.True(Volume("event:/ui/ui_btn_normal") > 0);
        MainCity.Click(settings.teMusic.gameObject);
        Assert.Equal(music, Volume("event:/music/bg_zhucheng"));
        Assert.Equal(amb, Volume("event:/amb/amb_zhucheng"));
        Assert.True(MainCity.StepUntil(() => Playing("event:/ui/ui_btn_normal") == 0), "the taps' sounds did not end");

        MainCity.Click(settings.teSound.gameObject);
        MainCity.Click(settings.teMembers.gameObject);
        Assert.Equal(0f, Volume("event:/ui/ui_btn_normal"));
        Assert.Equal(music, Volume("event:/music/bg_zhucheng"));
        MainCity.Click(settings.teSound.gameObject);
        Assert.True(Volume("event:/ui/ui_btn_normal") > 0);
    }

    /// <summary>
    /// A skill description's "{等级:50%}" (the skill screen fills in its {name:percent} terms) is
    /// that percent of the summoner's level, as an attribute's term is of the attribute.
    /// </summary>
    [Fact]
    public void ASkillTextsLevelTermIsAPercentOfTheLevel()
    {
        SummonerData summoner = new SummonerData();
        summoner.level = 10;
        int value;
        Assert.True(AttributeTextToValue.GetSkillLevelValue(new RoleData(summoner), "等级:50%", out value));
        Assert.Equal(5, value);
    }

    /// <summary>
    /// The level logic LevelLogicManage makes for a room, by the rows of Room.csv: the main city, the
    /// login scene (which starts the login again after a logout) and a dungeon each get their own.
    /// </summary>
    [Fact]
    public void EachSceneTypeOfRoomCsvGetsItsLevelLogic()
    {
        MainCity.Run(typeof(SubsystemTests), nameof(LevelLogicScenario));
    }

    static void LevelLogicScenario()
    {
        Room room = new Room();
        room.Reset(MapLevelInfo.Get("Zhucheng"));
        Assert.IsType<LevelLogicMainCity>(LevelLogicFactory.GetLevelLogic(room));
        room.Reset(MapLevelInfo.Get("Summoner"));
        Assert.IsType<LevelLogicLogin>(LevelLogicFactory.GetLevelLogic(room));
        room.Reset(MapLevelInfo.Get("10101"));
        LevelLogicBase dungeon = LevelLogicFactory.GetLevelLogic(room);
        Assert.IsType<LevelLogicDuplicateNormal>(dungeon);
        Assert.Same(room, dungeon.mRoom);
    }
}
