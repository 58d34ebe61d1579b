// Stand-in for the L# (CLRSharp) hot-script interpreter (plain: it interprets nothing): where the
// interpreter writes its messages.
namespace CLRSharp
{
    public interface ICLRSharp_Logger
    {
        void Log(string str);
        void Log_Warning(string str);
        void Log_Error(string str);
        void Log_Exception(System.Exception e);
    }
}
