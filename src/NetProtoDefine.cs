/// <summary>
/// Arena (rank and upgrade fights): ARENA is the module; the commands take the numbers of MODULE_ARENA.
/// </summary>
public enum NetProtoDefine
{
    // module
    ARENA = 17,
    // push: hero positions (MODULE_ARENA.PUSH_COMMAND_PUSH_HERO_POS)
    ARENA_BROADCAST_PUSH = -1,
    ARENA_INTER = 2,
    ARENA_PK_CHECK = 3,
    ARENA_PK_RESULT_RANK = 4,
    ARENA_PK_CHECK_UP_FORGRADE = 5,
    ARENA_PK_RESULT_GRADEUP = 6,
    ARENA_BUY_TIMES = 7,
    ARENA_RANK_RECORD = 8,
    ARENA_LONG_SEARCH = 10,
    // set hero positions
    ARENA_BROADCAST = 11,
    ARENA_SHOW_CHARGE = 20,
}
