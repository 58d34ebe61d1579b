/// <summary>
/// Command codes for items and equipment: listing, adding and removing items, selling, composing,
/// upgrading, dressing, using items, and reforging and waking equipment. Push names take -1 to -7
/// with -4 unused. Request codes run from 1 to 21 with 2 and 12 unused, and 3 and 4 are declared
/// out of order.
/// </summary>
public class MODULE_ITEM
{
	public const int PUSH_COMMAND_ITEM_LIST = -1 ; //推送物品列表
	public const int PUSH_COMMAND_ADD_ITEM = -2 ; //推送增加物品
	public const int PUSH_COMMAND_DELETE_ITEM = -3 ; //推送删除物品
	public const int COMMAND_GMSEND_ITEM = 1 ; //GM命令发送物品
	public const int COMMAND_DISMISS = 4; //解散
	public const int COMMAND_SELLITREM = 3 ;
	public const int COMMAND_COMPOSE = 5 ; ///合成物品
	public const int PUSH_COMMAND_ADD_EQUIPS = -5;
	public const int PUSH_COMMAND_DELETE_EQUIP = -6;
	public const int PUSH_COMMAND_ITEMS_CONVERT_BY_DROPID = -7;		//推送通过dropId将物品转化
	public const int COMMAND_UPGRADE = 6 ; //升级
	public const int COMMAND_UPGRADE_TOP = 7 ; // 直升顶级
	public const int COMMAND_DRESS = 8; //装备
	public const int COMMAND_TAKE_OFF = 9; //取下

    public const int COMMAND_UPGRADE_ONCE = 10;
	public const int COMMAND_STRONGE = 11;
	public const int COMMAND_USE_ITEM = 13;	//使用道具
	public const int COMMAND_FORWARD_EQUIP = 14;//洗练
    public const int COMMAND_EQUIP_WAKE_ONCE = 15;//注入
    public const int COMMAND_EQUIP_WAKE_TEN = 16;//注入
    public const int COMMAND_EQUIP_WAKE_LEVEL_UP = 17;//一键升级
    public const int COMMAND_EQUIP_WAKE_REPL = 18;//替换
    public const int COMMAND_EQUIP_WAKE_LEVEL_UP_MAX = 19;//直升满级
    /// <summary>
    /// A second compose code besides COMMAND_COMPOSE at 5; the two values are distinct, so they are
    /// separate commands.
    /// </summary>
    public const int COMMAND_ITEM_COMPOSE = 20 ; ///合成物品(新)
    public const int COMMAND_RESET_FORWARD_EQUIP = 21;//重置洗练
}
