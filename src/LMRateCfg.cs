using System.Collections.Generic;

/// <summary>
/// Settings of the store rating prompt (LMRate), from Data/Config/LMRate.csv (ConfigLoad rows:
/// key in column 2, value in column 3), read by key with Get.
/// </summary>
public static class LMRateCfg
{
    static Dictionary<string, string> sValues = new Dictionary<string, string>();

    public static void Init()
    {
        Dictionary<string, string> values = new Dictionary<string, string>();
        Csv.CsvReader reader = new Csv.CsvReader();
        reader.LoadURL("Data/Config/LMRate.csv", ',', false, true);
        for (int y = 0; y < reader.getYCount(); y++)
        {
            string key = reader.getStr(y, 2);
            if (string.IsNullOrEmpty(key) || values.ContainsKey(key))
            {
                continue;
            }
            values.Add(key, reader.getStr(y, 3));
        }
        sValues = values;
    }

    public static string Get(string key)
    {
        string value;
        return sValues.TryGetValue(key, out value) ? value : string.Empty;
    }
}
