/*
 * Keeps per-type lists of login server addresses and notice URLs, and hands them out one at a
 * time. A request type (0 server notice, 1 login IP, 2 GM notice) and the environment flag
 * together map to a LoginIPType key. GetLoginIPOrURL then returns the entry whose index equals
 * that type's cursor and advances the cursor, so successive calls walk through the alternatives.
 * When a cursor passes the end of its list, the matching try_full_ flag is set and null is
 * returned. Init only clears the lists; the static cursors and flags keep their values.
 */
using System.Collections.Generic;
using UnityEngine;


public class LoginCfg
{
    public const int Login_Server_Notice_URL_TYPE = 0;
    public const int Login_Server_IP_TYPE = 1;
    public const int Login_GM_Notice_URL_TYPE = 2;
    public const string Login_HTTP_POST_SUFFIX = "/ht_serverlist/server/login.html";

    public static Dictionary<LoginIPType, List<LoginIPCfgData>> loginCfgDatas = new Dictionary<LoginIPType, List<LoginIPCfgData>>();

    /// <summary>
    /// The cursor counts calls for the login types. It is compared against LoginIPCfgData.index,
    /// not used as a list position.
    /// </summary>
    public static int current_login_ip_index = 0;
    public static bool try_full_login_ip = false;
    public static int current_server_notice_index = 0;
    public static bool try_full_server_notice = false;
    public static int current_gm_notice_index = 0;
    public static bool try_full_gm_notice = false;

    public static void Init()
    {
        loginCfgDatas.Clear();
    }

    private static void AddCfgData(LoginIPCfgData cfgData)
    {
        List<LoginIPCfgData> loginIPCfgDatas = null;
        // Entries are grouped by loginType and appended in call order. A new list is created the
        // first time a type appears.
        if (loginCfgDatas.TryGetValue(cfgData.loginType, out loginIPCfgDatas))
        {
            loginIPCfgDatas.Add(cfgData);
        }
        else
        {
            loginIPCfgDatas = new List<LoginIPCfgData>();
            loginIPCfgDatas.Add(cfgData);
            loginCfgDatas.Add(cfgData.loginType, loginIPCfgDatas);
        }

    }


    public static LoginIPType CalCfgLoginType(int loginRequestType)
    {
        LoginIPType loginIPTypeCalc = LoginIPType.None;
        // GetServerEnvriomentFlag returns 1, so isInner is false and every mapped case resolves to
        // an outter_ type.
        bool isInner = GetServerEnvriomentFlag() == 0 ? true : false;
        switch (loginRequestType)
        {
            case LoginCfg.Login_Server_Notice_URL_TYPE:
                if (isInner)
                {
                    loginIPTypeCalc = LoginIPType.inner_notice;
                }
                else
                {
                    loginIPTypeCalc = LoginIPType.outter_notice;
                }
                break;
            case LoginCfg.Login_Server_IP_TYPE:
                if (isInner)
                {
                    loginIPTypeCalc = LoginIPType.inner_login;
                }
                else
                {
                    loginIPTypeCalc = LoginIPType.outter_login;
                }
                break;
            case LoginCfg.Login_GM_Notice_URL_TYPE:
                if (isInner)
                {
                    loginIPTypeCalc = LoginIPType.inner_GM_notice;
                }
                else
                {
                    loginIPTypeCalc = LoginIPType.outter_GM_notice;
                }
                break;
            // An unknown request type leaves LoginIPType.None, which GetLoginIPOrURL then looks up
            // like any other key.
            default:
                break;
        }
        return loginIPTypeCalc;
    }

    public static string GetLoginIPOrURL(int loginRequestType)
    {
        LoginIPType loginIPType = CalCfgLoginType(loginRequestType);
        int index = -1;
        List<LoginIPCfgData> loginIPCfgDatas = null;
        string ipOrUrl = null;
        // If no list exists for the resolved type, null is returned and no cursor or flag changes.
        if (loginCfgDatas.TryGetValue(loginIPType, out loginIPCfgDatas))
        {
            switch (loginIPType)
            {
                case LoginIPType.inner_notice:
                case LoginIPType.outter_notice:
                    // Example: with 2 notice entries, the first two calls use index 0 and then 1.
                    // The third call finds the cursor at 2, sets try_full_server_notice and
                    // returns null.
                    if (current_server_notice_index >= loginIPCfgDatas.Count)
                    {
                        try_full_server_notice = true;
                        return ipOrUrl;
                    }
                    index = current_server_notice_index;
                    ++current_server_notice_index;
                    break;
                case LoginIPType.inner_login:
                case LoginIPType.outter_login:
                    if(current_login_ip_index >= loginIPCfgDatas.Count)
                    {
                        try_full_login_ip = true;
                        return ipOrUrl;
                    }
                    index = current_login_ip_index;
                    ++current_login_ip_index;
                    break;
                case LoginIPType.inner_GM_notice:
                case LoginIPType.outter_GM_notice:
                    if (current_gm_notice_index >= loginIPCfgDatas.Count)
                    {
                        try_full_gm_notice = true;
                        return ipOrUrl;
                    }
                    index = current_gm_notice_index;
                    ++current_gm_notice_index;
                    break;
                default:
                    break;
            }
            // The list is scanned for a matching index field. If several entries share that index,
            // the last one wins. If none matches, the result is null even though the cursor has
            // already moved.
            if (index != -1)
            {
                foreach (LoginIPCfgData data in loginIPCfgDatas)
                {
                    if (data.index == index)
                    {
                        ipOrUrl = data.linkOrIP;
                    }
                }
            }
        }
        return ipOrUrl;
    }

    public static void ResetState(int requestLoginType)
    {
    }

    //0、内网，其他、外网
    public static int GetServerEnvriomentFlag()
    {
        // This fixed 1 sends every caller down the non-zero branch, so CalCfgLoginType yields
        // outter_ types; a 0 here would select the inner_ ones.
        return 1;
    }
}
