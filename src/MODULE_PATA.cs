public class MODULE_PATA
{
	//命令
	public const int COMMAND_SENDSCORE = 1;	//发送爬塔分数
	public const int COMMAND_TURNOVER = 2;	//翻牌子
	public const int COMMAND_RESETTIMES = 3;	//重置爬塔层数
	public const int COMMAND_REQRANKLIST = 4;	//拉取爬塔排行榜
	public const int COMMAND_FASTCLIMBTOWER = 5;	//一键爬塔
	public const int COMMAND_GETFASTCTFLOOR = 6;	//获得可以一键爬塔
	public const int COMMAND_REQCTDATA = 7;	//拉取爬塔数据
	/// <summary>
	/// This login push carries the same climb data that request 7 fetches on demand.
	/// </summary>
	public const int PUSH_LOGIN_CTDATA = -1;		//推送，爬塔数据
}
