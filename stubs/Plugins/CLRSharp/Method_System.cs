using System.Reflection;

// Stand-in for the L# (CLRSharp) hot-script interpreter (plain: it interprets nothing): a host
// method or constructor called by reflection.
namespace CLRSharp
{
    public class Method_System : IMethod
    {
        private readonly MethodBase method;

        public Method_System(MethodBase method)
        {
            this.method = method;
        }

        public object Invoke(ThreadContext context, object _this, object[] _params)
        {
            ConstructorInfo ctor = method as ConstructorInfo;
            if (ctor != null)
                return ctor.Invoke(_params);
            return method.Invoke(_this, _params);
        }
    }
}
