/// <summary>
/// Integer command codes for the store module, covering warehouse items, recharge and VIP gifts,
/// first-recharge and consecutive-login gifts, and surprise gifts. Names starting with PUSH take -1
/// to -5, once each. Request codes cover 1 to 12, once each, though 11 and 12 are declared in
/// reverse order.
/// </summary>
public class MODULES_STORE
{
	public const int PUSH_COMMAND_SURPRISES_GIFT = -4; //惊喜礼包
	public const int COMMAND_OBTAIN_STORE = 1;		//拉取仓库信息
	public const int COMMAND_BUY_STORE_ITEM = 2;		//购买仓库道具
	public const int COMMAND_STORE_ITEM_INFO = 3;		//拉取仓库道具信息
	public const int CINNAND_RECHARGE_INFO = 4;		//获取商店物品
	public const int CINNAND_VIP_GIFT_INFO = 5; //获得vip专享的信息
	public const int CINNAND_BUY_VIP_GIFT = 6; //获得vip的专属礼包
	public const int PUSH_COMMAND_VIPINFO = -1;		//推送，VIP等级变化
	public const int CINNAND_GET_FIRST_RECHARGE_GIFT = 7;		//领取首充大礼包
	public const int PUSH_COMMAND_FIRST_RECHARGER = -2;		//推送，首充奖励
	public const int CINNAND_VIP_WEEK_GIFT_INFO = 8; //每周vip信息

	public const int CINNAND_BUY_VIP_WEEK_GIFT = 9; //获得每周vip礼包
	public const int PUSH_COMMAND_VIP_WEEK_RED = -5; //推送，每周VIP礼包，触发红点提示

	public const int CINNAND_SERIAL_GIFT = 10;  //连续登陆礼包


	public const int PUSH_GIFT_BIG = -3;  //礼包雪崩之后的推送

	public const int CINNAND_BUY_SURPRISES_GIFT = 12; //购买惊喜礼包
	public const int CINNAND_SURPRISES_GIFT_INFO = 11; //惊喜礼包信息





}
