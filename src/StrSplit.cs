/*
 * Splits one string on a separator char and reads the pieces by index as strings, ints, ushorts,
 * floats or bools, returning a default instead of throwing when a piece is empty or the index is
 * past the end.
 */
using System;


public class StrSplit
{
    public string text { get; private set; }
    string[] texts;
    public int count
    {
        get
        {
            return texts == null ? 0 : texts.Length;
        }
    }
    public StrSplit() { }
    public StrSplit(string t,char c)
    {
        Reset(t, c);
    }
    /// <summary>
    /// Null or empty input leaves text and the pieces null, so count is 0 and every getter returns
    /// its default.
    /// </summary>
    public void Reset(string t, char c)
    {
        texts = null;
        text = null;
        if (string.IsNullOrEmpty(t))
        {
            return;
        }
        text = t;
        texts = t.Split(c);
    }
    string Get(int index)
    {
        if(texts == null || index >= texts.Length)
        {
            return string.Empty;
        }
        return texts[index];
    }

    /// <summary>
    /// Unlike the private Get, which gives an empty string, this returns the caller's defValue for
    /// an index past the end; an empty piece within range is returned as is.
    /// </summary>
    public string GetStr(int index,string defValue)
    {
        if (texts == null || index >= texts.Length)
        {
            return defValue;
        }
        return texts[index];
    }
    /// <summary>
    /// Unparsable pieces are logged and give defValue.
    /// </summary>
    public int getInt(int x,int defValue)
    {
        string cost = Get(x);

        if (string.IsNullOrEmpty(cost))
        {
            return defValue;
        }

        int value = 0;
        if (int.TryParse(cost, out value))
        {
            return value;
        }
        Debuger.LogError("Error getInt:" + cost);
        return defValue;
    }
    public ushort getUShort(int y, int x, ushort defValue)
    {
        string cost = Get(x);

        if (string.IsNullOrEmpty(cost))
        {
            return defValue;
        }

        ushort value = 0;
        if (ushort.TryParse(cost, out value))
        {
            return value;
        }
        Debuger.LogError("Error getUShort:" + cost);
        return defValue;
    }
    /// <summary>
    /// Uses the plain float.TryParse, which follows the current culture, and returns defValue
    /// without logging on failure.
    /// </summary>
    public float getFloat(int y, int x, float defValue)
    {
        string cost = Get(x);

        if (string.IsNullOrEmpty(cost))
        {
            return defValue;
        }
        float value = 0;
        if (float.TryParse(cost, out value))
        {
            return value;
        }
        return defValue;
    }
    /// <summary>
    /// A piece starting with '0' is false and any other non-empty piece is true.
    /// </summary>
    public bool getBool(int y, int x, bool defValue)
    {
        string cost = Get(x);

        if (string.IsNullOrEmpty(cost))
        {
            return defValue;
        }
        if (cost[0] == '0')
        {
            return false;
        }
        return true;
    }
}
