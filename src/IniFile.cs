/*
 * Loads a key=value text file into a dictionary of strings once, in the constructor. Typed Set
 * overloads write culture-invariant text, and typed Get overloads parse it back, falling back to
 * the caller's default. Save writes the dictionary out in the same key=value form. A missing or
 * unreadable file gives an empty set that can still be filled and saved.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

/// <summary>
/// A key=value file, one pair a line (lines starting with ';' or '#', and [section] lines, are
/// skipped). Values are kept as text; Get reads them back as the type of the default, which it
/// returns when the key is missing or the text does not parse.
/// </summary>
public class IniFile
{
    /// <summary>
    /// Keys are case-sensitive, and a key that appears twice in the file keeps its last value.
    /// </summary>
    Dictionary<string, string> mValues = new Dictionary<string, string>();

    public IniFile(string path)
    {
        if (string.IsNullOrEmpty(path) || !File.Exists(path))
        {
            return;
        }
        try
        {
            // The whole file is read before any line is parsed, so a read error leaves the set
            // empty instead of half-filled.
            foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
            {
                string text = line.Trim();
                if (text.Length == 0 || text[0] == ';' || text[0] == '#' || text[0] == '[')
                {
                    continue;
                }
                int index = text.IndexOf('=');
                // A line with no '=' or with '=' first is skipped. In "a=b=c" only the first '='
                // splits, so key "a" gets "b=c".
                if (index <= 0)
                {
                    continue;
                }
                mValues[text.Substring(0, index).Trim()] = text.Substring(index + 1).Trim();
            }
        }
        catch (Exception e)
        {
            Debuger.LogException(e);
        }
    }

    /// <summary>
    /// Invariant culture makes 1.5 save as "1.5" on any machine locale, which Get reads back the
    /// same way.
    /// </summary>
    public void Set(string key, int value) { mValues[key] = value.ToString(CultureInfo.InvariantCulture); }
    public void Set(string key, float value) { mValues[key] = value.ToString(CultureInfo.InvariantCulture); }
    /// <summary>
    /// Bools are stored as "1" or "0", which the bool Get reads back.
    /// </summary>
    public void Set(string key, bool value) { mValues[key] = value ? "1" : "0"; }
    /// <summary>
    /// A null string is stored as empty, so Get(key, string) then returns "" instead of the
    /// default.
    /// </summary>
    public void Set(string key, string value) { mValues[key] = value ?? string.Empty; }

    public int Get(string key, int defaultValue)
    {
        string text;
        int value;
        if (mValues.TryGetValue(key, out text) && int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
            return value;
        return defaultValue;
    }

    public float Get(string key, float defaultValue)
    {
        string text;
        float value;
        if (mValues.TryGetValue(key, out text) && float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
            return value;
        return defaultValue;
    }

    public bool Get(string key, bool defaultValue)
    {
        string text;
        if (mValues.TryGetValue(key, out text) && text.Length > 0)
            return text != "0" && !string.Equals(text, "false", StringComparison.OrdinalIgnoreCase);
        return defaultValue;
    }

    public string Get(string key, string defaultValue)
    {
        string text;
        if (mValues.TryGetValue(key, out text))
            return text;
        return defaultValue;
    }

    public bool HasKey(string key)
    {
        return mValues.ContainsKey(key);
    }

    public void Remove(string key)
    {
        mValues.Remove(key);
    }

    /// <summary>
    /// Writes every pair; a failure is logged.
    /// </summary>
    public void Save(string path)
    {
        try
        {
            StringBuilder sb = new StringBuilder();
            foreach (var pair in mValues)
            {
                sb.Append(pair.Key).Append('=').Append(pair.Value).Append('\n');
            }
            File.WriteAllText(path, sb.ToString(), Encoding.UTF8);
        }
        catch (Exception e)
        {
            Debuger.LogException(e);
        }
    }
}
