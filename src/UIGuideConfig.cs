/*
 * Loads the guide tables from two CSV files into static dictionaries and offers lookups over them.
 * Init reads the step table first, grouping rows by id, and then the guide table, whose rows are
 * kept only if their guide content id has steps. Each kept guide copies those steps and finally
 * computes its lowest and highest step number. UIGuideInfo also decides, per trigger condition,
 * whether a parameter fires a guide. Init clears both dictionaries, so calling it again reloads
 * from scratch.
 */
using System.Collections.Generic;

public class UIGuideConfig
{
    /// <summary>
    /// Keyed by the step table's first column; all rows sharing that id collect here in file order.
    /// </summary>
    private static Dictionary<string, List<UIGuideStepPrototype>> s_guideStepDict =
        new Dictionary<string, List<UIGuideStepPrototype>>();         //引导步骤配置

    /// <summary>
    /// Keyed by guide id; the agent subtracts finished ids from this table, so its contents define
    /// every guide that can be offered.
    /// </summary>
    public static Dictionary<string, UIGuideInfo> s_guideDataDict =
        new Dictionary<string, UIGuideInfo>();       //引导配置

    //重置，清除数据
    public static void Init()
    {
        s_guideStepDict.Clear();
        s_guideDataDict.Clear();

        Csv.CsvReader reader = new Csv.CsvReader();
        reader.LoadURL("Data/Config/story/GuideStep.csv", ',', false, true);

        // index is the column cursor, reset for each row and advanced by each read, so the read
        // order below must match the file's column order.
        int index = 0;
        string id = string.Empty;
        for (int i = 0; i < reader.getYCount(); i++)
        {
            index = 0;

            id = reader.getStr(i, index++);
            if (string.IsNullOrEmpty(id))
            {
                Debuger.LogWarning("存在引导编号为空!!");
                continue;
            }

            if (!s_guideStepDict.ContainsKey(id))
            {
                s_guideStepDict.Add(id, new System.Collections.Generic.List<UIGuideStepPrototype>());
            }

            UIGuideStepPrototype step = new UIGuideStepPrototype();

            step.m_id = id;
            step.m_step = reader.getInt(i, index++, 1);
            step.m_type = reader.getInt(i, index++, 0);
            step.m_talkID = reader.getStr(i, index++);
            // Only the exact text "true" sets the flag; any other value, including "TRUE", gives
            // false.
            step.m_isKey = reader.getStr(i, index++) == "true" ? true : false;

            float maskAlpha = reader.getFloat(i, index++, 0f);
            // The file holds alpha as a percentage, so 50 becomes 0.5.
            step.m_maskAlpha = maskAlpha / 100f;

            // Two columns are skipped without being read.
            index += 2;
            
            step.m_strongOpt = reader.getInt(i, index++, 0);
            step.m_strongOptType = reader.getInt(i, index++, 0);
            step.m_unStrongType = reader.getInt(i, index++, 0);
            step.m_unStrongTime = reader.getFloat(i, index++, float.MaxValue);

            step.m_strongOptDelayTime = reader.getFloat(i, index++, 0f);

            step.m_optObjType = reader.getInt(i, index++, 0);
            step.m_optObjParam = reader.getStr(i, index++);
            step.m_optObjPath = reader.getStr(i, index++);

            step.m_sndId = reader.getStr(i, index++);
            // Steps are appended in file order; a step number repeated under one id is kept twice,
            // and GetStep returns the first.
            s_guideStepDict[id].Add(step);
        }

        reader.LoadURL("Data/Config/story/GuideInfo.csv", ',', false, true);
        for (int i = 0; i < reader.getYCount(); i++)
        {
            index = 0;
            id = reader.getStr(i, index++);
            if (string.IsNullOrEmpty(id))
            {
                Debuger.LogError("存在引导编号为空!!");
                continue;
            }

            // The first row with an id wins; later duplicates are logged and dropped.
            if (s_guideDataDict.ContainsKey(id))
            {
                Debuger.LogError("有重复的引导编号，id=" + id);
                continue;
            }

            UIGuideInfo guideInfo = new UIGuideInfo();

            guideInfo.m_id = id;

            guideInfo.m_triggerCondition = reader.getInt(i, index++, 0);
            // Rows with condition -1 are skipped silently and never enter the table.
            if(guideInfo.m_triggerCondition == -1)
            {
                continue;
            }
            guideInfo.m_conditionParam = reader.getStr(i, index++);
            guideInfo.m_guideId = reader.getStr(i, index++);
            if (string.IsNullOrEmpty(guideInfo.m_guideId))
            {
                Debuger.LogError("引导内容不能为空，引导编号：" + guideInfo.m_id);
                continue;
            }

            // The step table must be fully loaded before this loop, because the lookup by content
            // id reads it; a guide without steps is dropped.
            List<UIGuideStepPrototype> guideStepList = GetGuideSteps(guideInfo.m_guideId);
            if (guideStepList == null)
            {
                Debuger.LogError("引导没有找到引导步骤, 引导编号:" + guideInfo.m_id);
                continue;
            }
            // Each guide gets its own list, but the step objects in it are shared with the step
            // table and with any other guide using the same content id.
            guideInfo.m_guideStepList.AddRange(guideStepList);

            // The next-guide column comes after the content id, so it is read only for rows that
            // passed the checks above.
            guideInfo.m_nextGuideId = reader.getStr(i, index++);

            s_guideDataDict.Add(id, guideInfo);
        }

        foreach (KeyValuePair<string, UIGuideInfo> item in s_guideDataDict)
        {
            // Runs after all rows are loaded so each guide's range reflects its full step list.
            item.Value.InitMinMaxStep();
        }
    }

