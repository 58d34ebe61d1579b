/// <summary>
/// 组队模块命令请求
/// </summary>
public class MODULE_TEAM
{
    /// <summary>
    /// 推送组队信息
    /// </summary>
    public const int PUSH_COMMAND_TEAM_INFO = -1;
    /// <summary>
    ///  获取队伍列表
    /// </summary>
    public const int COMMAND_TEAM_LIST = 1;
    /// <summary>
    /// 创建队伍
    /// </summary>
    public const int COMMAND_FOUND_TEAM = 2;
    /// <summary>
    /// 加入队伍（占位）
    /// </summary>
    public const int COMMAND_PLAT_TEAM = 3;
    /// <summary>
    ///  发布队伍()
    /// </summary>
    public const int COMMAND_PUBLISH_TEAM = 4;
    /// <summary>
    /// 自动加入队伍
    /// </summary>
    public const int COMMAND_AUTO_JOIN_TEAM = 5;
    /// <summary>
    /// 解散队伍
    /// </summary>
    public const int COMMAND_HEAD_DISMISS_TEAM = 6;
    /// <summary>
    /// 踢出队伍
    /// </summary>
    public const int COMMAND_DEL_MEMBER_TEAM = 7;
    /// <summary>
    /// 离开队伍
    /// </summary>
    public const int COMMAND_LEAVE_TEAM = 8;
    /// <summary>
    /// 好友队伍（占位）
    /// </summary>
    public const int COMMAND_FRIEND_TEAM = 9;
    /// <summary>
    /// 联盟队伍（占位）
    /// </summary>
    public const int COMMAND_UNION_TEAM = 10;
    /// <summary>
    /// 邀请组队
    /// </summary>
    public const int COMMAND_INVITE_JOIN_TEAM = 11;
    /// <summary>
    /// 取消邀请
    /// </summary>
    public const int COMMAND_CANCEL_INVITE_JOIN_TEAM = 12;
    /// <summary>
    /// 同意邀请入队
    /// </summary>
    public const int COMMAND_AGREE_INVITE_JOIN_TEAM = 13;
    /// <summary>
    /// 进入组队副本
    /// </summary>
    public const int COMMAND_ENTER_FIGHT = 15;
    /// <summary>
    /// 加入队伍
    /// </summary>
    public const int COMMAND_PLAT_JOIN_TEAM = 16;
    /// <summary>
    /// 获得队伍
    /// </summary>
    public const int COMMAND_GET_OTHER_TEAM = 17;
}
