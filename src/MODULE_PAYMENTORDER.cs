/// <summary>
/// Command codes for payment orders: placing an order, listing goods and getting goods.
/// </summary>
public class MODULE_PAYMENTORDER
{
	//命令
	public const int COMMAND_ORDER = 1;	//向后台下单
	public const int COMMAND_GET_GOODS_LIST = 2;	//拉取商品列表
	public const int COMMAND_GET_GOODS = 3;
}
