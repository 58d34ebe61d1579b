namespace NetCore
{
    /// <summary>
    /// The "code" of a reply.
    /// </summary>
    public enum ErrorCode
    {
        Success = 0,
    }
}
