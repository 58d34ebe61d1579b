//推送---公告
public class MODULE_HINT
{
	//命令
	public const int PUSH_GAME_NOTICE = -1; //游戏公告界面改为消息条
	/// <summary>
	/// This module has only pushes, -1 to -3, and no requests.
	/// </summary>
	public const int PUSH_SERVER_NOTICE = -2; //服务器系统公告
    public const int PUSH_CLOSE_SERVER_NOTICE = -3; //关服通知
}
