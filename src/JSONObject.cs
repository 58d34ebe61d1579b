/*
 * Stores a JSON object as a dictionary of plain values, filled by JSONParser from text or from
 * given values. Typed readers pass stored values to JSONParser's converters: the get* family
 * throws on a missing key, while the opt* family and Get<T> fall back. GetText and ToString write
 * the object back through JSONParser, so parsing and writing meet in JSONParser.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

/// <summary>
/// JSON object of the packet bodies and replies: keys in insertion order. Parsed numbers are held as
/// long (integers) or double, nested values as JSONObject / JSONArray. The get* readers throw when the
/// key is absent, the opt* readers return the fallback.
/// </summary>
public class JSONObject
{
    Dictionary<string, object> map = new Dictionary<string, object>();

    public JSONObject()
    {
    }

    public JSONObject(string text)
    {
        // Null text throws instead of giving an empty object.
        if (text == null)
            throw new ArgumentNullException("text");
        Parse(text.ToCharArray(), 0, text.Length);
    }

    public JSONObject(char[] chars, int offset, int length)
    {
        Parse(chars, offset, length);
    }

    /// <summary>
    /// A shallow copy: the dictionary is new, but nested JSONObject and JSONArray values are the
    /// same objects.
    /// </summary>
    public JSONObject(Dictionary<string, object> values)
    {
        foreach (var pair in values)
            map[pair.Key] = pair.Value;
    }

    /// <summary>
    /// Also shallow, so putting into a nested object is seen through both copies.
    /// </summary>
    public JSONObject(JSONObject json)
    {
        foreach (var pair in json.map)
            map[pair.Key] = pair.Value;
    }

    /// <summary>
    /// The top value must be an object. The parser's End is called after it, and only then does the
    /// parsed map replace this one.
    /// </summary>
    void Parse(char[] chars, int offset, int length)
    {
        var parser = new JSONParser(chars, offset, length);
        var result = parser.ReadValue() as JSONObject;
        if (result == null)
            throw new FormatException("JSONObject text must begin with '{'");
        parser.End();
        map = result.map;
    }

    public static JSONObject Create<T>(Dictionary<string, T> values)
    {
        var json = new JSONObject();
        foreach (var pair in values)
            json.map[pair.Key] = pair.Value;
        return json;
    }

    /// <summary>
    /// Returns a fresh array, so changing it does not change the object.
    /// </summary>
    public static string[] getNames(JSONObject json)
    {
        var names = new string[json.map.Count];
        json.map.Keys.CopyTo(names, 0);
        return names;
    }

    public int Count()
    {
        return map.Count;
    }

    public int length()
    {
        return map.Count;
    }

    public bool has(string key)
    {
        return map.ContainsKey(key);
    }

    /// <summary>
    /// Returns null both when the key is absent and when its stored value is null.
    /// </summary>
    public object remove(string key)
    {
        object value;
        if (map.TryGetValue(key, out value))
            map.Remove(key);
        return value;
    }

    /// <summary>
    /// Null values are allowed; only a null key throws. Putting an existing key replaces its value.
    /// </summary>
    public JSONObject put(string key, object value)
    {
        if (key == null)
            throw new ArgumentNullException("key");
        map[key] = value;
        return this;
    }

    /// <summary>
    /// Exposes the dictionary's enumerator, so foreach over a JSONObject yields its key/value
    /// pairs.
    /// </summary>
    public Dictionary<string, object>.Enumerator GetEnumerator()
    {
        return map.GetEnumerator();
    }

    public object get(string key)
    {
        object value;
        // A stored null is found and returned; only a missing key throws.
        if (!map.TryGetValue(key, out value))
            throw new KeyNotFoundException("JSONObject[\"" + key + "\"] not found.");
        return value;
    }

    public object opt(string key)
    {
        object value;
        map.TryGetValue(key, out value);
        return value;
    }

    /// <summary>
    /// False when the key is absent or its value does not convert to T.
    /// </summary>
    public bool Get<T>(string key, out T value)
    {
        // With 5L stored and T int, the 'is' test fails and ChangeType gives 5, so the result is
        // true. With "abc" and T int the conversion throws, so the result is false and value is 0.
        value = default(T);
        object obj;
        // A stored null counts as absent, even when T could hold null.
        if (!map.TryGetValue(key, out obj) || obj == null)
            return false;
        if (obj is T)
        {
            value = (T)obj;
            return true;
        }
        try
        {
            value = (T)Convert.ChangeType(obj, typeof(T), CultureInfo.InvariantCulture);
            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }

    public int getInt(string key)
    {
        return JSONParser.ToInt(get(key), key);
    }

    public long getLong(string key)
    {
        return JSONParser.ToLong(get(key), key);
    }

    public double getDouble(string key)
    {
        return JSONParser.ToDouble(get(key), key);
    }

    public bool getBoolean(string key)
    {
        return JSONParser.ToBool(get(key), key);
    }

    public string getString(string key)
    {
        return JSONParser.ToStr(get(key));
    }

    public JSONObject getJSONObject(string key)
    {
        var value = get(key) as JSONObject;
        if (value == null)
            throw new InvalidCastException("JSONObject[\"" + key + "\"] is not a JSONObject.");
        return value;
    }

    public JSONArray getJSONArray(string key)
    {
        var value = get(key) as JSONArray;
        if (value == null)
            throw new InvalidCastException("JSONObject[\"" + key + "\"] is not a JSONArray.");
        return value;
    }

    public int optInt(string key, int fallback = 0)
    {
        object value = opt(key);
        // Only a FormatException from the conversion becomes the fallback. Any other exception
        // still reaches the caller.
        try { return value == null ? fallback : JSONParser.ToInt(value, key); }
        catch (FormatException) { return fallback; }
    }

    public long optLong(string key, long fallback = 0)
    {
        object value = opt(key);
        try { return value == null ? fallback : JSONParser.ToLong(value, key); }
        catch (FormatException) { return fallback; }
    }

    /// <summary>
    /// The default fallback is NaN, so a missing value cannot pass for a real 0.
    /// </summary>
    public double optDouble(string key, double fallback = double.NaN)
    {
        object value = opt(key);
        try { return value == null ? fallback : JSONParser.ToDouble(value, key); }
        catch (FormatException) { return fallback; }
    }

    public bool optBoolean(string key, bool fallback = false)
    {
        object value = opt(key);
        try { return value == null ? fallback : JSONParser.ToBool(value, key); }
        catch (FormatException) { return fallback; }
    }

    public string optString(string key, string fallback = "")
    {
        object value = opt(key);
        // A missing key or a stored null gives the fallback, and any other value is passed to
        // ToStr.
        return value == null ? fallback : JSONParser.ToStr(value);
    }

    public JSONObject optJSONObject(string key)
    {
        // This is null when the key is missing or holds something other than an object, and it
        // never throws.
        return opt(key) as JSONObject;
    }

    public JSONArray optJSONArray(string key)
    {
        return opt(key) as JSONArray;
    }

    /// <summary>
    /// Appends this object as JSON text.
    /// </summary>
    public void GetText(StringBuilder sb)
    {
        // Keys and values are written through JSONParser, so strings are written the same way here
        // and in JSONArray.
        sb.Append('{');
        bool first = true;
        foreach (var pair in map)
        {
            if (!first)
                sb.Append(',');
            first = false;
            JSONParser.WriteString(sb, pair.Key);
            sb.Append(':');
            JSONParser.WriteValue(sb, pair.Value);
        }
        sb.Append('}');
    }

    /// <summary>
    /// Lower-case form of ToString, giving the same text.
    /// </summary>
    public string toString()
    {
        return ToString();
    }

    public override string ToString()
    {
        var sb = new StringBuilder();
        GetText(sb);
        return sb.ToString();
    }
}
