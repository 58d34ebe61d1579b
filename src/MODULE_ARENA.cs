/// <summary>
/// Integer command codes for the arena, with two sets in one class: one for battle scenes, MAXKING
/// holding and seasons, and one for rank and breakthrough fights with hero positions. The sets
/// overlap, so -1, -2, each value from 2 to 8, and 11 are each held by two names. Code that
/// receives one of these values cannot tell from the number which name was meant.
/// </summary>
public class MODULE_ARENA
{
	//命令
	public const int PUSH_ENTER_BATTLE_SCENE = -1;	//推送，进入场景
	public const int PUSH_BATTLE_MESSAGE = -2;	//推送，战斗结果
	public const int PUSH_ENTER_MAXKING_NOTICE = -4;	//推送，进入至尊王者通知
	public const int PUSH_MAXKING_HOLD_INFO = -3; //统治至尊，当前守擂玩家信息
	public const int PUSH_AREAN_REWARD_INFO = -5; //赛季排名信息
	public const int PUSH_COMMAND_PUSH_HERO_POS = -1;//推送，英雄阵位
	public const int PUSH_COMMAND_RANK_CHANGE = -2;//推送，排名发生了变化

	public const int COMMAND_ENTER = 1;	//进入竞技场
	public const int COMMAND_GET_RANKFIGHT_INFO_VO = 2; //获取竞技场信息
	/// <summary>
	/// Shares 2 with COMMAND_GET_RANKFIGHT_INFO_VO above. A switch over this class's codes cannot
	/// list both as case labels, because C# rejects duplicate case values.
	/// </summary>
	public const int COMMAND_ENTER_BATTLE_SCENE = 2;	//进入场景
	public const int COMMAND_RANK_PK_BEFORE_CHECK = 3;//战前签到（军衔战）
	public const int COMMAND_BATTLE_COMPLETE = 3;	//请求战斗结束
	public const int COMMAND_RANK_PK_AFTER_REW = 4;//战后结算（军衔战）
	public const int COMMAND_CANCEL_BATTLE = 4;	//取消战斗
	public const int COMMAND_BUY_PK_TIME = 7;//购买PK次数（军衔）
	public const int COMMAND_UPGRADE_PK_BEFORE_CHECK = 5;//战前签到（突破战）
	public const int COMMAND_GET_LOG_LIST = 8;//获取战报列表（军衔战和突破战）
	public const int COMMAND_UPGRADE_PK_AFTER_REW = 6;//战后结算（突破战）
	public const int COMMAND_ENTER_MAXKINGS = 5;	//进入至尊王者
	public const int COMMAND_ABANDONMAXKINGS = 6;	//放弃至尊王者
	public const int COMMAND_REQUESTREWARD = 7;	//从竞技场获得积分
	public const int COMMAND_REPORT = 8;	//进入录象
	public const int COMMAND_ATTACK = 9;	//开始战斗
	public const int COMMAND_RANK_DATA = 10;	//排行榜信息
	public const int COMMAND_RANK_PLAY_INFO = 11;	//排行榜通缉
	public const int COMMAND_SET_HERO_POS = 11;//改变阵位
	public const int COMMAND_MAXKING_HIS = 12;	//至尊王者守擂小伙伴
	public const int COMMAND_MAXKING_CURRENT = 13;	//竞技场数据
	public const int COMMAND_INVEST = 15;	//每日重置排行榜
	public const int COMMAND_BUYAREATIMES = 16;	//购买竞技场挑战次数
	/// <summary>
	/// Values 14 and 17 are skipped, so 18 and 19 follow 16 and 15.
	/// </summary>
	public const int COMMAND_GENERATOR_BATTLE = 18; // 私服小号，挑战虚拟对手
	public const int COMMAND_REFRESH_BATTLE = 19; // 私服小号，无条件重置
	public const int COMMAND_REWARD_INFO = 20; //拉取奖励信息
	public const int COMMAND_OBTAIN_WEEK_REWARD = 21;//领取周日奖励
	public const int COMMAND_OBTAIN_SEASON_REWARD = 22;//领取赛季奖励
}
