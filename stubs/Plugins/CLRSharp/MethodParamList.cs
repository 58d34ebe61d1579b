using System.Collections.Generic;

// Stand-in for the L# (CLRSharp) hot-script interpreter (plain: it interprets nothing): the
// parameter types a method is looked up by.
namespace CLRSharp
{
    public class MethodParamList : List<ICLRType>
    {
        private static readonly MethodParamList s_empty = new MethodParamList();

        public static MethodParamList constEmpty()
        {
            return s_empty;
        }

        public static MethodParamList Make(params ICLRType[] types)
        {
            MethodParamList list = new MethodParamList();
            list.AddRange(types);
            return list;
        }
    }
}
