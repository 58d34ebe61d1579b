using System;
using System.IO;
using PackTool;
using UI;
using UnityEngine;
using Xunit;

/// <summary>
/// Resources and patching: the logo scene's resource check (ResourcesCheck, its update check run by
/// DTATask and shown by UIResourcesCheck) against the patch lists the servers' stand-in serves, the
/// setting GAME_PATCH_HOST turning it on. Each case is a fresh start of the program with a
/// persistent folder of its own, so downloaded patches reach no other test.
/// </summary>
[Collection("EngineLoop")]
public class PatchTests
{
    [Fact]
    public void TheResourceCheckPatchesTheResourcesAndTheGameGoesOnToTheMainScene()
    {
        MainCity.RunFresh(typeof(PatchTests), nameof(Patched));
    }

    [Fact]
    public void OnlyPatchesNewerThanThePackAreTakenInVersionOrder()
    {
        MainCity.RunFresh(typeof(PatchTests), nameof(NewerInOrder));
    }

    [Fact]
    public void AProgramOlderThanItsChannelNeedsStopsAtTheCheckWithItsMessage()
    {
        MainCity.RunFresh(typeof(PatchTests), nameof(ProgramTooOld));
    }

    [Fact]
    public void AnUnreachablePatchServerShowsTheRetryDialogAndRetryGoesOn()
    {
        MainCity.RunFresh(typeof(PatchTests), nameof(UnreachableThenRetry));
    }

    static void Patched()
    {
        Boot(null, () =>
        {
            Assert.True(MainCity.StepUntil(MainSceneIn, 60), "the main scene did not load");
            Assert.Equal(new Version(1, 0, 1), ResourcesPack.Current.config.version);
            Assert.Single(Directory.GetFiles(Unite, "*.zip"));
        });
    }

    static void NewerInOrder()
    {
        string folder = PatchFolder("local=1.0.0\nother=9.0.0\n", "# version=patch\n1.0.0=old.zip\n1.0.2=1.0.2.zip\n1.0.1=1.0.1.zip\n");
        Patch(folder, "1.0.1", "one");
        Patch(folder, "1.0.2", "two");
        Boot(folder, () =>
        {
            // old.zip is not served: had it been asked for, the check would have failed.
            Assert.True(MainCity.StepUntil(MainSceneIn, 60), "the main scene did not load");
            Assert.Equal(new Version(1, 0, 2), ResourcesPack.Current.config.version);
            using (StreamReader r = new StreamReader(ResourcesPack.FindBaseStream("Data/patch.txt")))
                Assert.Equal("two", r.ReadToEnd());
            Assert.Equal(2, Directory.GetFiles(Unite, "*.zip").Length);
        });
    }

    static void ProgramTooOld()
    {
        string folder = PatchFolder("local=2.0.0\n", "1.0.1=1.0.1.zip\n");
        Patch(folder, "1.0.1", "one");
        Boot(folder, () =>
        {
            Assert.True(MainCity.StepUntil(DialogShown, 60), "no dialog");
            Assert.Contains("2.0.0", ResUpdatePanel.instance.dialog1.Text);
            Assert.False(Directory.Exists(Unite) && Directory.GetFiles(Unite, "*.zip").Length != 0);
            MainCity.StepUntil(() => false, 1);
            Assert.Null(MainThread.instance);
        });
    }

    static void UnreachableThenRetry()
    {
        int loginPort = MainCity.FreePort();
        Start(loginPort, () =>
        {
            Assert.True(MainCity.StepUntil(DialogShown, 60), "no dialog");
            Assert.Contains(StrUtil.GetStr("版本检测失败，请检查网络后重试!"), ResUpdatePanel.instance.dialog1.Text);
            using (Serve(loginPort))
            {
                MainCity.Click(ResUpdatePanel.instance.dialog1.GetComponentInChildren<UIButton>().gameObject);
                Assert.True(MainCity.StepUntil(MainSceneIn, 60), "the main scene did not load");
                Assert.Equal(new Version(1, 0, 1), ResourcesPack.Current.config.version);
            }
        });
    }

    /// <summary>
    /// The servers' stand-in (serving the patch files of folder, or the shipped ones), then the
    /// program started against it.
    /// </summary>
    static void Boot(string folder, Action check)
    {
        if (folder != null)
            GameServer.PatchFiles.Folder = folder;
        int loginPort = MainCity.FreePort();
        using (Serve(loginPort))
            Start(loginPort, check);
    }

    static IDisposable Serve(int loginPort)
    {
        return GameServer.Servers.Start(loginPort, MainCity.FreePort(), Path.Combine(AppContext.BaseDirectory, "player.json"));
    }

    /// <summary>
    /// The program started at its logo scene, the setting naming the login centre's stand-in on
    /// loginPort as its patch server, then check.
    /// </summary>
    static void Start(int loginPort, Action check)
    {
        Environment.SetEnvironmentVariable(ProgramConfig.PatchHostSetting, "127.0.0.1:" + loginPort);
        Environment.SetEnvironmentVariable("GAME_LOGIN_HOST", "127.0.0.1:" + loginPort);
        try
        {
            BootScene.Start();
            check();
        }
        finally
        {
            Environment.SetEnvironmentVariable(ProgramConfig.PatchHostSetting, null);
            Environment.SetEnvironmentVariable("GAME_LOGIN_HOST", null);
        }
    }

    /// <summary>
    /// The logo scene's check has ended and loaded the main scene.
    /// </summary>
    static bool MainSceneIn()
    {
        return LogoResolution.instance == null && MainThread.instance != null;
    }

    /// <summary>
    /// Where the patches go (ResUnite.fullpath).
    /// </summary>
    static string Unite
    {
        get { return Application.persistentDataPath + "/Unite"; }
    }

    static bool DialogShown()
    {
        return ResUpdatePanel.instance != null && ResUpdatePanel.instance.dialog1.gameObject.activeSelf;
    }

    static string PatchFolder(string program, string patch)
    {
        string folder = Path.Combine(Application.persistentDataPath, "served");
        Directory.CreateDirectory(folder);
        File.WriteAllText(Path.Combine(folder, "program.txt"), program);
        File.WriteAllText(Path.Combine(folder, "patch.txt"), patch);
        return folder;
    }

    static void Patch(string folder, string version, string text)
    {
        Directory.CreateDirectory(Path.Combine(folder, version, "Data"));
        File.WriteAllText(Path.Combine(folder, version, ResourcesPack.VersionFile), version);
        File.WriteAllText(Path.Combine(folder, version, "Data", "patch.txt"), text);
    }
}
