namespace System
{
    /// <summary>
    /// Module numbers of chat and sign-in, written by their callers as System.MacroDefine.ModuleDefine.
    /// </summary>
    public class MacroDefine
    {
        public enum ModuleDefine
        {
            MODULE_CHAT = 37,
            MODULE_SIGNIN = 39,
        }
    }
}
