/// <summary>
/// Module of the item-use commands.
/// </summary>
public enum ProtoType
{
    proto3 = 55,
}