    #region 引导信息配置读取和操作

    #region UIGuideInfo
    public static bool IsHasGuide(string guideNum)
    {
        if (s_guideDataDict.ContainsKey(guideNum))
        {
            return true;
        }

        return false;
    }

    public static UIGuideInfo GetGuideInfo(string guideNum)
    {
        UIGuideInfo guideInfo = null;
        if (s_guideDataDict.TryGetValue(guideNum, out guideInfo))
        {
            return guideInfo;
        }

        return null;
    }

    //遍历GM按钮
    public static List<UIGuideInfo> GetAllGuides()
    {
        List<UIGuideInfo> guideList = new List<UIGuideInfo>();
        foreach (KeyValuePair<string, UIGuideInfo> items in s_guideDataDict)
        {
            // Keeps conditions 0 to 3 and leaves out 4 and any other value.
            if (items.Value.m_triggerCondition >= 0  &&
                items.Value.m_triggerCondition < 4)
            {
                guideList.Add(items.Value);
            }
        }

        return guideList;
    }
    #endregion

    #region UIGuideStepPrototype
    public static List<UIGuideStepPrototype> GetGuideSteps(string guideId)
    {
        List<UIGuideStepPrototype> stepList = null;
        if (s_guideStepDict.TryGetValue(guideId, out stepList))
        {
            return stepList;
        }

        return null;
    }

    /// <summary>
    /// Returns the first step of that content id with the given number, or null if either the id or
    /// the number is missing.
    /// </summary>
    public static UIGuideStepPrototype GetGuideStep(string guideId, int step)
    {
        List<UIGuideStepPrototype> stepList = null;
        if (s_guideStepDict.TryGetValue(guideId, out stepList))
        {
            foreach(UIGuideStepPrototype proto in stepList)
            {
                if(proto.m_step == step)
                {
                    return proto;
                }
            }
        }

        return null;
    }
    #endregion

    #endregion
}

/// <summary>
/// One row of the guide table plus its step list; the agent reads m_triggerCondition,
/// m_conditionParam and m_nextGuideId to match triggers and chain follow-ups.
/// </summary>
public class UIGuideInfo
{
    public string m_id;                         //配置id

    public int m_triggerCondition; //触发引导的条件, 0:模块条件, 1:进入战斗界面, 2:引导条件, 3, 开始播放剧情时, 4, 特殊条件
    public string m_conditionParam; //触发引导的具体参数, 0:系统模块Id（SystemModule表id）, 1: 战斗地图Id（BattleLevel表id）
    //2: 引导id（guildeId）, 3: 剧情Id（storyId）, 4:特殊条件发送对应的值（比如出现Boss战斗发送BossTypeId）
    public string m_guideId;                    //引导里面具体要执行的引导内容
    public string m_nextGuideId;                //具体内容执行完成之后的后续引导内容

