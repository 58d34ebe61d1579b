/// <summary>
/// Module of the ring match commands (MSG_RING_NEW).
/// </summary>
public enum MSG
{
    RING_NEW_MSG = 19,
}
