//聊天module
public class MODULE_CURRENT
{
	//命令
    public const int COMMAND_TALK = -1;	//推送，聊天信息
	public const int COMMAND_SEND = 1;	//发送聊天信息
	public const int COMMAND_CHATINFO = 2;//登陆或者刷新黑名单的时候拉去聊天列表
    /// <summary>
    /// This value is negative despite the COMMAND_ prefix, so it is a push. Request 3 refreshes the
    /// same list.
    /// </summary>
    public const int COMMAND_GET_CHAT_BLACK = -3;//推送黑名单信息，指的是自己拉入黑名单的
	public const int COMMAND_REF_CHAT_BLACK = 3;//刷新黑名单信息
	public const int COMMAND_GET_ON_LINE_STATUS = 4;//玩家查看在线状态
	public const int COMMAND_SEARCH_CHATUSER = 5;// 搜索玩家
	
}
