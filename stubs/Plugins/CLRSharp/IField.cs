// Stand-in for the L# (CLRSharp) hot-script interpreter (plain: it interprets nothing): a field of
// an interpreter type.
namespace CLRSharp
{
    public interface IField
    {
        void Set(object _this, object value);
        object Get(object _this);
    }
}
