/// <summary>
/// Module of the mystery gift requests: the operating activities (NetCore.OperateIdx.ACTIVE).
/// </summary>
public enum ModelID
{
    ShenMiGift = 46,
}
