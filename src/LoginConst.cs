/*
 * Saves and restores the last-used login server through PlayerPrefs under the
 * Last_Login_Server_Info key. ServerInfoEx's FormatString and ConstructFromFormat form the text
 * round trip.
 */
using UnityEngine;

public class LoginConst
{
    public static string Last_Login_Server_Name = "last_login_server_name";
    public static string Last_Login_Server_IP = "last_login_server_ip";
    public static string Last_Login_Server_Port = "last_login_server_port";
    public static string Last_Login_Server_Info = "last_login_server_info";

    public static void SetLastLoginServerInfo(UILogonAgent.ServerInfoEx serverInfo)
    {
        // A null server is ignored, and any previously saved value stays in place.
        if (serverInfo == null)
        {
            return;
        }
        PlayerPrefs.SetString(Last_Login_Server_Info, serverInfo.FormatString());
    }

    public static UILogonAgent.ServerInfoEx GetLastLoginServerInfo()
    {
        UILogonAgent.ServerInfoEx lastLoginServerInfo = null;
        // Returns null when nothing has been saved yet.
        if (PlayerPrefs.HasKey(Last_Login_Server_Info))
        {
            lastLoginServerInfo = new UILogonAgent.ServerInfoEx();
            lastLoginServerInfo.ConstructFromFormat(PlayerPrefs.GetString(Last_Login_Server_Info));
        }
        return lastLoginServerInfo;
    }
}
