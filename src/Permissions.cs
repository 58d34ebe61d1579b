using System;
using System.IO;

/// <summary>
/// Whether the program may write its files: a probe file is written to and removed from
/// ResourcesPath.WritePath.
/// </summary>
public static class Permissions
{
    public static bool hasWriteAccess
    {
        get
        {
            try
            {
                string dir = ResourcesPath.WritePath;
                Directory.CreateDirectory(dir);
                string file = dir + ".write_probe";
                File.WriteAllText(file, "1");
                File.Delete(file);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
