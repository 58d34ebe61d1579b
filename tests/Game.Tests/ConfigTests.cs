using System.Threading;
using PackTool;
using UnityEngine;
using Xunit;

[Collection("EngineLoop")]
public class ConfigTests
{
    /// <summary>
    /// AllConfigLoad's loader of Config.xml (ConfigMgr.Init) reads the table that ships with the
    /// program through TextLoad and hands its rows out by key; a key it lacks gives the caller's
    /// fallback.
    /// </summary>
    [Fact]
    public void ConfigMgrReadsTheShippedConfigTable()
    {
        TextLoad.Init();
        ConfigMgr config = Singleton<ConfigMgr>.Instance;
        config.Init();

        Assert.Equal(0.2f, config.GetFloat("dead_timeScale", 1f));
        Assert.Equal(20f, config.GetFloat("born_tofov", 1f));
        Assert.Equal(5, config.GetInt("dead_timeScale", 5));
        Assert.Equal(3f, config.GetFloat("spe_speed", 3f));
    }

    /// <summary>
    /// A table that does not ship comes back as nothing, and its reader has no rows, so the
    /// loaders of the tables nothing the player does reaches run on empty.
    /// </summary>
    [Fact]
    public void MissingTableReadsAsEmpty()
    {
        TextLoad.Init();
        Assert.Null(TextLoad.GetText("Data/Config/NoSuchTable.csv"));

        var reader = new Csv.CsvReader();
        reader.LoadURL("Data/Config/NoSuchTable.csv");
        Assert.Equal(0, reader.getYCount());
    }

    /// <summary>
    /// A routine started in the background (as BaseConfigLoad is) runs off the main thread until
    /// it yields a ForegroundTask, then goes on in the main thread's frames.
    /// </summary>
    [Fact]
    public void BackgroundRoutineComesBackToTheMainThread()
    {
        EngineLoop.Reset();
        new GameObject("MagicThread").AddComponent<MagicThread>();
        int mainThread = Thread.CurrentThread.ManagedThreadId;
        int before = 0, after = 0;
        bool done = false;

        System.Collections.IEnumerator Routine()
        {
            before = Thread.CurrentThread.ManagedThreadId;
            yield return new ForegroundTask();
            after = Thread.CurrentThread.ManagedThreadId;
            done = true;
        }

        MagicThread.StartBackground(Routine());
        Assert.True(EngineLoop.RunUntil(() =>
        {
            Thread.Sleep(1);
            return done;
        }, 2000));
        Assert.NotEqual(mainThread, before);
        Assert.Equal(mainThread, after);
        EngineLoop.Reset();
    }

    /// <summary>
    /// The sweep page's level after the exp won (RoleManager.GetLevel over CharacterAttr.csv): exp
    /// past the last level's cost leaves the player at the last level.
    /// </summary>
    [Fact]
    public void ExpPastTheLastLevelStopsAtTheLastLevel()
    {
        TextLoad.Init();
        RoleManager roles = new RoleManager();
        roles.InitRoleAttribute();
        Assert.Equal(99, roles.GetLevel(99, 10000));
    }
}
