/// <summary>
/// Slave-module command codes. Only 3 and 4 are defined here.
/// </summary>
public class MODULE_SLAVE
{
    /// <summary>
    /// 查看提取奴隶
    /// </summary>
    public const int COMMAND_QUERYPUBSDATA = 3;
    /// <summary>
    /// 提取奴隶
    /// </summary>
    public const int COMMAND_DRAWOFFSLAVE = 4;
}
