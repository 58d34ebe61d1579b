/// <summary>
/// The "code" of an arena reply.
/// </summary>
public enum ResultType
{
    OK = 0,
}
