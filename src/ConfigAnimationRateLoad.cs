/*
 * Parses animationRate.csv into three static lookups of ConfigAnimationRate. Rows with an empty
 * skill id are keyed by model id and animation name, rows whose skill id is -1 are keyed the same
 * way in a separate table, and every other row is keyed by skill id. GetAnimationRateList tries
 * the skill lookup first and then the model and animation lookup; the -1 rows are reachable only
 * through GetModelAniRoleList. InitAnimationRate clears all three tables before loading, so
 * rerunning it reloads them.
 */
using System.Collections.Generic;
using Csv;

public class ConfigAnimationRateLoad{
    static Dictionary<string, Dictionary<string, ConfigAnimationRate>> animationRate = new Dictionary<string, Dictionary<string, ConfigAnimationRate>>();
    static Dictionary<string, Dictionary<string, ConfigAnimationRate>> normalAnimationRate = new Dictionary<string, Dictionary<string, ConfigAnimationRate>>();
    static Dictionary<string, ConfigAnimationRate> skillAnimationRate = new Dictionary<string, ConfigAnimationRate>();
    /// <summary>
    /// A non-empty skillid that is found wins over modId and animation; otherwise a null modId or
    /// animation, or a missing entry, gives null.
    /// </summary>
    public static ConfigAnimationRate GetAnimationRateList(string modId, string animation,string skillid = null)
    {
        ConfigAnimationRate cconfig;
        if (!string.IsNullOrEmpty(skillid) && skillAnimationRate.TryGetValue(skillid,out cconfig))
        {
            return cconfig;
        }
        if (modId == null || animation == null)
        {
            return null;
        }

        if (animationRate.ContainsKey(modId) && animationRate[modId].TryGetValue(animation, out cconfig))
        {
            return cconfig;
        }
        return null;
    }

    /// <summary>
    /// Returns the stored dictionary for a known model, so changes reach the cache; an unknown
    /// model gets a new empty dictionary that is not stored.
    /// </summary>
    public static Dictionary<string, ConfigAnimationRate> GetModelAniRoleList(string modId)
    {
        Dictionary<string, ConfigAnimationRate> returnCarate;
        if (normalAnimationRate.TryGetValue(modId, out returnCarate))
        {
            return returnCarate;
        }
        else
        {
            return new Dictionary<string, ConfigAnimationRate>();
        }
    }
    public static void InitAnimationRate()
    {
        animationRate.Clear();
        skillAnimationRate.Clear();
        normalAnimationRate.Clear();
        CsvReader reader = new CsvReader();
        reader.LoadURL("Data/Config/animationRate.csv");
        string strMODID = string.Empty;
        string animationName = string.Empty;
        int offset = 0;
        string[] temp;
        for (int y = 0; y < reader.getYCount(); y++)
        {
            ConfigAnimationRate configAni = new ConfigAnimationRate();
            // Column layout: 0 id, 1 skill id, 2 model id, 4 animation name, 6 attack window, 7
            // skill window, then pairs of begin frame and rate. Columns 3 and 5 are skipped.
            offset = 0;
            string id = reader.getStr(y, offset++);
            string skillID = reader.getStr(y, offset++);
            strMODID = reader.getStr(y, offset++);
            offset++;
            animationName = reader.getStr(y, offset++);
            offset++;
            temp = reader.getStr(y, offset++).Split(',');
            // The window is read only when the cell splits into exactly two parts, such as 3,12;
            // otherwise the defaults stay. A part that fails int.TryParse sets its field to 0 and
            // logs an error.
            if (temp.Length == 2)
            {
                if (!int.TryParse(temp[0], out configAni.attackBeginFrame))
                {
                    Debuger.LogError("动作配置表 攻击分段 出错 id=" + id);
                }
                if (!int.TryParse(temp[1], out configAni.attackEndFrame))
                {
                    Debuger.LogError("动作配置表 攻击分段 出错 id=" + id);
                }
            }
            temp = reader.getStr(y, offset++).Split(',');
            if (temp.Length == 2)
            {
                if (!int.TryParse(temp[0], out configAni.skillBeginFrame))
                {
                    Debuger.LogError("动作配置表 技能分段 出错 id=" + id);
                }
                if (!int.TryParse(temp[1], out configAni.skillEndFrame))
                {
                    Debuger.LogError("动作配置表 技能分段 出错 id=" + id);
                }
            }
            else//如果使用原来的 就把原来的循环范围换过来
            {
                // Without a two-part skill cell, the skill window copies the attack window,
                // including its defaults.
                configAni.skillBeginFrame = configAni.attackBeginFrame;
                configAni.skillEndFrame = configAni.attackEndFrame;
            }
            // Pairs are read until the first empty cell or the end of the row; for example, cells
            // 0,1,10,1.5 give FrameRate(0,1) and FrameRate(10,1.5).
            int i = offset;
            while (i < reader.getXCount(y))
            {
                string tempStr = reader.getStr(y, i++);
                if (tempStr != string.Empty)
                {
                    int beginFrame;
                    if (int.TryParse(tempStr, out beginFrame))
                    {
                        float rate;
                        if (float.TryParse(reader.getStr(y, i++), out rate))
                        {
                            configAni.rateList.Add(new ConfigAnimationRate.FrameRate(beginFrame, rate));
                            continue;
                        }
                    }
                    // This is reached when a begin frame or its rate fails to parse. A bad begin
                    // frame consumes one cell, so the next cell is tried as a begin frame; a bad
                    // rate has already consumed both cells.
                    Debuger.LogError("动作配置表 开始帧或者速率 出错 id=" + id);
                }
                else
                {
                    break;
                }
            }
            // Trims the list's spare capacity down to its entry count.
            configAni.rateList.Capacity = configAni.rateList.Count;
            // Routing by skill id: empty goes to animationRate, -1 to normalAnimationRate, and any
            // other value to skillAnimationRate. In each table, a repeated key is logged and the
            // first row is kept.
            if (string.IsNullOrEmpty(skillID))
            {
                if (!animationRate.ContainsKey(strMODID))
                {
                    animationRate.Add(strMODID, new Dictionary<string, ConfigAnimationRate>());
                }
                if (!animationRate[strMODID].ContainsKey(animationName))
                {
                    animationRate[strMODID].Add(animationName, configAni);
                }
                else
                {
					Debuger.LogError("动作配置表 动作同名 mod=" + strMODID + " animation=" + animationName);
                }
            }
            else if (skillID == "-1")
            {
                if (!normalAnimationRate.ContainsKey(strMODID))
                {
                    normalAnimationRate.Add(strMODID, new Dictionary<string, ConfigAnimationRate>());
                }
                if (!normalAnimationRate[strMODID].ContainsKey(animationName))
                {
                    normalAnimationRate[strMODID].Add(animationName, configAni);
                }
                else
                {
                    Debuger.LogError("动作配置表 动作同名 mod=" + strMODID + " animation=" + animationName);
                }
            }
            else if (!skillAnimationRate.ContainsKey(skillID))
            {
                skillAnimationRate.Add(skillID, configAni);
            }
            else
            {
                Debuger.LogError("动作配置表 技能同名 id=" + id);
            }
        }
    }
}
