/// <summary>
/// Command codes for the play module. By the file's own grouping, negative values are server pushes
/// and positive values are client requests, so a new code must keep that sign to land in the right
/// handler.
/// </summary>
public class MODULE_PLAY
{
    //Push
    public const int PUSH_COMMAND_ENFORCE_LOGOUT = -6;                  //强制下线
    /// <summary>
    /// Currency and experience pushes sit at -3 and -2, next to the skill-point push at -1 and the
    /// friend pushes at -4 and -5. Each negative value must stay unique within this class.
    /// </summary>
    public const int PUSH_COMMAND_CURRENCY_CHANGE = -3;                 //货币改变
    public const int PUSH_COMMAND_EXP_ADD = -2;                         //英雄经验改变
    /// <summary>
    /// The push codes here are not contiguous: -6, -3, -2 and -10 come before -1, -4, -5, -8, -12,
    /// -13, -14 and -15 later in the class. Check the whole class before reusing a value.
    /// </summary>
    public const int PUSH_COMMAND_RMB_VALUE = -10;                      //studio充值

    /// <summary>
    /// 登录
    /// </summary>
    public const int COMMAND_LOGIN = 1;
    /// <summary>
    /// 异步登录
    /// </summary>
    public const int COMMAND_LOGIN_ASYNC = -11;
    /// <summary>
    /// 重新登录
    /// </summary>
    public const int COMMAND_RE_LOGIN = 3;
    /// <summary>
    /// 选择
    /// </summary>
    public const int COMMAND_INITSUMMONEREND = 2;
    /// <summary>
    /// 设置名字 阵营
    /// </summary>
    public const int COMMAND_SET_NAME_CAMP = 4;
    /// <summary>
    /// 活跃值
    /// </summary>
    public const int COMMAND_ACTIVE_LOG = 5;
    /// <summary>
    /// 制造装备
    /// </summary>
    public const int COMMAND_EQUIP_MAKE = 6;
    /// <summary>
    /// 技能升级
    /// </summary>
    public const int COMMAND_SKILL_LEVELUP = 7;
    /// <summary>
    /// 时装动作
    /// </summary>
    public const int COMMAND_FASHIONACTION = 8;
    /// <summary>
    ///  切换当前选择英雄
    /// </summary>
    public const int COMMAND_CHANGE_CURRENT_HERO = 10;
    /// <summary>
    /// 好友信息
    /// </summary>
    public const int COMMAND_FRIEND_INFO = 11;
    /// <summary>
    /// 推荐好友
    /// </summary>
    public const int COMMAND_RECOMMEND_FRIEND = 12;
    /// <summary>
    /// 查看详细信息
    /// </summary>
    public const int COMMAND_READ_DETAIL_INFOBYID = 13;
    /// <summary>
    /// 请求添加好友
    /// </summary>
    public const int COMMAND_REQUEST_ADD_FRIEND = 14;
    /// <summary>
    /// 删除好友
    /// </summary>
    public const int COMMAND_DELETE_FRIEND = 15;
    /// <summary>
    /// 接收请求
    /// </summary>
    public const int COMMAND_ACCEPT_FRIENDS = 16;
    /// <summary>
    /// 附近玩家列表
    /// </summary>
    public const int COMMAND_NEAR_PLAYLIST = 17;
    /// <summary>
    /// 添加黑名单
    /// </summary>
    public const int COMMAND_ADD_BLACKLIST = 18;
    /// <summary>
    /// 黑名单列表
    /// </summary>
    public const int COMMAND_GET_BLACKLIST = 19;
    /// <summary>
    /// 按照名字添加好友
    /// </summary>
    public const int COMMAND_ADD_FRIEDN_NAME = 20;
    /// <summary>
    /// 按照名字添加黑名单
    /// </summary>
    public const int COMMAND_ADD_BLACKLIST_NAME = 21;
    /// <summary>
    /// 移除黑名单
    /// </summary>
    public const int COMMAND_REMOVE_BLACKLIST = 22;
    /// <summary>
    /// 按照名字读取详细信息
    /// </summary>
    public const int COMMAND_READ_DETAILINFO_BYNAME = 23;

