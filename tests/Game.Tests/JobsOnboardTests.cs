using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The onboarding of a new account and the story's dialogues, as the player meets
/// them, against the servers' stand-in.
/// </summary>
[Collection("EngineLoop")]
public class JobsOnboardTests
{
    [Fact]
    public void ANewAccountFightsTheOpeningLevelCreatesItsHeroAndIsGuidedInTheCity()
    {
        MainCity.RunNewAccount(typeof(JobsOnboardTests), nameof(NewAccount));
    }

    /// <summary>
    /// A user id the stand-in has no player for signs in, fights the opening level (its head
    /// shows level 1 and hp 630/630) and creates the Archer, who stands in the city and, signed in
    /// again, holds his first skill alone, at level 1. The opening level's story, whose
    /// first line a tap goes on from; the first wolf down, the other howls (its sound and words),
    /// the pack gathers (the cutscene and its sound) and the hero answers, his line shown whole by a
    /// tap and ended by another.
    /// </summary>
    static void NewAccount()
    {
        UIPlotTalkPanel plot = null;
        Assert.True(MainCity.StepUntil(() => (plot = MainCity.Shown<UIPlotTalkPanel>("plot")) != null
            && plot.contentLabel.text == "Wolves have crossed the border. I must drive them off!", 60), "the opening level's story did not show");
        Assert.Equal("100000", LevelLogicManage.instance.GetMapLevelInfo().levelId);
        Assert.Equal("630/630", UIGameLevelPanel.instance.head.bloodNumText.text);
        Assert.Equal("1", UIGameLevelPanel.instance.head.levelText.text);
        TapScreen();
        Assert.True(MainCity.StepUntil(() => plot.contentLabel.text != "Wolves have crossed the border. I must drive them off!", 2), "a tap did not go on to the next line");
        Assert.True(MainCity.StepUntil(() => plot.contentLabel.text == "Grr... this wood is ours now."), "the story's next line did not show");
        Assert.True(MainCity.StepUntil(() => MainCity.Shown<UIPlotTalkPanel>("plot") == null, 20), "the story did not end");

        Assert.True(MainCity.StepUntil(() => Object.FindObjectsOfType<HUDBubble>().Any(b => b.gameObject.activeInHierarchy && b.content_lab.text == "Awoooo!"), 60), "the wolf left did not howl");
        Assert.Contains(FMOD_StudioSystem.System.instances, i => i.path == "event:/misc/wolf_howl");
        Assert.True(MainCity.StepUntil(() => SceneAnimPlayer.Instance.isPlay && SceneAnimPlayer.Instance.current.name == "wolves_gather", 10), "the pack did not gather");
        Assert.Contains(FMOD_StudioSystem.System.instances, i => i.path == "event:/cg/cg_wolves_gather");
        Assert.True(MainCity.StepUntil(() => (plot = MainCity.Shown<UIPlotTalkPanel>("plot")) != null && plot.contentLabel.text.Length > 10, 20), "the hero did not answer");
        TapScreen();
        Assert.Equal("The whole pack is coming. Let them come!", plot.contentLabel.text);
        TapScreen();
        Assert.True(MainCity.StepUntil(() => MainCity.Shown<UIPlotTalkPanel>("plot") == null && !PlotManager.IsPlaying, 5), "a tap did not end the talk");

        UISelectPlayerPanel select = null;
        Assert.True(MainCity.StepUntil(() => (select = MainCity.Shown<UISelectPlayerPanel>("UISelectPlayerPanel")) != null
            && select.m_roleBtnList[0].gameObject.activeSelf, 90), "the opening level did not lead to the character creation");
        Assert.Equal(new[] { "Swordsman", "Archer", "Mage" }, select.m_roleNames.Select(l => l.text));
        MainCity.Click(select.m_roleBtnList[1].gameObject);
        Assert.Equal("Archer", select.m_destriptionTitle.text);
        Swipe(200f);
        Assert.Equal("Swordsman", select.m_destriptionTitle.text);
        Swipe(-200f);
        Assert.Equal("Archer", select.m_destriptionTitle.text);
        Assert.NotEqual("", select.m_nameLabel.text);

        select.m_nameInput.value = "";
        MainCity.Click(select.m_sureBtn.gameObject);
        Assert.True(MainCity.Hinted("Please enter a name."), "an empty name was not refused");

        select.m_nameInput.value = "Alice";
        MainCity.Click(select.m_sureBtn.gameObject);
        Assert.True(MainCity.StepUntil(() => MainCity.Hinted("That name is already taken.") && select.m_sureBtn.gameObject.activeSelf), "a taken name was not refused");

        select.m_nameInput.value = "Rowan";
        MainCity.Click(select.m_sureBtn.gameObject);
        UIPanelMainCity city = null;
        Assert.True(MainCity.StepUntil(() => (city = BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_MAINCITY) as UIPanelMainCity) != null
            && !MainThread.instance.roomManager.isChangeing, 60), "the created hero did not reach the main city");
        Assert.Equal("Rowan", city.label_roleName.text);
        Assert.Equal("102", GameData.instance.summoner.firstHeroId);
        Assert.Equal("102", SndFollowCamera.instance.m_role.m_roleModel.prototype.id);
        Assert.NotNull(SndFollowCamera.instance.m_role.m_roleModel.followBone);

