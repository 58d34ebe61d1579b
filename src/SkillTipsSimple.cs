/*
 * Loads short skill descriptions from a CSV into a static table keyed by skill id and then stage,
 * and returns them by id and stage. CSVLoad has to run before GetDescription; otherwise every
 * request is logged and returns an empty string.
 */
using System.Collections.Generic;
using System;

public class SkillTipsSimple
{
    public SkillTipsSimple() { }

    private static Dictionary<string, Dictionary<int, DataInClass>> skillDesList = new Dictionary<string, Dictionary<int, DataInClass>>();

    public static void CSVLoad()
    {
        skillDesList.Clear();
        
        Csv.CsvReader reader = new Csv.CsvReader();
        
        reader.LoadURL(@"Data/Config/skill/skillLevelTipDataNew.csv", ',', false, true);  //解析文件
        
        for (int i = 0; i < reader.getYCount(); i++)
        {
            DataInClass item = new DataInClass(reader, i);
            if (!skillDesList.ContainsKey(item.skillID)) { skillDesList.Add(item.skillID, new Dictionary<int, DataInClass>()); }
            // A second row with the same id and stage makes Dictionary.Add throw, which ends the
            // load.
            skillDesList[item.skillID].Add(item.stage, item);
        }
    }

    public static String GetDescription(string id, int stage)
    {
        Dictionary<int, DataInClass> list = null;
        if (skillDesList.TryGetValue(id, out list))
        {
            if (list.ContainsKey(stage)) { return skillDesList[id][stage].desSimple; }
            Debuger.LogError("******表里找不到这个ID的阶段 " + id);
            return string.Empty;
        }
        Debuger.LogError("******表里找不到这个ID " + id);
        return string.Empty;
    }

    public class DataInClass
    {
        public string skillID = string.Empty;
        public int stage = -1;
        public string desSimple = string.Empty;

        public DataInClass(Csv.CsvReader reader, int i)
        {
            int n = 0;
            skillID = reader.getStr(i, n++);

            // On a parse failure TryParse sets stage to 0, replacing the -1 default, so the row is
            // stored under stage 0.
            if (!int.TryParse(reader.getStr(i, n++), out stage)) { Debuger.LogError("技能简短描述表字段[阶段]有错,技能ID:" + skillID); }
            desSimple = reader.getStr(i, n++);
        }
    }
}
