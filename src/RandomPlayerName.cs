/*
 * Builds random player names from two CSV lists. LoadData stores family names under key 0 and
 * given names under key 1, taken from the first column of each file with blank cells skipped.
 * Generate appends one random entry from each stored list. A file with no usable names is logged
 * and not stored, so Generate then uses only the other list. Calling Generate before LoadData
 * returns an empty string.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Text;

public class RandomPlayerName
{
    // key 0: 姓 , 1: 名  value : 列表
    static Dictionary<int, List<string>> s_randomNameList = new Dictionary<int, List<string>>();

    public static void LoadData()
    {
        s_randomNameList.Clear();

        Csv.CsvReader reader = new Csv.CsvReader();
        List<string> list = new List<string>();
        reader.LoadURL("Data/Config/playerFamilyName.csv", ',', false, true);
        for (int i = 0; i < reader.getYCount(); ++i)
        {
            string familyName = reader.getStr(i, 0);
            if (!string.IsNullOrEmpty(familyName))
            {
                list.Add(familyName);
            }
        }

        if (list.Count == 0)
        {
            Debuger.LogError("角色姓氏库为空！");
        }
        else
        {
            s_randomNameList.Add(0, list);
        }

        // A new list is needed because the first one now belongs to the dictionary; refilling it
        // would mix given names into the family names.
        list = new List<string>();
        reader.LoadURL("Data/Config/playerName.csv", ',', false, true);
        for (int i = 0; i < reader.getYCount(); ++i)
        {
            string playerName = reader.getStr(i, 0);
            if (!string.IsNullOrEmpty(playerName))
            {
                list.Add(playerName);
            }
        }

        if (list.Count == 0)
        {
            Debuger.LogError("角色名称库为空！");
        }
        else
        {
            s_randomNameList.Add(1, list);
        }
    }

    public static string Generate()
    {
        int randCnt;
        int randIndex;
        StringBuilder builder = new StringBuilder();
        int index = 0;
        foreach (var list in s_randomNameList.Values)
        {
            if (list.Count > 0)
            {
                randCnt = list.Count;
                // The upper bound is exclusive, so the index runs from 0 to Count - 1.
                randIndex = Random.Range(0, randCnt);

                builder.Append(list[randIndex]);

                // In English a space follows only the first part appended, so parts "A" and "B"
                // give "A B"; in other languages they give "AB".
                if (ComLanguage.instance.UseLanguage == ComLanguage.Language.EN && index == 0)
                {
                    builder.Append(" ");
                }
                ++index;
            }
            else
            {
                Debuger.LogError("随机名配置文件错误！");
            }
        }

        return builder.ToString();
    }
}
