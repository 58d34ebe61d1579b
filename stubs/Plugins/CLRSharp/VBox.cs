using System;

// Stand-in for the L# (CLRSharp) hot-script interpreter (plain: it interprets nothing): a number
// boxed by the interpreter, read back as the type the caller wants.
namespace CLRSharp
{
    public class VBox
    {
        private readonly object value;

        public uint ToUInt() { return Convert.ToUInt32(value); }
        public int ToInt() { return Convert.ToInt32(value); }
        public ushort ToUInt16() { return Convert.ToUInt16(value); }
        public short ToInt16() { return Convert.ToInt16(value); }
        public ulong ToUInt64() { return Convert.ToUInt64(value); }
        public long ToInt64() { return Convert.ToInt64(value); }
        public float ToFloat() { return Convert.ToSingle(value); }
        public double ToDouble() { return Convert.ToDouble(value); }
        public bool ToBool() { return Convert.ToBoolean(value); }
    }
}
