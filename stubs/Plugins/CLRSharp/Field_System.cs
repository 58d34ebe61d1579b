using System.Reflection;

// Stand-in for the L# (CLRSharp) hot-script interpreter (plain: it interprets nothing): a host field
// read and written by reflection.
namespace CLRSharp
{
    public class Field_System : IField
    {
        private readonly FieldInfo field;

        public Field_System(FieldInfo field)
        {
            this.field = field;
        }

        public void Set(object _this, object value)
        {
            field.SetValue(_this, value);
        }

        public object Get(object _this)
        {
            return field.GetValue(_this);
        }
    }
}
