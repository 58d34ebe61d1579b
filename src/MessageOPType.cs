/// <summary>
/// The leaderboard module: every board is one command (MessageID) of it.
/// </summary>
public enum MessageOPType
{
    MSG_S2C_ARENARANKING_RANKINFO = 23,
    FIGHT_RANKING_RANKINFO = 23,
    BARRIERRANKING_RANKING_RANKINFO = 23,
    LEVELRANKING_RANKING_RANKINFO = 23,
    ARENA_QUERY_RANKLIST = 23,
    ARENARING_RANKINFO = 23,
    CROSS_FIGHT_SCORERANKINFO = 23,
    UNION_RANKING = 23,
}
