/*
 * Each test hands one of the private static scenarios to MainCity.RunFresh by type and method
 * name. A scenario points the game's login at a local address through the GAME_LOGIN_HOST
 * environment variable, starts BootScene, and drives the engine with MainCity.StepUntil until the
 * expected panel appears. It then checks the labels against the player data. The variable is
 * cleared in a finally block because environment variables belong to the whole process and outlive
 * any load context. The "EngineLoop" collection keeps xUnit from running these tests alongside the
 * other tests that share the engine loop.
 */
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
/// The start: the real boot (from the player's logo scene, the game's own code) against the servers'
/// stand-in, frame by frame. Each boot runs as a fresh start of the program would: the game, engine
/// and SDK are loaded anew, in a load context of their own, so no static state passes between boots.
/// </summary>
[Collection("EngineLoop")]
public class BootTests
{
    [Fact]
    public void BootReachesTheMainCityShowingThePlayersData()
    {
        MainCity.RunFresh(typeof(BootTests), nameof(BootToMainCity));
    }

    [Fact]
    public void BootWithAnEmptyLoginAnswerStaysOnTheLoginPanelWithTheGamesErrorMessage()
    {
        MainCity.RunFresh(typeof(BootTests), nameof(BootWithEmptyLoginAnswer));
    }

    static void BootToMainCity()
    {
        // Both servers take free ports, so parallel or repeated runs do not collide with a fixed
        // port.
        int loginPort = MainCity.FreePort();
        int gamePort = MainCity.FreePort();
        string playerFile = Path.Combine(AppContext.BaseDirectory, "player.json");
        Environment.SetEnvironmentVariable("GAME_LOGIN_HOST", "127.0.0.1:" + loginPort);
        try
        {
            using (GameServer.Servers.Start(loginPort, gamePort, playerFile))
            {
                BootScene.Start();
                // The enter button is pressed only once the login panel is shown and
                // login_state_flag is set, because clicking before a server is offered would not
                // start the game login.
                Assert.True(MainCity.StepUntil(() => BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_LOGIN_GAME_PANEL) != null
                    && LoginManager.Instance.login_state_flag, 60), "the login panel did not offer a server");
                LoginGamePanel login = (LoginGamePanel)BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_LOGIN_GAME_PANEL);
                // The click is delivered the way the UI camera delivers it: an OnClick message
                // sent to the button's object.
                UICamera.Notify(login.enterButton.gameObject, "OnClick", null);

                JSONObject summoner = (JSONObject)GameServer.PlayerState.Load(playerFile).Part("summoner");
                // goldNums is one comma-separated string. For "1200,30", the gold label must read
                // "1200" and the zs label "30".
                string[] money = summoner.getString("goldNums").Split(',');
                UIPanelMainCity city = null;
                // The wait ends only when the city shows the player's name, not just when the
                // panel exists, so the labels checked below are already filled in.
                Assert.True(MainCity.StepUntil(() =>
                {
                    city = BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_MAINCITY) as UIPanelMainCity;
                    return city != null && city.label_roleName.text == summoner.getString("name");
                }, 60), "the main city did not open with the player's name");
                // By the time the city shows, the logo step's instance must be gone.
                Assert.Null(LogoResolution.instance);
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
        int loginPort = MainCity.FreePort();
        // HttpListener leaves the status at 200 unless told otherwise, so closing each response
        // unwritten answers every request with a successful, empty body.
        HttpListener empty = new HttpListener();
        empty.Prefixes.Add("http://127.0.0.1:" + loginPort + "/");
        empty.Start();
        // The loop ends when empty.Close() in the finally block makes GetContext throw, and that
        // exception is swallowed. Being a background thread, it cannot keep the test process
        // alive.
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
            BootScene.Start();
            Assert.True(MainCity.StepUntil(() => LoginManager.Instance.isSauthEnd
                && BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_LOGIN_GAME_PANEL) != null, 60), "the login did not end");
            // One more frame gives the panel time to write the error text before it is read.
            EngineLoop.Step();
            LoginGamePanel login = (LoginGamePanel)BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_LOGIN_GAME_PANEL);
            Assert.False(LoginManager.Instance.login_state_flag);
            string message = ClientCodeMessage.GetText("login_sauth_error");
            // A non-empty message is required, or the next check could pass on a label that was
            // simply left blank.
            Assert.False(string.IsNullOrEmpty(message));
            Assert.Equal(message, login.serverNameLable.text);
            Assert.Null(BootScene.ShownPanel(UIPanelName.PanelNameType.PANEL_MAINCITY));
        }
        finally
        {
            Environment.SetEnvironmentVariable("GAME_LOGIN_HOST", null);
            // Closing the listener frees the port and ends the answering thread.
            empty.Close();
        }
    }
}
