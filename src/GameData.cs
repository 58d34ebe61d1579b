/// <summary>
/// gameRole系统中关于玩家和人物数据，全部在这个文件中
/// </summary>

public class GameData
{
    #region Data
    // 玩家数据
    public static GameData instance;
    public SummonerDataMe summoner { get; private set; }

    #endregion


    public GameData()
    {
    }

    /// <summary>
    /// Replaces the summoner that RoleData later reads through GameData.instance for level, money,
    /// equipment and bag counts.
    /// </summary>
    public void SetGlobalSummoner(SummonerDataMe summoner)
    {
        this.summoner = summoner;
    }


    public LevelRoleAgent levelRoleAgent = new LevelRoleAgent();
}
