/// <summary>
/// Module numbers with a fixed meaning in the dispatcher.
/// </summary>
public class PackMagicWord
{
    public enum MODULE
    {
        /// <summary>
        /// Broadcast packets: no handler of their own, they go to NetDispatcher.GlobalDispatcher.
        /// </summary>
        BOARD = 59,
    }
}
