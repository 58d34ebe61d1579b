/// <summary>
/// Command codes for the activity module: online, level, stamina and seven-day login rewards, plus
/// OUT_RETURN rewards and attention. Push names take -1 to -3, and request codes run from 1 to 10
/// with 6 unused.
/// </summary>
public class MODULE_ACTIVITY
{
	public const int PUSH_COMMAND_ACTIVITY_INFO = -1;	//推送，活动相关信息
	public const int COMMAND_GET_ONLINE_REWARD = 1;	//领取在线奖励
	public const int COMMAND_GET_LEVEL_REWARD = 2;	//领取等级奖励
	public const int COMMAND_DRAW_STAMIN = 3;	//领取体力奖励
	public const int COMMAND_GET_STAMIN_ACTI_INFO = 4;	//获取体力里奖励活动信息
	public const int COMMAND_GET_DAY_SERVEN_ACTI_REWARD = 5;	//七日登陆领取奖励
	public const int COMMAND_GET_ACTI_SUM_INFO = 7;	//获取活动奖励
	public const int PUSH_COMMAND_ACTIVITY_STAMIN_CHANGE = -2;	//推送，领取体力信息改变
	public const int PUSH_COMMAND_ATTENTION = -3;
	public const int COMMAND_GET_OUT_RETURN_INFO = 8; //拉取服务器数据
	public const int COMMAND_GET_REW_FOR_OUT_RETURN = 9; //针对不同本服外服 领取奖励
	public const int COMMAND_ATTENTION = 10;
}
