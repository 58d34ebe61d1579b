/// <summary>
/// Command codes for the shop module: the reward shop, the HELL shop and the convert shop. The
/// single push takes -1, and request codes run from 1 to 8, once each.
/// </summary>
public class MODULE_BM_SHOP
{
	public const int PUSH_COMMAND_CONVERT_SHOP_INFO = -1;		//推送，普通商店消息提醒
	//命令
	public const int COMMAND_OBTAIN_REWARD_SHOP = 1;		//打开奖励
	public const int COMMAND_BUY_REWARD_ITEM = 2;		//购买道具
	public const int COMMAND_GET_HELL_SHOP_GOODS = 3;		//获得血池商店数据
	public const int COMMAND_BUY_ITEM_BYHELL_SHOPGOODS = 4;		//购买血池物品
	public const int COMMAND_REFRESH_REWARD_SHOP = 5;		//商品刷新
	public const int COMMAND_CONVERT_GOODS_IN_SHOP = 6;		//兑换物品
	public const int COMMAND_CONVERT_SHOP_INFO = 7;		//商店数据
	public const int COMMAND_CONVERT_SHOP_REF = 8;		//手动刷新商店数据
}
