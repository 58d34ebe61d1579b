//龙门心法
public class MODULE_MOBA
{
	//命令
	public const int COMMAND_MOBA_IOFO = 1; //获取变量
	public const int COMMAND_MOBA_RANK = 2; //获取排行榜
    public const int COMMAND_MOBA_CHALLENGER = 3; //获取敌手
	public const int COMMAND_MOBA_FIGHT = 4; //开始战斗
    /// <summary>
    /// Request 5 is for another player's challenge, while request 4 starts the player's own fight.
    /// </summary>
    public const int COMMAND_MOBA_CHALLENGER_FIGHT = 5; //其他玩家挑战假王
    public const int COMMAND_BUY_COUNT = 6;//购买次数
    public const int COMMAND_FIND_PLAYER_INFO = 7;//查看其他玩家龙门心法
}