    /// <summary>
    /// 赠送礼物
    /// </summary>
    public const int COMMAND_GIVE_GIFT_TO_FRIEND = 37;
    /// <summary>
    /// 好友礼物数据
    /// </summary>
    public const int COMMAND_RECEIVE_GIFT_INFO = 38;
    /// <summary>
    /// 领取礼物结果
    /// </summary>
    public const int COMMAND_RECEIVE_GIFT_RESULT = 39;
    /// <summary>
    /// 领取所有礼物
    /// </summary>
    public const int COMMAND_RECEIVE_ALL_GIFT_RESULT = 40;
    /// <summary>
    /// 发送好友id
    /// </summary>
    public const int COMMAND_FIND_FRIEND_BYID = 41;
    /// <summary>
    /// 发送好友昵称
    /// </summary>
    public const int COMMAND_FIND_FRIEND_BYNAME = 42;
    /// <summary>
    /// 发送所有好友礼物
    /// </summary>
    public const int COMMAND_GIVE_GIFT_TO_ALL_FRIEND = 44;

    /// <summary>
    /// 时装形象
    /// </summary>
    public const int COMMAND_FASHION_CHANGE = 24;
    /// <summary>
    /// 推荐英雄
    /// </summary>
    public const int COMMAND_RECOMMEND = 25;
    /// <summary>
    /// 解锁英雄槽
    /// </summary>
    public const int COMMAND_UNLOCKHERO = 26;
    /// <summary>
    /// 附近玩家信息
    /// </summary>
    public const int COMMAND_NEAR_PLAYER_INFO = 27;
    /// <summary>
    /// 附近玩家新加入消息
    /// </summary>
    public const int COMMAND_NEAR_PLAYER_CHANGE = 28;
    /// <summary>
    /// 更改地图
    /// </summary>
    public const int COMMAND_NEAR_PLAYER_REPLACE = -8;

    /// <summary>
    /// 最新进入的玩家
    /// </summary>
    public const int PUSH_COMMAND_PLAYER_ENTER_BARRIER = -12;

    /// <summary>
    /// 玩家退出主城
    /// </summary>
    public const int COMMAND_PLAYER_EXIT_MAINCITY = 35;

    /// <summary>
    /// 竞技场数据
    /// </summary>
    public const int COMMAND_PROWER_RANKING_MAIN = 36;

    /// <summary>
    /// 技能点增加
    /// </summary>
    public const int PUSH_COMMAND_SKILLPOINT_ADD = -1;

    /// <summary>
    /// 推送添加好友
    /// </summary>
    public const int PUSH_COMMAND_ADD_FRIEND = -4;
    /// <summary>
    /// 推送同意添加好友
    /// </summary>
    public const int PUSH_COMMAND_ACCEPT_ADD_FRIEND = -5;
    /// <summary>
    /// 玩家属性信息
    /// </summary>
    public const int COMMAND_GET_PLAYER_INFO = 30;
    /// <summary>
    /// 设置玩家头像
    /// </summary>
    public const int COMMAND_SET_PLAYER_IMAGE = 31;
    /// <summary>
    /// 用元宝 改名
    /// </summary>
    public const int COMMAND_CHANGE_NAME_BY_GOLD = 57;
    /// <summary>
    /// 设置第一英雄和第二英雄
    /// </summary>
    public const int COMMAND_SET_HERO_AND_SECONDHERO = 32;
    /// <summary>
    /// 绑定uid
    /// </summary>
    public const int COMMAND_BIND_UID = 34;

    /// <summary>
    /// Request numbers are not in order either: 37 to 44 come before 24 to 36, and 57 sits among
    /// the low thirties. A new code needs a search of the whole class, not just the last value, to
    /// avoid a clash.
    /// </summary>
    public const int COMMAND_GM_TOKEN = 43; // GM工具获取token

    /// <summary>
    /// From here the codes use trailing comments instead of summary blocks. The values still share
    /// the same numbering space as the requests and pushes above.
    /// </summary>
    public const int PUSH_COMMAND_ARENAHONOUR_MODIFY    = -13;  // 竞技场荣誉值变化
    public const int COMMAND_STAGE_UP = 50;         // 升阶
    public const int COMMAND_STAGE_SKILL_UP = 51;   // 升阶技能升级
    public const int COMMAND_BUY_FASHION = 52;      // 买时装
    public const int PUSH_COMMAND_FASHION_INFO = -14;   // 推送时装列表
    public const int PUSH_COMMAND_CHANGE_FASHION = -15; // 推送修改时装状态
    public const int COMMAND_SKILL_RESET = 53;      // 技能重置
    public const int COMMAND_GRADE_SKILL_RESET = 54;    // 进阶技能重置
    public const int COMMAND_GET_LEVEL_RANKS = 55;      // 升级榜
    public const int COMMAND_GET_BARRIER_STAR_RANKS = 56;   // 关卡星星榜
    public const int COMMAND_GET_UNION_RANKS = 60;          // 联盟榜
}
