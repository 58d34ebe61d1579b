using UnityEngine;

public class LoginInfo
{
    public const string def_ip = "203.0.113.10";
    public  static  string ip  { get { return def_ip; } }
    const string def_note = "http://203.0.113.10:8080/notice_ad/notice.txt";
    /// <summary>
    /// Read from the program config on every access, while ip and note are fixed constants.
    /// </summary>
    public static string patch { get { return PackTool.ProgramConfig.Default.outside_patchList_patch; } }
    public static string pack { get { return PackTool.ProgramConfig.Default.outside_patchList_program; } }
    public static string note { get { return def_note; } }
}
