public class MODULE_BARRIER
{
	//命令
	public const int COMMAND_GETPROGRESS = 1;	//拉取高速进度
	public const int COMMAND_ENTER_BARRIER = 2;	//进入关卡
	public const int COMMAND_OPEN_CHEST = 3;	//开启系统宝箱
	public const int COMMAND_GETNEARPLAYLIST = 4;	//拉取周围在线玩家列表
	public const int COMMAND_GETPLAYPOSITION = 5;	//查看某个玩家位置
	public const int COMMAND_OPENRANDOMREWARD = 6;	//开启随机宝箱
	public const int COMMAND_GETRELIVE_INFO = 7;	//获取复活状态
	public const int COMMAND_REQUEST_RELIVE = 8;	//请求进行复活
	public const int COMMAND_REQUEST_WIPEOUT = 9;	//副本扫荡
	public const int COMMAND_BUYBARRIERTIME = 10;	//副本次数购买
	/// <summary>
	/// This value is negative despite the COMMAND_ prefix, so it is in the push range. No constant
	/// here uses -1.
	/// </summary>
	public const int COMMAND_DAILYUPDATE = -2;	//副本每日更新
	/// <summary>
	/// Request 11 is not assigned, and the sequence goes from 10 to 12.
	/// </summary>
	public const int COMMAND_REQUEST_QTEPRIZE = 12;	//领取qte奖励
	public const int COMMAND_OBTAIN_STAR_CHEST = 13;	//领取副本星级奖励
	public const int SAODANG_INFO = 14;	//扫荡信息
	public const int SAODANG_BUY = 15; //完全扫荡
	public const int COMMAND_BATTLE_LOST = 16;	//战斗全部输掉详情
	public const int COMMAND_RESET_BARRIER_TIME = 17;	//重置副本挑战次数（消耗体力）
	public const int COMMAND_GET_LOCK_EVIL_INFO = 18;	//拉取锁妖塔信息
	public const int COMMAND_PK_AFTER_AND_REWARD = 19; //拉取血池地狱扫荡的奖励
	public const int PUSH_BARRIER_WIPEOUT_ITEM = -3; //扫荡，推送每一场的
}
