/// <summary>
/// Module of the GM token request.
/// </summary>
public enum EServerType
{
    TYPE_LOGIN_SERVER = 58,
}
