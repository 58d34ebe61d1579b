using UnityEngine;


public enum LoginIPType
{
    None,
    inner_notice,
    inner_login,
    inner_GM_notice,
    outter_notice,
    outter_login,
    outter_GM_notice,
}
/// <summary>
/// One address entry; loginType selects its group and index orders it within that group.
/// </summary>
public class LoginIPCfgData
{
    public int id;
    public int loginRequestType;
    public string linkOrIP;
    public int serverEnvrionmentFlag;

    public LoginIPType loginType;
    public int index;
}
