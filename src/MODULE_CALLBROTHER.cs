/// <summary>
/// Codes for calling reinforcements: 1 to 4 are requests. The negative values -1 to -4 name failure
/// results, and -255 marks an unknown error instead of continuing that run.
/// </summary>
public class MODULE_CALLBROTHER
{
	//命令
	public const int REQUEST_REINFORCEMENTLIST = 1;	//拉取可求援的玩家列表
	public const int SEND_INCHOOSEPLAYERID = 2;	//发送本次战斗的求援者id
	public const int REQUEST_FRIENDSHIPPOINT = 3;	//开始战斗、战斗结束后拉取所拥有的好感点
	public const int REQUEST_ReinforcementFightInfo = 4;	//拉取求援信息
	public const int REINFORCEMENT_TIME_LIMIT = -1;	//请求时间限制
	public const int PLAYER_NOT_IN_CHOOSE_LIST = -2;	//玩家不在列表中
	public const int NO_FRIEND_POINT = -3;	//没有好感度
	public const int CHOOSE_REINFORCEMENT_ERROR = -4;	//选择支援失败
	public const int UNKNOW_ERROR = -255;
}
