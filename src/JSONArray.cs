/*
 * Holds JSON array elements as plain objects in a list. JSONParser converts them on the typed
 * reads and writes them out on GetText. Elements are stored exactly as given: put and Create do no
 * conversion, so a value's type decides how it is read and written later.
 */
using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// JSON array, the companion of JSONObject: the get* readers throw on a bad index or type.
/// </summary>
public class JSONArray
{
    /// <summary>
    /// Elements may be of any type, including null, nested JSONObject or JSONArray, or the numbers
    /// the parser produces.
    /// </summary>
    List<object> list = new List<object>();

    public JSONArray()
    {
    }

    /// <summary>
    /// The array of the values, or null for no list (written as JSON null).
    /// </summary>
    public static JSONArray Create<T>(List<T> values)
    {
        if (values == null)
            return null;
        var array = new JSONArray();
        foreach (var value in values)
            array.list.Add(value);
        return array;
    }

    public int length()
    {
        return list.Count;
    }

    /// <summary>
    /// Same value as length().
    /// </summary>
    public int Count()
    {
        return list.Count;
    }

    /// <summary>
    /// Returns this object, so calls can be chained: a.put(1).put("x").
    /// </summary>
    public JSONArray put(object value)
    {
        list.Add(value);
        return this;
    }

    public object get(int index)
    {
        return list[index];
    }

    /// <summary>
    /// The list indexer throws on an index out of range. The index text is passed to the
    /// conversion, apparently for naming the element in its errors.
    /// </summary>
    public int getInt(int index)
    {
        return JSONParser.ToInt(list[index], index.ToString());
    }

    public long getLong(int index)
    {
        return JSONParser.ToLong(list[index], index.ToString());
    }

    public double getDouble(int index)
    {
        return JSONParser.ToDouble(list[index], index.ToString());
    }

    public bool getBoolean(int index)
    {
        return JSONParser.ToBool(list[index], index.ToString());
    }

    public string getString(int index)
    {
        // The element is given to ToStr with no type check.
        return JSONParser.ToStr(list[index]);
    }

    public JSONObject getJSONObject(int index)
    {
        // A null element fails the 'as' test, so it throws here like any other non-object.
        var value = list[index] as JSONObject;
        if (value == null)
            throw new InvalidCastException("JSONArray[" + index + "] is not a JSONObject.");
        return value;
    }

    public JSONArray getJSONArray(int index)
    {
        var value = list[index] as JSONArray;
        if (value == null)
            throw new InvalidCastException("JSONArray[" + index + "] is not a JSONArray.");
        return value;
    }

    /// <summary>
    /// Elements are separated by commas with no spacing, and each is written by
    /// JSONParser.WriteValue.
    /// </summary>
    public void GetText(StringBuilder sb)
    {
        sb.Append('[');
        for (int i = 0; i < list.Count; i++)
        {
            if (i > 0)
                sb.Append(',');
            JSONParser.WriteValue(sb, list[i]);
        }
        sb.Append(']');
    }

    public override string ToString()
    {
        var sb = new StringBuilder();
        GetText(sb);
        return sb.ToString();
    }
}
