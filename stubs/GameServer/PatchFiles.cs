// Stand-in for the game's patch server (not the real one): the patch lists and patches that the
// resource check's update check (VersionUpdate) reads, served by the login centre's stand-in under
// /patch/ from the folder patch/ beside the program: program.txt (channel=lowest program version),
// patch.txt (version=patch, relative to the list) and, for each patch, a folder whose files go out as
// one zip (/patch/1.0.1.zip is the folder patch/1.0.1).
using System;
using System.IO;
using System.IO.Compression;

namespace GameServer
{
    public static class PatchFiles
    {
        public const string Root = "/patch/";

        /// <summary>
        /// The folder the files are served from; the one beside the program by default.
        /// </summary>
        public static string Folder = Path.Combine(AppContext.BaseDirectory, "patch");

        public static bool Has(string path)
        {
            return path.StartsWith(Root) && (File.Exists(Local(path)) || Directory.Exists(Patch(path)));
        }

        public static byte[] Read(string path)
        {
            if (File.Exists(Local(path)))
                return File.ReadAllBytes(Local(path));
            MemoryStream ms = new MemoryStream();
            using (ZipArchive zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
            {
                string folder = Patch(path);
                foreach (string file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories))
                    zip.CreateEntryFromFile(file, Path.GetRelativePath(folder, file).Replace('\\', '/'));
            }
            return ms.ToArray();
        }

        static string Local(string path)
        {
            return Path.Combine(Folder, path.Substring(Root.Length));
        }

        static string Patch(string path)
        {
            return path.EndsWith(".zip") ? Local(path).Substring(0, Local(path).Length - 4) : string.Empty;
        }
    }
}
