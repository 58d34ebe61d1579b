/*
 * Loads three CSV tables of role AI configuration (conditions, actions and events) into
 * string-keyed lists and answers lookups over them. Load clears all three dictionaries and then
 * reads conditions before events, because each event row resolves its condition-group id against
 * the condition table already in memory. Rows that share an id are appended to the same list, so
 * one id names a group of prototypes. Action rows stay as prototypes; GetActionPrototypeGroup
 * turns them into fresh AIActionBase objects only when asked, and all loaded state lives on the
 * shared static instance.
 */
using System;
using System.IO;
using System.Collections.Generic;

public class RoleAIManage
{
    /// <summary>
    /// Shared instance that holds the loaded tables; Load must run on it before Get,
    /// GetActionPrototype or GetActionPrototypeGroup can return any data.
    /// </summary>
    public static RoleAIManage instance = new RoleAIManage();

    /// <summary>
    /// One row of the event table: its timing (delay and interval), trigger rate and counts, its
    /// resolved condition group and its unparsed action string.
    /// </summary>
    public class EventPrototype
    {
        public string id;
        /// <summary>
        /// Holds the first value of the delay cell, which is the minimum when a range is given;
        /// m_minDelay and m_maxDelay keep the range for GetRandomDelay.
        /// </summary>
        public float triggerDelay;

        public float m_minDelay;
        public float m_maxDelay;

        /// <summary>
        /// Set to -1 when the interval cell is empty or has more than two comma-separated parts;
        /// otherwise it holds the first value, which equals m_minInterval.
        /// </summary>
        public float interval;

        public float m_minInterval;
        public float m_maxInterval;

        /// <summary>
        /// Defaults to 10000 when the rate cell does not parse as an int.
        /// </summary>
        public int rate;
        /// <summary>
        /// Defaults to int.MaxValue when the cell does not parse, which leaves the trigger count
        /// effectively uncapped.
        /// </summary>
        public int maxTriggerCnt;
        public int triggerType;

        public bool isLogicEvent;

        /// <summary>
        /// Defaults to float.MaxValue when the cell is not a float.
        /// </summary>
        public float maxPlayTime;

        /// <summary>
        /// Raw text of the last column, stored as read and not resolved against the action table
        /// here.
        /// </summary>
        public string actions;

        /// <summary>
        /// Never null once LoadEvent has finished. When the group is found, this is the same list
        /// object held in m_conditions, so every event naming that group shares it.
        /// </summary>
        public List<ConditionPrototype> conditions; //AI的判断条件组

        public EventPrototype()
        {

        }

        /// <summary>
        /// Returns the minimum directly when both bounds are equal; otherwise it uses Unity's float
        /// Random.Range between the bounds. For example, an interval cell of "2,5" yields a value
        /// from 2 to 5, and a cell of "3" yields 3 every time.
        /// </summary>
        public float GetRandomInterval()
        {
            float interval = 0;
            if (m_minInterval == m_maxInterval) {
               interval = m_minInterval;
            }
            else {
                interval = UnityEngine.Random.Range(m_minInterval, m_maxInterval);
            }

            return interval;
        }

        /// <summary>
        /// Works the same way as GetRandomInterval. When the delay cell was empty or malformed, the
        /// bounds are copies of the interval bounds, so the first delay follows the cooldown range.
        /// </summary>
        public float GetRandomDelay()
        {
            float delay = 0;
            if(m_minDelay == m_maxDelay)
            {
                delay = m_minDelay;
            }
            else
            {
                delay = UnityEngine.Random.Range(m_minDelay, m_maxDelay);
            }
            return delay;
        }
    }

    /// <summary>
    /// One row of the action table, read in column order: id, type, parameter, effect target,
    /// effect shape and next action id.
    /// </summary>
    public class ActionPrototype
    {
        public string m_id;                              
        public string m_type;                              
        public string m_para;

        public string m_nextActid;           

        public SkillEffectTarget m_effectTarget;
        public SkillEffectShape m_effectShape;

        public ActionPrototype()
        {

        }
    }

    /// <summary>
    /// One row of the condition table. Rows with the same id form a condition group that events
    /// refer to by that id.
    /// </summary>
    public class ConditionPrototype
    {
        public string id;
        public string m_type;
        public string m_para;
        public SkillEffectTarget m_effectTarget;
        public SkillEffectShape m_effectShape;

        public ConditionPrototype()
        {
        }
    }

    /// <summary>
    /// Each id maps to every row with that id, in file order.
    /// </summary>
    private Dictionary<string, List<EventPrototype>> m_aiEvents = new Dictionary<string, List<EventPrototype>>();
    private Dictionary<string, List<ConditionPrototype>> m_conditions = new Dictionary<string, List<ConditionPrototype>>();
    private Dictionary<string, List<ActionPrototype>> m_actions = new Dictionary<string, List<ActionPrototype>>();

