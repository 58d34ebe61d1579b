public class MODULE_GM
{
	//命令
	public const int COMMAND_GMTOOL_CMD = 1;	//发送GM指令
	/// <summary>
	/// Zero sits outside both the negative push range and the positive request range.
	/// </summary>
	public const int COMMAND_GMTOOL_CONSOLE_CMD = 0;//发送GM指令
}
