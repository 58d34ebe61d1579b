using UnityEngine;
using Xunit;

/// <summary>
/// The profile, leaderboard and friends jobs, each from the main city as the player reaches it,
/// against the servers' stand-in.
/// </summary>
[Collection("EngineLoop")]
public class JobsProfileTests
{
    [Fact]
    public void TheAvatarOpensTheSummonerCardWithThePlayersNameLevelAndId()
    {
        MainCity.Run(typeof(JobsProfileTests), nameof(Profile));
    }

    /// <summary>
    /// The main city's avatar opens the summoner card: the name, level and shown id of the player
    /// the stand-in logged in.
    /// </summary>
    static void Profile()
    {
        UIPanelMainCity city = (UIPanelMainCity)BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_MAINCITY);
        MainCity.Click(city.button_showRoleInfo.gameObject);
        UIPanelSummonerInfo info = null;
        Assert.True(MainCity.StepUntil(() => (info = BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_SUMMONER_INFO) as UIPanelSummonerInfo) != null
            && info.label_summonerName.text == "Player"), "the avatar did not open the summoner card");
        Assert.Equal("Lv10", info.label_summonerLevel.text);
        Assert.Equal(GameData.instance.summoner.id.idForShow.ToString(), info.label_id.text);

        info.ClosePanelImmediate();
        Assert.True(MainCity.StepUntil(() => BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_SUMMONER_INFO) == null));
    }
    [Fact]
    public void TheSocialScreenListsTheFriendsTheServerSends()
    {
        MainCity.Run(typeof(JobsProfileTests), nameof(Friends));
    }

    /// <summary>
    /// The social screen's friend tab lists the server's two friends, the online one first, and
    /// counts them against the most allowed: the screen asks for them as its open animation starts.
    /// </summary>
    static void Friends()
    {
        NGUIManager.instance.ShowPanel(UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_SOCIAL), null, false);
        UIFriendMainPanel social = null;
        Assert.True(MainCity.StepUntil(() => (social = BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_SOCIAL) as UIFriendMainPanel) != null));
        Assert.True(MainCity.StepUntil(() => social.m_myFriend.GetShowList().Count == 2), "the social screen did not list the friends");
        Assert.Equal("2/" + UIFriendAgent.MaxFriendMineCount, social.m_friendCount.text);
        Assert.Equal(new[] { "Bob", "Alice" }, NGUIManager.instance.friendAgent.m_friendData.m_myFriendDatas.ConvertAll(f => f.m_name));

        social.ClosePanelImmediate();
        Assert.True(MainCity.StepUntil(() => BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_SOCIAL) == null));
    }
}