    /// <summary>
    /// Clearing first makes a second Load replace the tables instead of appending duplicate rows to
    /// existing groups.
    /// </summary>
    public void Load()
    {
        m_aiEvents.Clear();
        m_conditions.Clear();
        m_actions.Clear();

        LoadCondition();
        LoadAction();
        // Must come after LoadCondition, because event rows look up their condition groups in
        // m_conditions while they are parsed.
        LoadEvent();
    }

    private void LoadCondition()
    {
        Csv.CsvReader reader = new Csv.CsvReader();
        reader.LoadURL("Data/Config/roleAI/RoleAICondition.csv", ',', false, true);

             
        // x is a running column cursor; each x++ reads the next cell, so the field order below
        // must match the CSV column order.
        for (int j = 0; j < reader.getYCount(); ++j)
        {
            int x = 0;
            ConditionPrototype info = new ConditionPrototype();

            string condition_id = reader.getStr(j, x++);
            // Rows with a blank id are skipped entirely.
            if (string.IsNullOrEmpty(condition_id))
            {
                continue;
            }

            info.id = condition_id;
            info.m_type = reader.getStr(j, x++);
            info.m_para = reader.getStr(j, x++);
            info.m_effectTarget = new SkillEffectTarget(reader.getStr(j, x++));
            // A target that parses to NONE is only logged; the row is still stored with that
            // target.
            if(info.m_effectTarget.type==SkillEffectTarget.Type.NONE)
            {
                Debuger.LogError("ai条件表作用对象填错 id=" + condition_id);
            }
            info.m_effectShape = new SkillEffectShape(reader.getStr(j, x++));

            // Duplicate ids do not overwrite each other; they extend the same group list.
            if(!m_conditions.ContainsKey(condition_id))
            {
                m_conditions.Add(condition_id, new List<RoleAIManage.ConditionPrototype>());
            }

            m_conditions[condition_id].Add(info);
        }
    }

    private void LoadAction()
    {
        Csv.CsvReader reader = new Csv.CsvReader();
        reader.LoadURL("Data/Config/roleAI/RoleAIAction.csv", ',', false, true);
        for (int j = 0; j < reader.getYCount(); ++j)
        {
            int x = 0;
            ActionPrototype info = new ActionPrototype();

            string actionId = reader.getStr(j, x++);
            if (string.IsNullOrEmpty(actionId))
            {
                continue;
            }

            info.m_id = actionId;
            info.m_type = reader.getStr(j, x++);
            info.m_para = reader.getStr(j, x++);
            info.m_effectTarget = new SkillEffectTarget(reader.getStr(j, x++));
            if (info.m_effectTarget.type == SkillEffectTarget.Type.NONE)
            {
                Debuger.LogError("ai行为表作用对象填错 id=" + actionId);
            }
            info.m_effectShape = new SkillEffectShape(reader.getStr(j, x++));
            // The sixth column is the next action id, which only the action table has.
            info.m_nextActid = reader.getStr(j, x++);

            if (!m_actions.ContainsKey(actionId))
            {
                m_actions.Add(actionId, new List<RoleAIManage.ActionPrototype>());
            }
            m_actions[actionId].Add(info);
        }
    }

