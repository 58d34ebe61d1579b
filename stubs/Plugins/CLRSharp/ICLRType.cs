// Stand-in for the L# (CLRSharp) hot-script interpreter (plain: it interprets nothing): a type the
// interpreter knows, with its methods and fields looked up by name.
namespace CLRSharp
{
    public interface ICLRType
    {
        IMethod GetMethod(string funcname, MethodParamList types);
        IField GetField(string name);
    }
}