        Assert.True(MainCity.StepUntil(() => Object.FindObjectsOfType<UIModuleOpen>().Any(o => o.gameObject.activeInHierarchy
            && o.m_descriptionLabel.text == "Get Stronger is open: the ways to make your hero stronger."), 20), "no module was announced");
        UIPanelMainCity.MainCityIcon stronger = city.GetIcon(SystemManager.SystemEnum.ToStronger);
        Assert.True(MainCity.StepUntil(() => stronger.IsShow), "the announced module's icon did not show");
        Assert.False(city.GetIcon(SystemManager.SystemEnum.hero).IsShow);
        UIGuideMask mask = null;
        Assert.True(MainCity.StepUntil(() => (mask = Object.FindObjectsOfType<UIGuideMask>().FirstOrDefault(m => m.m_handObj.activeInHierarchy)) != null
            && GuideWords() == "Tap Get Stronger to see how your hero grows.", 30), "the first guide did not start");
        Assert.Equal(stronger.button.transform.position, mask.m_handObj.transform.position);
        Read();
        MainCity.Click(stronger.button.gameObject);
        UIToStrongerPanel panel = null;
        Assert.True(MainCity.StepUntil(() => (panel = MainCity.Shown<UIToStrongerPanel>("UIToStrongerPanel")) != null, 20), "the icon did not open get stronger");
        UIToStrongerItem[] items = panel.m_uiToStrongerTypeList[0].m_itemsGrid.GetComponentsInChildren<UIToStrongerItem>();
        Assert.Equal(new[] { "Clear levels for exp and gear", "Upgrade your hero's gear", "Level your hero's skills" }, items.Select(i => i.m_moduleName.text));
        Assert.True(MainCity.StepUntil(() => GuideWords() == "Clearing levels is the surest way to grow. Tap here."), "the guide did not go on to the levels");
        Assert.Equal(items[0].m_moduleBtn.transform.position, mask.m_handObj.transform.position);
        Read();

