/*
 * Declares three marker attributes for fields: EnumExpel with no arguments, EnumValue taking a
 * name, and ParamValue, which one field may carry several times. The constructors store nothing,
 * so the arguments exist only in the attribute metadata.
 */
using System;

namespace GUIEditor
{
    public class Enum2Type
    {
        [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
        public class EnumExpel:Attribute
        {
            public EnumExpel()
            {

            }
        }
        [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
        public class EnumValue : Attribute
        {
            public EnumValue(string name)
            {

            }
        }
        [AttributeUsage(AttributeTargets.Field, AllowMultiple = true, Inherited = false)]
        public class ParamValue : Attribute
        {
            /// <summary>
            /// The two overloads differ in taking a DataType or a System.Type; the Type form
            /// requires initValue.
            /// </summary>
            public ParamValue(string key, string tx, DataType type, string initValue = "", float text_width = -1, float value_width = -1, string st = "")
            {
            }
            public ParamValue(string key, string tx, Type type, string initValue, float text_width = -1, float value_width = -1, string st = "")
            {
            }
        }

    }
}
