/// <summary>
/// Module of the nearby-player commands (SocketCmd).
/// </summary>
public enum AuthType
{
    VALIDATED = 50,
}
