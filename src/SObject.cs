/// <summary>
/// Holder of the activity module number (commands NetCore.CmdServerID).
/// </summary>
public class SObject
{
    public enum Module
    {
        ActivityModule = 24,
    }
}
