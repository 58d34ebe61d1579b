/*
 * Loads the attribute definition CSV into two static lookup tables, one keyed by numeric id and
 * one by name, and converts between ids, names and UI text. Init must run before any lookup,
 * because the lookups only read those dictionaries. A missing key is logged and returns null, an
 * empty string or -1, depending on the method.
 */
using System.Collections.Generic;
using Csv;

public class AttributeDefineLoad
{
    private static Dictionary<int, AttributeDefine> listById = new Dictionary<int, AttributeDefine>();
    private static Dictionary<string, AttributeDefine> listByName = new Dictionary<string, AttributeDefine>();

    /// <summary>
    /// Returns null on an unknown id; both name getters below check for that and fall back to
    /// string.Empty.
    /// </summary>
    static public AttributeDefine Get(int id)
    {
        AttributeDefine define = null;
        if (listById.TryGetValue(id, out define))
        {
            return define;
        }
        else
        {
            Debuger.LogError("属性定义下标出错 index" + id);
            return null;
        }
    }

    static public string GetNameByIndex(int index)
    {
        AttributeDefine ad = Get(index);
        if (ad != null)
        {
            return ad.name;
        }
        else
        {
            Debuger.LogError("属性定义下标出错 index" + index);
            return string.Empty;
        }
    }

    static public string GetUINameByIndex(int index)
    {
        AttributeDefine ad = Get(index);
        if (ad != null)
        {
            return ad.uiValueText;
        }
        else
        {
            Debuger.LogError("属性定义下标出错 index" + index);
            return string.Empty;
        }
    }

    /// <summary>
    /// Returns -1 for an unknown name; AttributeTextToValue uses that value to reject or skip an
    /// entry.
    /// </summary>
    static public int GetIndexByName(string name)
    {
        AttributeDefine define = null;
        if (listByName.TryGetValue(name, out define))
        {
            return define.id;
        }
        else
        {
            Debuger.LogError("属性定义出错 name" + name);
            return -1;
        }
    }

    static public void Init()
    {
        CsvReader cr = new CsvReader();
        cr.LoadURL("Data/Config/Attribute/AttributeDefine.csv", ',', false, true);

        // Clearing first lets Init run again as a reload without logging a duplicate for every
        // row.
        listById.Clear();
        listByName.Clear();

        for (int ii = 0; ii < cr.getYCount(); ++ii)
        {
            int csvindex = 0;
            int type;
            AttributeDefine value = new AttributeDefine();
            // Rows whose first column isn't an integer, such as a header line, are skipped
            // entirely.
            if (!int.TryParse(cr.getStr(ii, csvindex++), out value.id))
            {
                continue;
            }

            value.name = cr.getStr(ii, csvindex++);

            // If the type column fails to parse, type keeps its default value, BaseType (0).
            if (int.TryParse(cr.getStr(ii, csvindex++), out type))
            {
                value.type = (AttributeDefine.Type)type;
            }

            value.sortid = cr.getInt(ii, csvindex++, 0);

            value.uiValueText = cr.getStr(ii, csvindex++);
            value.uiType = cr.getInt(ii, csvindex++, 0);
            value.uiRateText = cr.getStr(ii, csvindex++);

            // Names and ids are checked separately, so the first row loaded wins in each table. A
            // row with a duplicate name but a new id is still added to listById.
            if (!listByName.ContainsKey(value.name))
            {
                listByName.Add(value.name, value);
            }
            else
                Debuger.LogError("道具品质表name重复 id" + value.name);


            if (!listById.ContainsKey(value.id))
            {
                listById.Add(value.id, value);
            }
            else
                Debuger.LogError("道具品质表id重复 id" + value.id);

        }
    }
}
