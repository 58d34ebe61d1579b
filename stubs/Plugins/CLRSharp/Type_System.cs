using System;
using System.Reflection;

// Stand-in for the L# (CLRSharp) hot-script interpreter (plain: it interprets nothing): a host type
// seen through the interpreter; its methods and fields are reached by reflection.
namespace CLRSharp
{
    public class Type_System : ICLRType
    {
        const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

        readonly Type host;

        public Type_System(Type type)
        {
            host = type;
        }

        public IMethod GetMethod(string funcname, MethodParamList types)
        {
            Type[] paramTypes = new Type[types.Count];
            for (int i = 0; i < types.Count; i++)
            {
                Type_System t = types[i] as Type_System;
                if (t == null) return null;
                paramTypes[i] = t.host;
            }
            MethodBase method = funcname == ".ctor"
                ? (MethodBase)host.GetConstructor(All, null, paramTypes, null)
                : host.GetMethod(funcname, All, null, paramTypes, null);
            return method == null ? null : new Method_System(method);
        }

        public IField GetField(string name)
        {
            FieldInfo field = host.GetField(name, All);
            return field == null ? null : new Field_System(field);
        }
    }
}