    /// <summary>
    /// Lowest and highest step numbers, set by InitMinMaxStep.
    /// </summary>
    public int m_minStep;
    public int m_maxStep;

    public List<UIGuideStepPrototype> m_guideStepList = new List<UIGuideStepPrototype>();

    public UIGuideInfo()
    {
        
    }

    /// <summary>
    /// For example, steps 2, 1, 3 give a min of 1 and a max of 3. With no steps the min falls back
    /// to 1 and the max to the count, 0.
    /// </summary>
    public void InitMinMaxStep()
    {
        m_minStep = int.MaxValue;
        m_maxStep = int.MinValue;
        foreach(UIGuideStepPrototype proto in m_guideStepList)
        {
            if(proto.m_step < m_minStep)
            {
                m_minStep = proto.m_step;
            }

            if(proto.m_step > m_maxStep)
            {
                m_maxStep = proto.m_step;
            }
        }

        if(m_minStep == int.MaxValue)
        {
            m_minStep = 1;
        }

        if(m_maxStep == int.MinValue)
        {
            m_maxStep = m_guideStepList.Count;
        }
    }

    /// <summary>
    /// Linear search; a missing number is logged and returns null.
    /// </summary>
    public UIGuideStepPrototype GetStep(int stepNum)
    {
        foreach(UIGuideStepPrototype proto in m_guideStepList)
        {
            if(proto.m_step == stepNum)
            {
                return proto;
            }
        }

        Debuger.LogError("引导不存在步骤：" + stepNum + ", 引导id:" + m_id);
        return null;
    }

    public bool IsCanTrigger(string param)
    {
        switch (m_triggerCondition)
        {
            // The caller's param is the current level and the configured param is the opening
            // level, and the guide fires when opening ≤ current, so "5" against "7" fires. An
            // unparsable value on either side logs an error and returns false.
            case (int)Utility.GuideTriggerCondition.DUNGEON:
                int curLevel = -1;
                int openLevel = int.MaxValue;
                if (int.TryParse(param, out curLevel) && int.TryParse(m_conditionParam, out openLevel))
                {
                    if (openLevel <= curLevel)
                    {
                        return true;
                    }
                }
                else
                {
                    Debuger.LogError("解析系统模块开启条件参数出错，id=" + m_id + ", param=" + m_conditionParam);
                }
                break;
            // Both compare the strings exactly.
            case (int)Utility.GuideTriggerCondition.SYS_MODULE:
            case (int)Utility.GuideTriggerCondition.STORY:
                if (param == m_conditionParam)
                {
                    return true;
                }
                break;
            // Always true, so for this condition the match rests only on the condition type
            // checked in GetGuideByCondition.
            case (int)Utility.GuideTriggerCondition.SPECIAL:
                return true;
        }

        // Any condition value not listed in the switch returns false.
        return false;
    }
}

/// <summary>
/// One row of the step table as read by Init.
/// </summary>
public class UIGuideStepPrototype
{
    public string m_id;

    public int m_step; //步骤
    public int m_type; //第几步的类型

    public string m_talkID;     //talk ID
    public bool m_isKey;        //对话是否会打断引导执行

    public int m_strongOpt;     //强制操作类型, 0:仅仅遮罩， 1:点击下一步， 2:触发对应的操作，形如点击按钮、拖动等
    public int m_strongOptType; //强制操作的方式, 0:单击，1:拖动
    public float m_strongOptDelayTime;      //强制操作延迟时间
    public int m_optObjType;    //操作的对象类型是:0, UI, 1, 角色
    public string m_optObjParam;   //操作的对象参数

    public string m_optObjPath;    //遮罩的对象路径，UI，3DLoc

    public int m_unStrongType;    //看键特殊操作方式，0:不清除, 1:超时清除，2，失败清除 3，断线清除， 4：副本退出清除
    public float m_unStrongTime;   //看见操作的清除时间

    public string m_sndId; //sndId
    public float m_maskAlpha = 0.5f;

    public UIGuideStepPrototype()
    {
        m_isKey = false;
        // Setting alpha to 0 here overrides the 0.5 initializer, so a step not filled by Init has
        // alpha 0; Init always assigns it from the file.
        m_maskAlpha = 0f;
    }
}
