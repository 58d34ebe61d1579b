// Stand-in for the L# (CLRSharp) hot-script interpreter (plain: it interprets nothing): the
// interpreter's running state for one thread.
namespace CLRSharp
{
    public class ThreadContext
    {
        public CLRSharp_Environment environment { get; private set; }

        public ThreadContext(CLRSharp_Environment env)
        {
            environment = env;
        }
    }
}
