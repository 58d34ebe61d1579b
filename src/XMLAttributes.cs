using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// An XML element's attributes and text, as XMLParser hands them to a handler. A missing or
/// unreadable attribute gives the default (getValue: an empty string).
/// </summary>
public class XMLAttributes
{
    Dictionary<string, string> mAttributes;

    public string text
    {
        get;
        private set;
    }

    public XMLAttributes(string text, Dictionary<string, string> attributes)
    {
        this.text = text;
        mAttributes = attributes ?? new Dictionary<string, string>();
    }

    public bool exists(string name)
    {
        return mAttributes.ContainsKey(name);
    }

    public string getValue(string name)
    {
        string value;
        return mAttributes.TryGetValue(name, out value) && value != null ? value : string.Empty;
    }

    public int getValueAsInteger(string name, int defaultValue)
    {
        int value;
        return int.TryParse(getValue(name), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
    }

    public float getValueAsFloat(string name, float defaultValue)
    {
        float value;
        return float.TryParse(getValue(name), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
    }
}
