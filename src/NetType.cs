/// <summary>
/// Module of the NetCmd commands: the operating activities (NetCore.OperateIdx.ACTIVE).
/// </summary>
public enum NetType
{
    BUSI_SERVER = 46,
}
