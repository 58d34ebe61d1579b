/*
 * Loads a two-column CSV of cutscene entries into a static map from id to value and answers
 * lookups from that map. Init must run before GetCartoonValue, and calling Init again clears the
 * map and reloads it.
 */
using System.Collections.Generic;
using UnityEngine;
using Csv;

public class CartoonTable
{
    static Dictionary<string, string> CartoonListDic = new Dictionary<string, string>();
    public static void Init()
    {
        // Clearing first means a second Init starts from an empty map rather than keeping stale
        // rows that would then count as duplicates.
        CartoonListDic.Clear();
        Csv.CsvReader csv = new CsvReader();
        csv.LoadURL("Data/Config/story/cartoon.csv", ',', false, true);

        int idx = 0;
        for (int i = 0; i < csv.getYCount(); ++i)
        {
            idx = 0;
            string idStr = csv.getStr(i, idx++);
            if (string.IsNullOrEmpty(idStr))
                continue;

            // The first row with a given id wins; later rows with the same id are only logged,
            // because Add would throw on a repeated key.
            if (CartoonListDic.ContainsKey(idStr))
            {
                Debuger.LogError("剧情过场动画id重复：" + idStr);
            }
            else
            {
                string valueStr = csv.getStr(i, idx++);
                CartoonListDic.Add(idStr, valueStr);
            }
        }
    }

    public static string GetCartoonValue(string id)
    {
        string value = null;
        // When the id is missing, the error is logged and null is returned.
        if (!CartoonListDic.TryGetValue(id, out value))
        {
            Debuger.LogError("剧情过场动画表找不到过场ID:" + id);
        }
        return value;
    }
}