        MainCity.Click(items[1].m_moduleBtn.gameObject);
        Assert.True(MainCity.Hinted("功能未解锁"), "a locked way was not refused");
        MainCity.Click(items[0].m_moduleBtn.gameObject);
        Assert.True(MainCity.StepUntil(() => BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_MAP) != null, 20), "the way did not lead to the world map");
        Assert.True(MainCity.StepUntil(() => NGUIManager.instance.uiGuideAgent.IsHasSendFinishedGuide("1001") && !UIGuideMgr.IsGuidePlaying), "the guide was not recorded as done");

        MainCity.Click(((UIPanelMapNew)BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_MAP)).closeButton.gameObject);
        MainCity.Click(MainCity.Logout(city).enterButton.gameObject);
        Assert.True(MainCity.StepUntil(() => (city = BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_MAINCITY) as UIPanelMainCity) != null
            && city.label_roleName.text == "Rowan", 60), "the main city did not open again");
        Assert.Equal(new[] { "102_skill:1" }, GameData.instance.summoner.GetRoleData("102").skillLevelAgent.skilldata.skillInfos.Values.Select(s => s.m_skillid + ":" + (int)s.m_level));
    }

    [Fact]
    public void TheCitysNpcsTalkAndTheSmithLeadsToTheForge()
    {
        MainCity.Run(typeof(JobsOnboardTests), nameof(CityNpcs));
    }

    /// <summary>
    /// The city's people (room/Zhucheng.xml) stand in the city. A tap on the elder starts
    /// his talk, whose line shows and ends; a tap on the smith shows his line with the way to his
    /// work, which opens the equipment screen.
    /// </summary>
    static void CityNpcs()
    {
        CityNpcController elder = null, smith = null;
        Assert.True(MainCity.StepUntil(() => (elder = Npc("npc_elder")) != null && (smith = Npc("npc_smith")) != null, 20), "the city's people are not there");

        Tap(elder.transform.position);
        UIPlotTalkPanel plot = null;
        string[] lines = { "Welcome to the city. Speak to me whenever you are lost.", "The border is quiet today. Train while you can." };
        Assert.True(MainCity.StepUntil(() => (plot = MainCity.Shown<UIPlotTalkPanel>("plot")) != null && lines.Contains(plot.contentLabel.text)), "the elder did not talk");
        Assert.Equal("[66ceff]Elder Rowe", plot.rightItem.nameLab.text);
        Assert.True(MainCity.StepUntil(() => MainCity.Shown<UIPlotTalkPanel>("plot") == null && !PlotManager.IsPlaying, 20), "the elder's talk did not end");

        Tap(smith.transform.position);
        Assert.True(MainCity.StepUntil(() => (plot = MainCity.Shown<UIPlotTalkPanel>("plot")) != null
            && plot.contentLabel.text == "A good blade wants good care. Let me see your gear." && plot.m_moduleEntryBtn.gameObject.activeInHierarchy), "the smith did not offer his work");
        Assert.Equal("Show me my gear", plot.m_entryLabel.text);
        MainCity.Click(plot.m_moduleEntryBtn.gameObject);
        Assert.True(MainCity.StepUntil(() => BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_EQUIP_INFO) != null
            && MainCity.Shown<UIPlotTalkPanel>("plot") == null), "the smith's way did not open the equipment");
    }

    static CityNpcController Npc(string roleId)
    {
        return Object.FindObjectsOfType<CityNpcController>().FirstOrDefault(n => n.m_roleID == roleId);
    }

    /// <summary>
    /// A tap on the screen where the world shows the point (no UI under the finger).
    /// </summary>
    static void Tap(Vector3 world)
    {
        UICamera.lastEventPosition = Camera.main.WorldToScreenPoint(world + Vector3.up * 0.5f);
        UICamera.Notify(InputHandler.Instance.gameObject, "OnPress", true);
        UICamera.Notify(InputHandler.Instance.gameObject, "OnPress", false);
    }

    /// <summary>
    /// A swipe of the finger dx pixels sideways across the middle of the screen, over half a second.
    /// </summary>
    static void Swipe(float dx)
    {
        UICamera.lastEventPosition = new Vector2(Screen.width / 2f, Screen.height / 2f);
        UICamera.Notify(InputHandler.Instance.gameObject, "OnDragStart", null);
        EngineLoop.Step(0.5f);
        UICamera.lastEventPosition = new Vector2(Screen.width / 2f + dx, Screen.height / 2f);
        UICamera.Notify(InputHandler.Instance.gameObject, "OnDragEnd", null);
    }

    /// <summary>
    /// A tap of the finger on the middle of the screen, as FingerGestures reads it.
    /// </summary>
    static void TapScreen()
    {
        Input.Press(new Vector3(Screen.width / 2f, Screen.height / 2f, 0f));
        EngineLoop.Step();
        Input.Release();
        EngineLoop.Step();
    }

    /// <summary>
    /// The guide's words now on screen.
    /// </summary>
    static string GuideWords()
    {
        HUDBigSpirit spirit = HUDBigSpirit.s_curHudBigSprite;
        return spirit != null && spirit.gameObject.activeInHierarchy && spirit.m_middleTips.gameObject.activeSelf ? spirit.m_middleTips.m_tipsLabel.text : null;
    }

    /// <summary>
    /// The player reads what the screen shows before tapping on.
    /// </summary>
    static void Read()
    {
        MainCity.StepUntil(() => false, 1);
    }
}
