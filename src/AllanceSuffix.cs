/*
 * Builds a static map from account-id suffix to a short-hand string, two columns per CSV row, and
 * looks a short-hand up either by suffix or from the text after the last '@'. Init must run before
 * any lookup, because the map starts empty.
 */
using System;
using System.Collections.Generic;

public class AllianceSuffixConfigLoad
{
    public static Dictionary<string, AllianceSuffixConfig> allianceSuffixConfigDic = new Dictionary<string, AllianceSuffixConfig>();

    public static void Init()
    {
        allianceSuffixConfigDic.Clear();
        Csv.CsvReader reader = new Csv.CsvReader();
        reader.LoadURL("Data/Config/jingling.csv", ',', false, true);
        for (int i = 0; i < reader.getYCount(); i++)
        {
            int col = 0;
            AllianceSuffixConfig temp = new AllianceSuffixConfig();
            temp.accountIdSuffix = reader.getStr(i, col++);
            temp.allianceRecognitionShortHand = reader.getStr(i, col++);
            // The first row for a suffix wins; later rows with the same suffix are only logged.
            if (!allianceSuffixConfigDic.ContainsKey(temp.accountIdSuffix))
            {
                allianceSuffixConfigDic.Add(temp.accountIdSuffix, temp);
            }
            else
            {
                Debuger.LogError("精灵简称映射表内该账号后缀:" + temp.accountIdSuffix + "有误");
            }
        }
    }

    public static string GetShortHand(string accountIdSuffix)
    {
        AllianceSuffixConfig config = null;
        // A missing suffix logs an error and returns null, which callers must tell apart from the
        // empty string that GetShortHandByMatch returns.
        if (!allianceSuffixConfigDic.TryGetValue(accountIdSuffix, out config))
        {
            Debuger.LogError("精灵简称映射表内不存在该账号后缀:" + accountIdSuffix);
            return null;
        }
        return allianceSuffixConfigDic[accountIdSuffix].allianceRecognitionShortHand;
    }

    //内部使用,以@分割返回简称
    public static string GetShortHandByMatch(string text)
    {
        // Example: "a@b@c" splits into three parts and "c" is used as the suffix; text with no '@'
        // gives one part and returns string.Empty.
        string[] ss = text.Split(new char[]{'@'});
        if (ss.Length < 2)
        {
            return string.Empty;
        }
        string accountIdSuffix = ss[ss.Length - 1];

        return GetShortHand(accountIdSuffix);
    }
}

public class AllianceSuffixConfig
{
    public string accountIdSuffix;
    public string allianceRecognitionShortHand;
}
