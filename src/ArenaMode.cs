/// <summary>
/// Values are fixed numbers and must not be renumbered.
/// </summary>
public enum ArenaMode
{
    None = 0,
    ArenaRoom = 1,        //竞技场
    PrekingRoom = 2,              //勇士殿堂
    KingFightRoom = 3,         //巅峰对决
    ArenaTaskAccess = 4,    //竞技场抢战任务
    RuneFightRoom = 5,           //符文秘境
    CrossFightRoom = 6           //跨服竞技场
}
