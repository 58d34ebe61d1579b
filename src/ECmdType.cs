/// <summary>
/// Commands of the login-server module (EServerType).
/// </summary>
public enum ECmdType
{
    CMD_CLIENT_GET_GM_TOKEN = 1,
}
