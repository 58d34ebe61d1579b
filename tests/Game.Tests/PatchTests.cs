using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.Loader;
using System.Text;
using System.Threading;
using PackTool;
using Xunit;

/// <summary>
/// The version check of the pre-main scene (VersionUpdate, as ResourcesCheck starts it) against a
/// patch server on this machine. Each case runs in a fresh load context with a persistent folder of
/// its own, so downloaded patches reach no other test.
/// </summary>
[Collection("EngineLoop")]
public class PatchTests
{
    [Fact]
    public void WithUpdateChecksOffTheCheckEndsAtOnceUpToDate()
    {
        MainCity.RunFresh(typeof(PatchTests), nameof(UpdateChecksOff));
    }

    [Fact]
    public void NewerPatchesAreDownloadedAndTheResourcesReachTheirVersion()
    {
        MainCity.RunFresh(typeof(PatchTests), nameof(PatchNeeded));
    }

    [Fact]
    public void AnUnreachablePatchListEndsInError()
    {
        MainCity.RunFresh(typeof(PatchTests), nameof(Unreachable));
    }

    [Fact]
    public void AProgramOlderThanItsChannelNeedsEndsInError()
    {
        MainCity.RunFresh(typeof(PatchTests), nameof(ProgramTooOld));
    }

    static void UpdateChecksOff()
    {
        VersionUpdate update = new VersionUpdate("http://127.0.0.1:" + MainCity.FreePort() + "/program.txt", "http://127.0.0.1:" + MainCity.FreePort() + "/patch.txt", "local");
        Assert.True(update.isDone);
        Assert.Null(update.error);
        Assert.False(Directory.Exists(Unite));
    }

    static void PatchNeeded()
    {
        using (Server server = new Server())
        {
            server.Files["/program.txt"] = Encoding.UTF8.GetBytes("local=1.0.0\nother=9.0.0\n");
            server.Files["/patch.txt"] = Encoding.UTF8.GetBytes("# version=url\n1.0.0=old.zip\n1.0.2=p102.zip\n1.0.1=p101.zip\n");
            server.Files["/p101.zip"] = Zip("1.0.1", "one");
            server.Files["/p102.zip"] = Zip("1.0.2", "two");
            VersionUpdate update = Run(server.Url("/program.txt"), server.Url("/patch.txt"));

            Assert.Null(update.error);
            Assert.Equal(new Version(1, 0, 2), ResourcesPack.Current.config.version);
            using (StreamReader r = new StreamReader(ResourcesPack.FindBaseStream("Data/patch.txt")))
                Assert.Equal("two", r.ReadToEnd());
            Assert.Equal(2, Directory.GetFiles(Unite, "*.zip").Length);
            Assert.DoesNotContain("/old.zip", server.Asked);
        }
    }

    static void Unreachable()
    {
        VersionUpdate update = Run(string.Empty, "http://127.0.0.1:" + MainCity.FreePort() + "/patch.txt");
        Assert.False(string.IsNullOrEmpty(update.error));
        Assert.False(Directory.Exists(Unite));
    }

    static void ProgramTooOld()
    {
        using (Server server = new Server())
        {
            server.Files["/program.txt"] = Encoding.UTF8.GetBytes("local=2.0.0\n");
            server.Files["/patch.txt"] = Encoding.UTF8.GetBytes("1.0.1=p101.zip\n");
            server.Files["/p101.zip"] = Zip("1.0.1", "one");
            VersionUpdate update = Run(server.Url("/program.txt"), server.Url("/patch.txt"));

            Assert.Contains("2.0.0", update.error);
            Assert.DoesNotContain("/p101.zip", server.Asked);
        }
    }

    /// <summary>
    /// Where the patches go (ResUnite.fullpath).
    /// </summary>
    static string Unite
    {
        get { return UnityEngine.Application.persistentDataPath + "/Unite"; }
    }

    static VersionUpdate Run(string pack, string patch)
    {
        ProgramConfig.Default.isCheckUpdate = true;
        VersionUpdate update = new VersionUpdate(pack, patch, "local");
        DateTime end = DateTime.UtcNow.AddSeconds(30);
        while (!update.isDone && DateTime.UtcNow < end)
            Thread.Sleep(10);
        Assert.True(update.isDone, "the version check did not end");
        return update;
    }

    static byte[] Zip(string version, string text)
    {
        MemoryStream ms = new MemoryStream();
        using (ZipArchive zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
        {
            using (StreamWriter w = new StreamWriter(zip.CreateEntry(ResourcesPack.VersionFile).Open()))
                w.Write(version);
            using (StreamWriter w = new StreamWriter(zip.CreateEntry("Data/patch.txt").Open()))
                w.Write(text);
        }
        return ms.ToArray();
    }

    class Server : IDisposable
    {
        public readonly System.Collections.Concurrent.ConcurrentDictionary<string, byte[]> Files = new System.Collections.Concurrent.ConcurrentDictionary<string, byte[]>();
        public readonly System.Collections.Concurrent.ConcurrentBag<string> Asked = new System.Collections.Concurrent.ConcurrentBag<string>();
        readonly HttpListener mListener = new HttpListener();
        readonly int mPort = MainCity.FreePort();

        public Server()
        {
            mListener.Prefixes.Add("http://127.0.0.1:" + mPort + "/");
            mListener.Start();
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        HttpListenerContext c = mListener.GetContext();
                        Asked.Add(c.Request.Url.AbsolutePath);
                        byte[] body;
                        if (Files.TryGetValue(c.Request.Url.AbsolutePath, out body))
                            c.Response.OutputStream.Write(body, 0, body.Length);
                        else
                            c.Response.StatusCode = 404;
                        c.Response.Close();
                    }
                }
                catch (Exception) { }
            }) { IsBackground = true }.Start();
        }

        public string Url(string path) { return "http://127.0.0.1:" + mPort + path; }

        public void Dispose() { mListener.Close(); }
    }

}
