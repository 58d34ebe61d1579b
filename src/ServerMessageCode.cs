/// <summary>
/// Summoner commands in module ProtocolCode.REQUEST (the player module 2); a reply comes back under its request's number.
/// </summary>
public enum ServerMessageCode
{
    // push: the summoner data after login
    SUMMONER = -1,
    SUMMONER_RMB_VALUE_PUSH = -2,
    ROLE_PUSH_EXP_UPDANTE = -4,
    ARENA_HONOR_PUSH = -5,
    PING = 8,
    SUMMONER_CHANGE_HEAD = 9,
    SUMMONER_CHANGE_HEAD_RET = 9,
    SUMMONER_RESET_NAME = 10,
    CHANGE_NAME_RESULT = 10,
}
