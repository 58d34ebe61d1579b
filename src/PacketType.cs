/// <summary>
/// Costume commands; the module is PacketActionID.REQUEST.
/// </summary>
public enum PacketType
{
    FashionChangeData = -1,
    FashionChange = 1,
    FashionToCurrency = 2,
    FashionAction = 3,
}
