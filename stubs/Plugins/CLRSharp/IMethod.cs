// Stand-in for the L# (CLRSharp) hot-script interpreter (plain: it interprets nothing): a method of
// an interpreter type, called on a target (null for a static method or a constructor).
namespace CLRSharp
{
    public interface IMethod
    {
        object Invoke(ThreadContext context, object _this, object[] _params);
    }
}
