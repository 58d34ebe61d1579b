
/// <summary>
/// Result of giving up a ring.
/// </summary>
public enum GIVEUPRINGSTATUS
{
    SUCCESS = 0,
    BE_ROBED,
}
