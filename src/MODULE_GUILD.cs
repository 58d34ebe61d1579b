/// <summary>
/// Guild codes are pushes -1 to -4 and requests 1 to 32. Requests 9, 11 and 12 approve one, reject
/// one and reject all pending applications, and push -4 reports the change in their count.
/// </summary>
public class MODULE_GUILD
{
	//命令
	public const int PUSH_COMMAND_UNIONER_STATUS_CHANGE = -1;//军团职位变化
	public const int PUSH_COMMAND_UNIONER_ACCUSE = -2;//军团弹劾变化
	public const int PUSH_COMMAND_HP_AFTER_PK = -3;//3点生命值
	public const int PUSH_COMMAND_APPLY_NUM = -4;//待审核数目变化
	public const int COMMAND_CREATE = 1;//创建通知
	public const int COMMAND_GET_UNION_ALL_INFO_FOROPEN = 2;//点击军团~军团总数
	public const int COMMAND_APPLY = 3;//点击申请
	public const int COMMAND_SEARCH_BY_MARKID = 4;//根据印记搜索
	public const int COMMAND_GET_UNION_LIST_INRANK = 5;//点击排行榜
	public const int COMMAND_UPDATE_CONTENT = 6;//修改内容
	public const int COMMAND_QUIT_UNION = 7;//退出军团
	public const int COMMAND_GET_APPLY_INFO = 8;//获取申请列表
	public const int COMMAND_AGREE_APPLY = 9;//通过申请
	public const int COMMAND_DELETE_UNIONER = 10;//开除
	public const int COMMAND_REFUSE_APPLY_BY_ID = 11;//拒绝申请
	public const int COMMAND_REFUSE_ALL_APPLY = 12;//清空申请
	public const int COMMAND_UP_POS = 13;//任命
	public const int COMMAND_FIRE_POS = 14;//撤职
	public const int COMMAND_TRAN_POS = 15;//转移职位
	public const int COMMAND_CONTRIBUTE = 16;//捐献
	public const int COMMAND_GET_UNION_LOG = 17;//军团日志
	public const int COMMAND_GET_UNION_BY_LIVE = 18;//军团火力
	public const int COMMAND_CHANGE_UNION_STARTUS = 19;//设置申请状态
	public const int COMMAND_ACCUSE = 20;//弹劾军团长
	public const int COMMAND_AGREE_ACCUSE = 21;//同意弹劾
	public const int COMMAND_CONTRI_WITH_CONFIG = 22;//批量捐赠
	public const int COMMAND_CONVERT = 23;//兑换物品
	public const int COMMAND_SET_BARRIERID = 24;//设置攻打的怪物
	public const int COMMAND_CHECK_BEFORE_PK = 25;//挑战怪物前检查
	public const int COMMAND_CHECK_AND_REWARD_PK = 26;//挑战怪物成功
	public const int COMMAND_GET_REWARD_FOR_WIN = 27;//挑战完的奖励
	/// <summary>
	/// Request 28 is not assigned, and the sequence goes from 27 to 29.
	/// </summary>
	public const int COMMAND_GET_UNION_BARRIER_INFO = 29;//副本状态
	public const int COMMAND_GET_UNIONER_ALL_INFO = 30;
	public const int COMMAND_GET_ACCUSE_INFO = 31;//获取弹劾军团长
	public const int COMMAND_GET_CONTRI_INFO = 32;//军团捐献信息
}
