using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.Loader;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// The start: the real boot (the player's boot scene, the game's own code) against the servers'
/// stand-in, frame by frame. Each boot runs as a fresh start of the program would: the game, engine
/// and SDK are loaded anew, in a load context of their own, so no static state passes between boots.
/// </summary>
[Collection("EngineLoop")]
public class BootTests
{
    [Fact]
    public void BootReachesTheMainCityShowingThePlayersData()
    {
        RunFreshStart(nameof(BootToMainCity));
    }

    [Fact]
    public void BootWithAnEmptyLoginAnswerStaysOnTheLoginPanelWithTheGamesErrorMessage()
    {
        RunFreshStart(nameof(BootWithEmptyLoginAnswer));
    }

    static void BootToMainCity()
    {
        int loginPort = FreePort();
        int gamePort = FreePort();
        string playerFile = Path.Combine(AppContext.BaseDirectory, "player.json");
        Environment.SetEnvironmentVariable("GAME_LOGIN_HOST", "127.0.0.1:" + loginPort);
        try
        {
            using (GameServer.Servers.Start(loginPort, gamePort, playerFile))
            {
                BootScene.Build();
                Assert.True(StepUntil(() => BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_LOGIN_GAME_PANEL) != null
                    && LoginManager.Instance.login_state_flag, 60), "the login panel did not offer a server");
                LoginGamePanel login = (LoginGamePanel)BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_LOGIN_GAME_PANEL);
                UICamera.Notify(login.enterButton.gameObject, "OnClick", null);

                JSONObject summoner = (JSONObject)GameServer.PlayerState.Load(playerFile).Part("summoner");
                string[] money = summoner.getString("goldNums").Split(',');
                UIPanelMainCity city = null;
                Assert.True(StepUntil(() =>
                {
                    city = BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_MAINCITY) as UIPanelMainCity;
                    return city != null && city.label_roleName.text == summoner.getString("name");
                }, 60), "the main city did not open with the player's name");
                Assert.Equal(summoner.getInt("level").ToString(), city.label_level.text);
                Assert.Equal(money[0], city.label_gold.text);
                Assert.Equal(money[1], city.label_zs.text);
            }
        }
        finally
        {
            Environment.SetEnvironmentVariable("GAME_LOGIN_HOST", null);
        }
    }

    static void BootWithEmptyLoginAnswer()
    {
        // A login centre that answers every request with an empty body.
        int loginPort = FreePort();
        HttpListener empty = new HttpListener();
        empty.Prefixes.Add("http://127.0.0.1:" + loginPort + "/");
        empty.Start();
        new Thread(() =>
        {
            try
            {
                while (true) empty.GetContext().Response.Close();
            }
            catch (Exception) { }
        }) { IsBackground = true }.Start();
        Environment.SetEnvironmentVariable("GAME_LOGIN_HOST", "127.0.0.1:" + loginPort);
        try
        {
            BootScene.Build();
            Assert.True(StepUntil(() => LoginManager.Instance.isSauthEnd
                && BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_LOGIN_GAME_PANEL) != null, 60), "the login did not end");
            EngineLoop.Step();
            LoginGamePanel login = (LoginGamePanel)BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_LOGIN_GAME_PANEL);
            Assert.False(LoginManager.Instance.login_state_flag);
            string message = ClientCodeMessage.GetText("login_sauth_error");
            Assert.False(string.IsNullOrEmpty(message));
            Assert.Equal(message, login.serverNameLable.text);
            Assert.Null(BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_MAINCITY));
        }
        finally
        {
            Environment.SetEnvironmentVariable("GAME_LOGIN_HOST", null);
            empty.Close();
        }
    }

    /// <summary>
    /// Steps frames of real time (the boot waits on sockets and HTTP) until cond holds or the seconds run out.
    /// </summary>
    static bool StepUntil(Func<bool> cond, int seconds)
    {
        DateTime end = DateTime.UtcNow.AddSeconds(seconds);
        while (DateTime.UtcNow < end)
        {
            if (cond()) return true;
            EngineLoop.Step();
            Thread.Sleep(5);
        }
        return cond();
    }

    static int FreePort()
    {
        TcpListener l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    /// <summary>
    /// Runs the named scenario of this class in a fresh load context: the game's assemblies (and
    /// these tests) are loaded anew; xunit and the framework are shared.
    /// </summary>
    static void RunFreshStart(string scenario)
    {
        string persistent = Path.Combine(Path.GetTempPath(), "boot-tests-" + Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_PATH", persistent);
        FreshStart context = new FreshStart();
        Type type = context.LoadFromAssemblyPath(typeof(BootTests).Assembly.Location).GetType(nameof(BootTests));
        try
        {
            type.GetMethod(scenario, BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
        }
        catch (TargetInvocationException e)
        {
            ExceptionDispatchInfo.Capture(e.InnerException).Throw();
        }
        finally
        {
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_PATH", null);
        }
    }

    class FreshStart : AssemblyLoadContext
    {
        protected override Assembly Load(AssemblyName name)
        {
            string path = Path.Combine(AppContext.BaseDirectory, name.Name + ".dll");
            if (name.Name.StartsWith("xunit") || name.Name.StartsWith("System") || name.Name.StartsWith("Microsoft") || !File.Exists(path))
            {
                return null;
            }
            return LoadFromAssemblyPath(path);
        }
    }
}
