namespace NetCore
{
    /// <summary>
    /// Module numbers named by the guild agent.
    /// </summary>
    public enum ProtocalType
    {
        // the guild module of the GuildUI* requests
        Union = 41,
    }
}
