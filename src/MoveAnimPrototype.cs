/*
 * Loads moveRate.csv into a static lookup of move-animation speed settings, keyed by model id plus
 * animation name. Init must run before GetMoveSpeed, which otherwise finds nothing. Calling Init
 * again clears the table and reloads it.
 */
using UnityEngine;
using Csv;
using System.Collections.Generic;
public class MoveAnimPrototype
{
    static Dictionary<string, MoveAnimSpeedConfig> m_moveAnimConfigsDict = new Dictionary<string, MoveAnimSpeedConfig>();
    public static void Init()
    {
        m_moveAnimConfigsDict.Clear();

        CsvReader reader = new CsvReader();
        reader.LoadURL("Data/Config/moveRate.csv", ',', false, true);
        // Each row's columns are read in a fixed order: model id, display name, animation name,
        // default move speed.
        for (int i = 0; i < reader.getYCount();i++)
        {
            int j = 0;
            MoveAnimSpeedConfig config = new MoveAnimSpeedConfig();
            config.m_modelID = reader.getStr(i, j++);
            config.m_name = reader.getStr(i, j++);
            config.m_moveAnimName = reader.getStr(i, j++);
            config.m_defMoveSpeed = Csv.Util.FloatParse(reader.getStr(i, j++), 0);

            // The key joins the two strings with no separator, so model "101" with "run" and model
            // "10" with "1run" both give "101run". The first row with a key is kept and later rows
            // are only logged.
            string key = string.Concat(config.m_modelID, config.m_moveAnimName);
            if (m_moveAnimConfigsDict.ContainsKey(key) == false)
                m_moveAnimConfigsDict.Add(key, config);
            else
                Debuger.LogError(string.Format("moveRate.csv配置表已经存在model id:{0}, anim name:{1}的移动动作配置！", config.m_modelID, config.m_moveAnimName));
        }
    }

    /// <summary>
    /// 从配置表里面获取移动动作的移动速度
    /// </summary>
    public static MoveAnimSpeedConfig GetMoveSpeed(string modelID, string animName)
    {
        string key = string.Concat(modelID, animName);
        MoveAnimSpeedConfig speedConfig;
        if (m_moveAnimConfigsDict.TryGetValue(key, out speedConfig))
            return speedConfig;

        // Returns null for unknown pairs, so callers must check the result before using it.
        return null;
    }

}
public class MoveAnimSpeedConfig
{
    public string m_modelID = string.Empty;
    public string m_name = string.Empty;
    public string m_moveAnimName = string.Empty;
    /// <summary>
    /// A speed of 1 applies only to instances built outside Init; Init always overwrites it with
    /// the parsed value.
    /// </summary>
    public float m_defMoveSpeed = 1;
}
