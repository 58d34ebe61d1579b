// 大龙（帝王啄木鸟）
public class LevelLogicBossBigDragon : LevelLogicBossBase
{
    /// <summary>
    /// Adds nothing to LevelLogicBossBase, so it runs the base boss rules unchanged.
    /// </summary>
    public LevelLogicBossBigDragon()
        : base()
    {
    }
}
