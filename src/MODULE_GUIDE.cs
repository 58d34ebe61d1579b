/// <summary>
/// This module defines only a push, and no request codes are declared here.
/// </summary>
public class MODULE_GUIDE
{
	//命令
	public const int PUSH_COMMAND_GUIDE_LIST = -1;		//推送引导列表
	
}
