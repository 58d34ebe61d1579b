
/// <summary>
/// Result codes of a ring challenge the server refuses.
/// </summary>
public enum CHALLENGESTATUS
{
    FAIL_PROTECT = 1,
    FAIL_TAKE,
}
