public class MODULE_MAIL
{
	//命令
	public const int PUSH_MAILLIST= -1;		//推送，邮件列表
	public const int PUSH_DELMAILLIST = -2;		//推送，删除邮件
	public const int COMMAND_READ = 2;		//读取该邮件
	public const int COMMAND_GETPRIZE = 1; //领取附件奖励
	/// <summary>
	/// This value is positive despite the PUSH_ prefix, so it falls in the request range.
	/// </summary>
	public const int PUSH_DELMAIL = 3;
}
