/*
 * Plain record for one login address or notice URL, grouped by loginType and picked by index.
 */
using UnityEngine;


public class LoginIPCfgData
{
    public int id;
    public int loginRequestType;
    public string linkOrIP;
    public int serverEnvrionmentFlag;

    public LoginIPType loginType;
    public int index;
}
