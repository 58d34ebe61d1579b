using System;
using System.Reflection;

// Stand-in for the L# (CLRSharp) hot-script interpreter (plain: it interprets nothing): a host type
// seen through the interpreter; its methods and fields are reached by reflection.
namespace CLRSharp
{
    public class Type_System : ICLRType
    {
        private const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

        public readonly Type TypeForSystem;

        public Type_System(Type type)
        {
            TypeForSystem = type;
        }

        public IMethod GetMethod(string funcname, MethodParamList types)
        {
            Type[] paramTypes = new Type[types.Count];
            for (int i = 0; i < types.Count; i++)
            {
                Type_System t = types[i] as Type_System;
                if (t == null) return null;
                paramTypes[i] = t.TypeForSystem;
            }
            MethodBase method = funcname == ".ctor"
                ? (MethodBase)TypeForSystem.GetConstructor(All, null, paramTypes, null)
                : TypeForSystem.GetMethod(funcname, All, null, paramTypes, null);
            return method == null ? null : new Method_System(method);
        }

        public IField GetField(string name)
        {
            FieldInfo field = TypeForSystem.GetField(name, All);
            return field == null ? null : new Field_System(field);
        }
    }
}
