/// <summary>
/// Integer command codes for operating activities, grouped by event: currency spending rewards,
/// investment and daily offers, time-limited and power-ranking events, welfare tasks, sharing, word
/// exchange, a spring event and a mystery merchant. Every PUSH name is negative, and -1 to -7 are
/// each used once. Request codes run from 1 to 22 and then from 30 to 37, which leaves 23 to 29
/// unused.
/// </summary>
public class MODULES_OPERATINGACTIVITIES
{
	public const int PUSH_COMMAND_ADD_MONEY = -2;		//推送，通宝消费数量
	public const int PUSH_COMMAND_BUSSINESS_INFO = -1;		//推送，各个活动免费次数信息
	public const int COMMAND_GET_BUSSINESS_INFO = 1;		//请求通宝相关信息
	public const int COMMAND_GET_MONEY_WAVE_REWARD = 2;		//领取全服通宝消费奖励（连续）
	public const int COMMAND_GET_MONEY_TOTAL_REWARD = 3;		//领取全服通宝消费奖励（总额）
	public const int COMMAND_GET_CONSUME_TOTAL_REWARD = 4;		//领取本服通宝消费奖励（总额）
	public const int COMMAND_FEED = 5;		//喂食
	public const int COMMAND_SHARE = 6;		//分享
	public const int COMMAND_BUY_INVEST = 7;
	public const int COMMAND_GET_INVEST_REWARD = 8;		//获取领取奖励
	public const int COMMAND_BUY_DAY_PRESENT = 9;		//购买每日特惠
	public const int COMMAND_GET_BUSSINESS_INVEST_COUNT = 10;		//获取每日特惠信息
	public const int COMMAND_GET_BUSSINESS_TIME_LIMIT_VO = 11;		//获取限时活动信息
	public const int COMMAND_GET_BUSSINESS_TIME_LIMIT_GETREW = 12;		//获取限时活动的每个条件的奖励
	public const int COMMAND_GET_BUSSINESS_FIGHT_RANK_VO = 13;		//获取战力排行活动信息
	public const int COMMAND_GET_REW_FOR_FIGHT_RANK = 14;		//获取战力排行的每个条件的奖励
	public const int COMMAND_GET_MONEY_DOUBLE_INFO = 15;		//获取双倍信息
	public const int COMMAND_FINISH_TASK = 16;		//完成福利任务
	public const int COMMAND_GET_REWARD = 17;		//领取福利任务奖励
	/// <summary>
	/// This push code sits among the request codes, but its value -3 falls in the push range,
	/// between -2 and -4.
	/// </summary>
	public const int PUSH_COMMAND_IOSMARK = -3;
	public const int COMMAND_SHARE_SUCCESS = 18;		//成功分享
	public const int COMMAND_SHARE_REWARD = 19;		//领取分享奖励
	public const int COMMAND_GET_MONEY_UNIQUE_REWARD = 20;		//领取个人消费奖励
	public const int PUSH_SHARE_FINISH = -4;
	//龙舟庆典的跨服充值
	public const int COMMAND_GET_SPRING_WORD_INFO = 21; //打开界面
	public const int COMMAND_CONVERT_WITH_WORD = 22; //兑换物品
	public const int PUSH_COMMAND_SPRING_WORD_INFO = -6;//变化主动推送
	//春节活动

	public const int COMMAND_SPRING_TASK_INFO = 30;
	public const int COMMAND_SPRING_STONE = 31;
	public const int COMMAND_SPRING_GET_TASK_REWARD = 32;
	public const int COMMAND_SPRING_REWARD = 33;
	/// <summary>
	/// Push -5 is declared after push -6, so push values do not follow declaration order.
	/// </summary>
	public const int PUSH_SPRING_RED = -5;
	//周年庆典的神秘商人,评价五分得钻石
	public const int COMMAND_MYSTERY_OPEN = 34; //开启神秘商人
	public const int COMMAND_MYSTERY_NOTICE = 35;
	public const int PUSH_MYSTERY_NOTICE = -7; //神秘商人今日再现
	public const int COMMAND_ASSESS_FIVE = 36; //评价5星
	public const int COMMAND_GET_ASSESS_FIVE_REWARD = 37; //领取评价五星好评奖励
}
