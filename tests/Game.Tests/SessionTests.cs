using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// The session: the main city, left alone, against the servers' stand-in.
/// </summary>
[Collection("EngineLoop")]
public class SessionTests
{
    [Fact]
    public void AnIdleCityKeepsItsSession()
    {
        MainCity.Run(typeof(SessionTests), nameof(IdleCity));
    }

    /// <summary>
    /// Two minutes of the game's time (one-second frames) pass in the main city, past LoadingMgr's
    /// 90 s wait for a reply: every request of the way in has had its answer, so nothing is still
    /// awaited, the loading mask is down and the connection stays up with the city shown.
    /// </summary>
    static void IdleCity()
    {
        for (int i = 0; i < 120; i++)
        {
            EngineLoop.Step(1f);
            Thread.Sleep(20);
        }
        Assert.Equal(0, Singleton<LoadingMgr>.Instance.ListenNum);
        Assert.False(NGUIManager.instance.loadingPanel.gameObject.activeSelf, "the loading mask is up");
        Assert.Equal(NetCore.SocketClient.EState.Connected, MainThread.instance.net.GetConnectionState());
        Assert.NotNull(BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_MAINCITY));
    }
}
