using System;
using System.Collections.Generic;

/// <summary>
/// An XML handler that calls, for each element, the function registered for its name
/// (RegElementStart); elements with none are skipped.
/// </summary>
public abstract class XMLHandlerReg : XMLHandler
{
    Dictionary<string, Action<string, XMLAttributes>> mElementStarts = new Dictionary<string, Action<string, XMLAttributes>>();

    protected void RegElementStart(string element, Action<string, XMLAttributes> fun)
    {
        mElementStarts[element] = fun;
    }

    public override void elementStart(string element, XMLAttributes attributes)
    {
        Action<string, XMLAttributes> fun;
        if (mElementStarts.TryGetValue(element, out fun))
        {
            fun(element, attributes);
        }
    }

    public override void elementEnd(string element)
    {
    }
}
