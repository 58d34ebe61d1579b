using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The guild jobs (guild, guild war, team dungeon), each from the main city as the player reaches
/// it, against the servers' stand-in.
/// </summary>
[Collection("EngineLoop")]
public class JobsGuildTests
{
    [Fact]
    public void GuildIconListsTheGuildsAndCreatingOneChargesItsCostAndShowsItsMembersAndLog()
    {
        MainCity.Run(typeof(JobsGuildTests), nameof(Guild));
    }

    /// <summary>
    /// The texts of the hints on the screen.
    /// </summary>
    static string[] Hints()
    {
        return NGUIManager.instance.hintPanel.hintManager.GetComponentsInChildren<UIHintTips>().Select(h => h.label.text).ToArray();
    }

    /// <summary>
    /// Job 29: without a guild the icon opens the guild list, its first page and the next one
    /// (union:rankLimit 2); a guild above the player's level refuses the application; a search
    /// by ID finds its guild; a new guild costs its diamonds and opens the guild's screen, whose
    /// members and log show its leader.
    /// </summary>
    static void Guild()
    {
        UIPanelMainCity city = (UIPanelMainCity)BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_MAINCITY);
        MainCity.Click(city.GetIcon(SystemManager.SystemEnum.guild).button.gameObject);
        GuildUIApply apply = null;
        Assert.True(MainCity.StepUntil(() => (apply = MainCity.Shown<GuildUIApply>("GuildApply")) != null && apply.m_group.Count == 3), "the guild list did not show its two pages");
        Assert.Equal("Tigers (ID:1002)", apply.m_group.GetItem<GuildUIApplyItem>(1).m_lbGuildName.text);
        Assert.Equal("Owls (ID:1003)", apply.m_group.GetItem<GuildUIApplyItem>(2).m_lbGuildName.text);

        MainCity.Click(apply.m_group.GetItem<GuildUIApplyItem>(1).m_btnApply.gameObject);
        Assert.Contains("等级不足", Hints());
        Assert.Empty(NGUIManager.instance.gameGuildAgent.m_RequestGuildList);

        apply.m_input.value = "1003";
        MainCity.Click(apply.m_btnSearch.gameObject);
        Assert.True(MainCity.StepUntil(() => apply.m_group.Count == 1 && apply.m_group.GetItem<GuildUIApplyItem>(0).m_lbGuildName.text == "Owls (ID:1003)"), "the search did not find its guild");

        int diamonds = GameData.instance.summoner.money.GetById(1);
        MainCity.Click(apply.m_btnCreate.gameObject);
        GuildUICreate create = null;
        Assert.True(MainCity.StepUntil(() => (create = MainCity.Shown<GuildUICreate>("GuildCreate")) != null));
        Assert.Equal("20", create.m_lblDiamondCost.text);
        create.m_input.value = "Wolves";
        MainCity.Click(create.m_btnCreate.gameObject);
        GuildUIMain main = null;
        Assert.True(MainCity.StepUntil(() => (main = MainCity.Shown<GuildUIMain>("GuildMain")) != null), "the new guild's screen did not open");
        Assert.Equal("Wolves", main.m_lbGuildName.text);
        Assert.Equal(diamonds - 20, GameData.instance.summoner.money.GetById(1));
        Assert.Null(MainCity.Shown<GuildUIApply>("GuildApply"));

        MainCity.Click(main.m_btnMember.gameObject);
        GuildUIMember members = null;
        Assert.True(MainCity.StepUntil(() => (members = MainCity.Shown<GuildUIMember>("GuildMember")) != null), "the members did not open");
        Assert.Equal("Player（会长）", members.m_page1.GetItem<GuildUIMemberOnlineItem>(0).m_lbName.text);

        MainCity.Click(main.m_btnLog.gameObject);
        GuildUIDailyRecord log = null;
        Assert.True(MainCity.StepUntil(() => (log = MainCity.Shown<GuildUIDailyRecord>("GuildDailyRecord")) != null), "the log did not open");
        Assert.Equal("[34e3c1]Player[ffffff]创建了公会\n", log.m_group.GetItem<GuildUIDailyItem>(1).m_lbContent.text);
    }
}
