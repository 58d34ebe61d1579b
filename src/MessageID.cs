/// <summary>
/// Leaderboard commands; the module is MessageOPType.
/// </summary>
public enum MessageID
{
    MSG_S2C_ARENARANKING = 1,
    MSG_FIGHT_RANKING = 2,
    MSG_BARRIERRANKING = 3,
    MSG_LEVELRANKING = 4,
    MSG_ARENA = 5,
    MSG_ARENARING = 6,
    MSG_CROSS_FIGHT = 7,
    MSG_UNION = 8,
}
