/*
 * Loads the 探险寻宝 key/value settings from Config_xunbao.csv into the static seekConfigDic, keyed by
 * each row's tag. UIAdventurePanel parses the content of the "Seek:seekMax" entry as its seek
 * maximum.
 */
using Csv;
using System.Collections.Generic;
using UnityEngine;

public class SeekConfigLoad
{
    public static Dictionary<string, SeekConfig> seekConfigDic = new Dictionary<string, SeekConfig>();


    public static void Init()
    {
        seekConfigDic.Clear();
        CsvReader csvReader = new CsvReader();

        csvReader.LoadURL("Data/Config/xunbao/Config_xunbao.csv", ',', false, true);

        for (int y = 0; y < csvReader.getYCount(); y++)
        {
            int x_temp = 0;
            {
                // Columns 0 and 1 are skipped. tag is column 2 and content is column 3. Column 4
                // is skipped, then contentType, valueType and explain fill columns 5 to 7.
                x_temp += 2;
                SeekConfig temp = new SeekConfig();
                temp.tag = csvReader.getStr(y, x_temp++);
                temp.content = csvReader.getStr(y, x_temp++);
                x_temp++;
                temp.contentType = csvReader.getStr(y, x_temp++);
                temp.valueType = csvReader.getStr(y, x_temp++);
                temp.explain = csvReader.getStr(y, x_temp++);
                // A repeated tag makes Dictionary.Add throw, which stops the load.
                seekConfigDic.Add(temp.tag, temp);
            }

        }

    }
}

public class SeekConfig
{
    public string tag;
    public string content;
    public string contentType;
    public string valueType;
    public string explain;
}
