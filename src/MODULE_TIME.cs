/// <summary>
/// Command ids for the time module; each pairs with a module byte through GetCMDKey to form a
/// dispatch key.
/// </summary>
public class MODULE_TIME
{
	public const int COMMAND_CURRENT_TIME = 0x01; //当前时间
}
