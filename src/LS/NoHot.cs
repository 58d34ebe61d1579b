/*
 * An empty marker attribute; without AttributeUsage it can go on any target, once per target.
 */
using System;

namespace LS
{
    public class NoHot : Attribute
    {
    }
}
