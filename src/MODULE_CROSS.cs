/// <summary>
/// Command codes for the cross arena: requests 1 to 8, once each, cover info, buying fights,
/// challenges, settlement, logs, ranks, player info and hero positions. The single push, -1,
/// reports a position change.
/// </summary>
public class MODULE_CROSS
{
	public const int PUSH_GET_CROSS_POS = -1;	//推送，在战斗时改变了英雄阵位
	public const int COMMAND_GET_SF_INFO = 1;	//请求获取竞技场信息
	public const int COMMAND_SF_BUY_PK_TIME = 2;	//请求购买竞技场次数
	public const int COMMAND_GET_SF_OEPN_CHALLENGE = 3;	//发起挑战
	public const int COMMAND_GET_SF_CHECK_AND_REWARD_AFTER_PK = 4;	//战后结算
	public const int COMMAND_GET_SF_LOG = 5;	//获得战报信息
	public const int COMMAND_GET_SF_RANK = 6;	//请求竞技场排行榜
	public const int COMMAND_GET_CS_PLAYERINFO = 7;	//获取
	public const int COMMAND_SET_HERO_CROSS_POS = 8;	//改变阵位
}
