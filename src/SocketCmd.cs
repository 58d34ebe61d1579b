/// <summary>
/// Nearby players in the main city; the module is AuthType.VALIDATED.
/// </summary>
public enum SocketCmd
{
    NEAR_PLAYER_CHANGE = -1,
    NEAR_PLAYER_LIST = -2,
    NEAR_PLAYER = 1,
    NEAR_PLAYER_CHANGE_SHOW = 2,
    NEAR_PLAYER_CANCEL = 3,
}
