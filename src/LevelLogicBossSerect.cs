// PVE抽取
public class LevelLogicBossSerect : LevelLogicBossBase
{
    /// <summary>
    /// Adds nothing to LevelLogicBossBase, so it runs the base boss rules unchanged.
    /// </summary>
    public LevelLogicBossSerect()
        : base()
    {
    }
}
