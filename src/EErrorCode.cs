/// <summary>
/// The "code" of a GM token reply.
/// </summary>
public enum EErrorCode
{
    SUCCESS = 0,
}
