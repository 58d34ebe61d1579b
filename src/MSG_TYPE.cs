/// <summary>
/// Module of the friends commands (MSG_OPCODE).
/// </summary>
public enum MSG_TYPE
{
    NET_CLIENT_REQUEST_SERVER = 18,
}