    private void LoadEvent()
    {
        Csv.CsvReader reader = new Csv.CsvReader();
        reader.LoadURL("Data/Config/roleAI/roleAI.csv", ',', false, true);

        for (int j = 0; j < reader.getYCount(); ++j)
        {
            int x = 0;
            EventPrototype info = new EventPrototype();

            string event_id = reader.getStr(j, x++);
            // The id is assigned before the blank check, but a skipped row's instance is simply
            // discarded.
            info.id = event_id;

            if (string.IsNullOrEmpty(event_id))
            {
                continue;
            }
            // The second column is stepped over and never read.
            x++;

            int tempvalue = 0;
            // An unparsable cell counts as 1, so an empty logic flag makes the event logical; any
            // integer other than 1 makes it non-logical.
            if (!int.TryParse(reader.getStr(j, x++), out tempvalue))
            {
                tempvalue = 1;
            }
            info.isLogicEvent = tempvalue == 1;

            float tempmaxplaytime = 0;   
            if (!float.TryParse(reader.getStr(j, x++), out tempmaxplaytime))
            {
                tempmaxplaytime = float.MaxValue;
            }
            info.maxPlayTime = tempmaxplaytime; 
            string intervalStr = reader.getStr(j, x++);
            if (string.IsNullOrEmpty(intervalStr))
            {
                info.interval = info.m_minInterval = info.m_maxInterval = -1;
            }
            else
            {
                // Accepts "a" or "a,b". For example, "4,8" gives m_minInterval 4, m_maxInterval 8
                // and interval 4, and the maximum is parsed with the minimum as its second
                // argument.
                string[] arrayConfig = intervalStr.Split(',');

                if (arrayConfig.Length == 1)
                {
                    info.interval = info.m_minInterval = info.m_maxInterval = Csv.Util.FloatParse(arrayConfig[0],-1);
                }
                else if (arrayConfig.Length == 2)
                {
                    info.interval = info.m_minInterval = Csv.Util.FloatParse(arrayConfig[0], -1);
                    info.m_maxInterval = Csv.Util.FloatParse(arrayConfig[1], info.m_minInterval);
                }
                else
                {
                    Debuger.LogError("角色AI冷却时间参数错误：" + intervalStr + ",roleID ; " + info.id);
                    info.interval = info.m_minInterval = info.m_maxInterval = -1;
                }
            }

            string triggerDelayStr = reader.getStr(j, x++);
            
            if (string.IsNullOrEmpty(triggerDelayStr))
            {
                // An empty delay cell copies the interval settings, so the first trigger waits as
                // long as one cooldown.
                info.triggerDelay = info.interval;

                info.m_minDelay = info.m_minInterval;
                info.m_maxDelay = info.m_maxInterval;
            }
            else
            {
                string[] arrayConfig = triggerDelayStr.Split(',');
                if (arrayConfig.Length == 1)
                {
                    float time;
                    // The single-value delay uses float.TryParse directly, giving -1 when the text
                    // is not a number.
                    if (!float.TryParse(arrayConfig[0], out time))
                    {
                        time = -1;
                    }
                    info.triggerDelay = info.m_minDelay = info.m_maxDelay = time;
                }
                else if (arrayConfig.Length == 2)
                {
                    info.triggerDelay = info.m_minDelay = Csv.Util.FloatParse(arrayConfig[0], -1);
                    info.m_maxDelay = Csv.Util.FloatParse(arrayConfig[1], info.m_minDelay);
                }
                else
                {
                    // More than two parts is logged and falls back to the interval settings, the
                    // same as an empty cell.
                    Debuger.LogError("角色AI延时时间参数错误：" + triggerDelayStr + ",roleID ; " + info.id);
                    info.triggerDelay = info.interval;

                    info.m_minDelay = info.m_minInterval;
                    info.m_maxDelay = info.m_maxInterval;
                }
            }

            string tempStr = reader.getStr(j, x++);
            // TryParse writes straight into the field; on failure it leaves 0 there, which the
            // next line replaces with the default.
            if (!int.TryParse(tempStr, out info.rate))
            {
                info.rate = 10000;
            }

            tempStr = reader.getStr(j, x++);
            if(!int.TryParse(tempStr,out info.maxTriggerCnt))
            {
                info.maxTriggerCnt = int.MaxValue;
            }

            tempStr = reader.getStr(j, x++);

            if (!int.TryParse(tempStr, out info.triggerType))
            {
                info.triggerType = 0;
            }

            string conditionid = reader.getStr(j, x++);
            if (conditionid.Length != 0)
            {  
                // A group id that is missing from m_conditions is logged, and TryGetValue leaves
                // conditions null, which the check below replaces with an empty list.
                if(!m_conditions.TryGetValue(conditionid,out info.conditions))
                {
                    Debuger.LogError("ai:" + event_id + " 找不到对应的条件组:" + conditionid);
                }
            }

            if(info.conditions==null)
            {
                info.conditions = new List<RoleAIManage.ConditionPrototype>();
            }
            info.actions = reader.getStr(j, x++);

            if (!m_aiEvents.ContainsKey(event_id))
            {
                m_aiEvents.Add(event_id, new List<RoleAIManage.EventPrototype>());
            }
            m_aiEvents[event_id].Add(info);
        }
    }

    /// <summary>
    /// Returns null without logging for an empty id and logs only for an id that is not in the
    /// table. Callers get the stored list itself, not a copy.
    /// </summary>
    public List<EventPrototype> Get(string id)
    {
        if(string.IsNullOrEmpty(id))
        {
            return null;
        }
        List<EventPrototype> tempEvent;
        if (m_aiEvents.TryGetValue(id,out tempEvent))
        {
            return tempEvent; 
        }
        Debuger.LogError("角色AI表.csv id找不到:" + id);
        return null;
    }

    /// <summary>
    /// Unlike Get, a missing id returns null silently.
    /// </summary>
    public List<ActionPrototype> GetActionPrototype(string id)
    {
        if (string.IsNullOrEmpty(id))
        {
            return null;
        }
        List<ActionPrototype> tempEvent;
        if (!m_actions.TryGetValue(id, out tempEvent))
        {
            return null;
        }               
        return tempEvent;
    }

    /// <summary>
    /// Never returns null: an empty id or an unknown id gives an empty list, and only an unknown id
    /// is logged. Each call builds new action objects.
    /// </summary>
    public List<AIActionBase> GetActionPrototypeGroup(BaseRole role,string id)
    {
        List<AIActionBase> result = new List<AIActionBase>();
        if (string.IsNullOrEmpty(id))
        {
            return result;
        }
        List<ActionPrototype> tempEvent;
        if (m_actions.TryGetValue(id, out tempEvent))
        {
            foreach (var data in tempEvent)
            {
                AIActionBase abase = AIActionFactory.Create(role,data);
                // A prototype is kept only when the factory returns an object and Init accepts the
                // row's parameter string; rejected rows are dropped without logging.
                if (abase!=null && abase.Init(data.m_para))                
                {
                    result.Add(abase);
                }
            }            
            return result;
        }
        Debuger.LogError("角色AI行为表.csv id找不到:" + id);
        return result;
    }
}
