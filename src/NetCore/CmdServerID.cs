namespace NetCore
{
    /// <summary>
    /// Activity commands (online, level, stamina, seven-day rewards), numbered as MODULE_ACTIVITY.
    /// </summary>
    public enum CmdServerID
    {
        Init = -1,
        PushMessage = -2,
        PushMessageTan = -3,
        Online = 1,
        Level = 2,
        Stamina = 3,
        Day7 = 5,
        OpenActivityPanel = 7,
    }
}
