/*
 * Loads a CSV of key-value rows into a dictionary of ObscuredString and serves typed lookups from
 * it. Load must run before any getter. Every getter goes through GetValue, which logs an error
 * naming the file and key when the key is missing and then returns an empty string. The Try
 * methods return true only when a non-empty value was found and, for numbers, parsed; otherwise
 * they set the given default.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using Csv;
using System.Collections.Generic;
using System.Globalization;

public class ConfigLoad
{
    private Dictionary<string, ObscuredString> m_keyValues = new Dictionary<string, ObscuredString>();
    string m_file = string.Empty;
    public void Load(string file)
    {
        m_file = file;
        // Clearing first means a second Load replaces the keys rather than merging with them.
        m_keyValues.Clear();
        CsvReader reader = new CsvReader();
        reader.LoadURL(file);
        for (int y = 0; y < reader.getYCount(); y++)
        {
            string key = string.Empty;
            string value = string.Empty;
            // Columns 0 and 1 are skipped; column 2 is the key and column 3 the value.
            int i = 2;
            key = reader.getStr(y, i++);
            value = reader.getStr(y, i++);
            // A repeated key is logged and the first row's value is kept.
            if (m_keyValues.ContainsKey(key))
            {
                Debuger.LogError(string.Format("file:{0} key:{1} repet!", file, key));
            }
            else
            {
                m_keyValues.Add(key, value);
            }
        }
    }
    public string GetValue(string code)
    {
        ObscuredString cstr;
        if (m_keyValues.TryGetValue(code, out cstr))
        {
            return cstr;
        }
        Debuger.LogError("Config " + m_file + " GetVale error :" + code);
        return string.Empty;
    }
    public int GetIntValue(string code)
    {
        // A missing or unparsable value gives 0, because int.TryParse also leaves 0 on failure.
        string str = GetValue(code);
        int result = 0;
        if (!string.IsNullOrEmpty(str))
        {
            int.TryParse(str, out result);
        }
        return result;
    }
    public float GetFloatValue(string code)
    {
        // Parses with the current culture, unlike TryGetFloatValue, which uses the invariant
        // culture, so "1.5" can parse differently in the two methods where the decimal separator
        // is a comma.
        string str = GetValue(code);
        float result = 0f;
        if (!string.IsNullOrEmpty(str))
        {
            float.TryParse(str, out result);
        }
        return result;
    }
    public bool TryGetFloatValue(string code, out float value, float defaultValue)
    {
        string str = GetValue(code);
        if (!string.IsNullOrEmpty(str))
        {
            // An unparsable value falls through to the default and returns false, just as a
            // missing or empty one does.
            if(!float.TryParse(str, NumberStyles.Float, CultureInfo.InvariantCulture, out value)) value = defaultValue;
            else{
                return true;
            }
        }
        value = defaultValue;
        return false;//找不到配置或者配置失败
    }
    public bool TryGetIntValue(string code, out int value, int defaultValue)
    {
        string str = GetValue(code);
        if (!string.IsNullOrEmpty(str))
        {
            if(!int.TryParse(str, out value)) value = defaultValue;
            else{
                return true;
            }
        }
        value = defaultValue;
        return false;//找不到配置或者配置失败
    }
    /// <summary>
    /// An empty stored value counts as missing, so the default is returned along with false.
    /// </summary>
    public bool TryGetStrValue(string code, out string value, string defaultValue = "")
    {
        string str = GetValue(code);
        if (!string.IsNullOrEmpty(str))
        {
            value = str;
            return true;
        }
        value = defaultValue;
        return false;//找不到配置或者配置失败
    }
}
