using UnityEngine;

public class LoginInfo
{
    public const string def_ip = "203.0.113.10";
    // The login centre (host:port) comes from the setting GAME_LOGIN_HOST, on this machine by default.
    public  static  string ip  { get { return System.Environment.GetEnvironmentVariable("GAME_LOGIN_HOST") ?? "127.0.0.1:18080"; } }
    const string def_note = "http://203.0.113.10:8080/notice_ad/notice.txt";
    /// <summary>
    /// Read from the program config on every access, while ip and note come from the setting.
    /// </summary>
    public static string patch { get { return PackTool.ProgramConfig.Default.outside_patchList_patch; } }
    public static string pack { get { return PackTool.ProgramConfig.Default.outside_patchList_program; } }
    public static string note { get { return "http://" + ip + "/notice_ad/notice.txt"; } }
}
