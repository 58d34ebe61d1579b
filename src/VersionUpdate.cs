using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using PackTool;

/// <summary>
/// The version check of the pre-main scene, started at construction on a background thread
/// (callers poll isDone, progress and error).
/// The program list (address pack) holds "channel=version" lines: the lowest program version
/// each client channel may run; an older program ends in an error (a new install is needed).
/// The patch list (address patch) holds "version=url" lines: the patch that brings the resources
/// to that version (url absolute, or relative to the list). Every patch newer than the pack's
/// version (its version.txt) is downloaded, in order, into ResUnite.fullpath, and the pack is
/// opened again to read it. Both lists take '#' comments. With update checks off, or no
/// address, the check ends at once as up to date; a list or patch that cannot be had ends it
/// with error set.
/// </summary>
public class VersionUpdate : ASyncOperation
{
    const float Timeout = 10f;

    public VersionUpdate(string pack, string patch, string channel)
    {
        if (!ProgramConfig.Default.isCheckUpdate)
        {
            progress = 1f;
            isDone = true;
            return;
        }
        MagicThread.StartBackground(() =>
        {
            try
            {
                Check(pack, patch, channel);
            }
            catch (Exception e)
            {
                error_message(e.Message);
            }
        });
    }

    void Check(string pack, string patch, string channel)
    {
        if (!string.IsNullOrEmpty(pack))
        {
            Dictionary<string, string> programs = Load(pack);
            if (programs == null)
                return;
            string need;
            if (programs.TryGetValue(channel, out need) && new Version(ProgramConfig.Default.version) < new Version(need))
            {
                error_message(StrUtil.GetStr("程序版本过低，请下载新版本({0})!", need));
                return;
            }
        }
        progress = 0.1f;

        if (!string.IsNullOrEmpty(patch))
        {
            Dictionary<string, string> patches = Load(patch);
            if (patches == null)
                return;
            ResourcesPack.Init();
            Version current = ResourcesPack.Current.config.version;
            List<KeyValuePair<Version, string>> news = new List<KeyValuePair<Version, string>>();
            foreach (KeyValuePair<string, string> p in patches)
            {
                Version version = new Version(p.Key);
                if (version > current)
                    news.Add(new KeyValuePair<Version, string>(version, p.Value));
            }
            news.Sort((a, b) => a.Key.CompareTo(b.Key));
            for (int i = 0; i < news.Count; i++)
            {
                Version v = news[i].Key;
                // Named so that the pack reads them in version order.
                string file = string.Format("{0}{1:D5}.{2:D5}.{3:D5}.{4:D5}.zip", ResUnite.fullpath, v.Major, v.Minor, Math.Max(v.Build, 0), Math.Max(v.Revision, 0));
                HttpDown down = HttpDown.Down(new Uri(new Uri(patch), news[i].Value).ToString(), file, Timeout);
                while (!down.isDone)
                {
                    progress = 0.1f + 0.9f * (i + down.progress) / news.Count;
                    Thread.Sleep(10);
                }
                if (down.error != null)
                {
                    error_message(down.error);
                    return;
                }
            }
            if (news.Count != 0)
            {
                ResourcesPack.Release();
                ResourcesPack.Init();
            }
        }
        progress = 1f;
        isDone = true;
    }

    /// <summary>
    /// The "key=value" lines of the file at url; null (and the error set) when it cannot be had.
    /// </summary>
    Dictionary<string, string> Load(string url)
    {
        HttpDown down = HttpDown.Down(url, null, Timeout);
        while (!down.isDone)
            Thread.Sleep(10);
        if (down.error != null)
        {
            error_message(down.error);
            return null;
        }
        Dictionary<string, string> values = new Dictionary<string, string>();
        using (StreamReader reader = new StreamReader(new MemoryStream(down.bytes)))
        {
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                line = line.Trim();
                int index = line.IndexOf('=');
                if (line.Length == 0 || line[0] == '#' || index <= 0)
                    continue;
                values[line.Substring(0, index).Trim()] = line.Substring(index + 1).Trim();
            }
        }
        return values;
    }
}
