/*
 * Marker attribute for fields, once each, not inherited, carrying no data.
 */
using System;

namespace PackTool
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
    public class PackAttribute : Attribute
    {
        public PackAttribute()
        {
        }
    }
}
