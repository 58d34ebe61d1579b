public class MODULE_FIGHT
{
	//命令
	public const int COMMAND_OBTAIN_PROPERTY = 1;	//拉取战斗力数据
	/// <summary>
	/// This shares value 1 with the property request above, so only the name tells them apart.
	/// </summary>
	public const int COMMAND_GET_GOLDNPC_PROPERTY = 1;//拉取金币怪数据
}
