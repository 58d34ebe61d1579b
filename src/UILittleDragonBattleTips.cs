/// <summary>
/// The tips of the little dragon fight (UIGameBoss.ShowXiaoLongBattleTip): 1 won, 2 out of time,
/// 3 the player died.
/// </summary>
public static class UILittleDragonBattleTips
{
    public static class TipsType
    {
        public const int Win = 1;
        public const int TimeOut = 2;
        public const int Die = 3;
    }
}
