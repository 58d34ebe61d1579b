/*
 * Holds one buff definition read from a single CSV row, taking the columns in a fixed order
 * through a rising column index. It turns millisecond duration, interval and cooldown into
 * seconds, maps special negative durations to destroy types, and reads the skill scope as an
 * all-skills flag or an id list. It also reads a stack limit and the role categories the buff
 * skips. Other code queries it through buffType, which is resolved lazily from the manager, and
 * through IsHasSkill, IsCanTriger and GetParaOriginal.
 */
using System;
using System.Collections.Generic;
using Csv;
using CodeStage.AntiCheat.ObscuredTypes;

public class BuffPrototype
{
	/// <summary>
	/// Chosen from the duration column: -1 gives NoStop, -2 gives BySkill and any other number
	/// gives ByTime.
	/// </summary>
	public enum DestroyType
	{
		ByTime = 0, //default
		BySkill,
		NoStop
	};

	public string id = string.Empty;
    public string name = string.Empty;
	public string explain = string.Empty;
	public string type = string.Empty;
    public string flagTypeName = string.Empty;//所属免疫标志类型
    public string[] effectIDs;
	//字符串，0无，然后是非零整数
    private ObscuredString param = string.Empty;
	//单位是秒
	public ObscuredFloat m_timeLen = 0;//单位秒 =0表示常驻，=-1表示永久
	//单位是秒
	public ObscuredFloat interval = 0;
	
	//列表中存放技能id
	private List<string> skillIdList;
	public bool isAllSkill;
	public DestroyType destroyType;
	
	public bool hasCDTime;
	public ObscuredFloat cdTime = 0;//单位秒

	public int priority = 100;//同种优先级不同状态的优先级
	//下一个触发状态id
	public string nextBuffId = string.Empty;

	public bool hasSpecailHandling;
	//双状态特殊处理类型
	public string specailHandingType = string.Empty;
	//双状态特殊处理判定标签
	public string specailHandingLabel = string.Empty;
	//状态特殊参数
	public string specailHandingPara = string.Empty;

	//叠加参数
	public int maxStackCnt = 1; //-1 :infinit
	
	public List<RoleManager.RoleCategory> noEffectType = new List<RoleManager.RoleCategory>();

	private BuffTypeDefine m_buffType;

    //状态属性
    public ComAttribute attribute = new ComAttribute();

    /// <summary>
    /// Resolved on first access and cached; a missing type is logged once and replaced by an empty
    /// BuffTypeDefine that stays cached. InitBuffTypeData therefore has to run before the first
    /// read.
    /// </summary>
    public BuffTypeDefine buffType
    {
        get
        {
            if (m_buffType == null)
            {
                m_buffType = MainThread.instance.buffManager.GetBuffType(type);
                if (m_buffType == null)
                {
                    Debuger.LogError(" get buff error:" + type);
                    m_buffType = new BuffTypeDefine();
                }
            }
            return m_buffType;
        }
    }


	public BuffPrototype(CsvReader reader, int i)
	{
        // Each read advances the column, so the table's column order must match the order of reads
        // below.
        int ci = 0;

		id = reader.getStr(i, ci++);
		name = reader.getStr(i, ci++);
		explain = reader.getStr(i, ci++);
		type = reader.getStr(i, ci++);
        flagTypeName = reader.getStr(i, ci++);
        param = reader.getStr(i, ci++);
		string duration = reader.getStr(i, ci++);
		string needChangeBuffId = reader.getStr(i, ci++);
		if (needChangeBuffId != String.Empty)
		{
			nextBuffId = needChangeBuffId;
		}
		string time = reader.getStr(i, ci++);
		if (!String.IsNullOrEmpty(time))
		{
			float fval;
			if (Single.TryParse(time, out fval))
			{
				// Example: 5000 gives ByTime with 5 seconds, and -3 gives ByTime with
				// Single.MaxValue. For -1 and -2 m_timeLen stays 0 and the mode is carried by
				// destroyType alone.
				if (fval == -1)
				{
					destroyType = DestroyType.NoStop;
				} else if (fval == -2){
					destroyType = DestroyType.BySkill;
				} else if (fval == -3){
					//免疫主线状态，表中配置为-3时也代表永久
					destroyType = DestroyType.ByTime;
					m_timeLen = Single.MaxValue;//永久
				}else
				{
					destroyType = DestroyType.ByTime;
					m_timeLen = fval / 1000f;
				}
			}
			else
			{
				Debuger.LogError("skill.xlsx内状态表配置出错,持续时间列,ID:" + id);
			}
		} else
		{
			Debuger.LogError("状态持续时间不能为空，状态id:" + id);
		}
		
		string intervalStr = reader.getStr(i, ci++);
		if (intervalStr != String.Empty)
		{
			float gap;
			if (Single.TryParse(intervalStr, out gap))
			{
				// Example: 500 ms becomes an interval of 0.5 seconds.
				gap = gap / 1000f; //毫秒->秒
				interval = gap;
			}
			else
			{
				Debuger.LogError("skill.xlsx内状态表配置出错,时间间隔列,ID:" + id);
			}
		}
		
		string sCDTime = reader.getStr(i, ci++);
		hasCDTime = false;
		if (!String.IsNullOrEmpty(sCDTime))
		{
			float cdTimeLen = 0;
			if (Single.TryParse(sCDTime, out cdTimeLen))
			{
				// Only positive cooldowns count. A NoStop buff logs instead and keeps hasCDTime
				// false even though cdTime is set, which is why the duration column must be parsed
				// before this one.
				if (cdTimeLen > 0)
				{
					cdTime = cdTimeLen / 1000f; //毫秒->秒
					if (destroyType == DestroyType.NoStop)
					{
						Debuger.LogError("skill.xlsx内状态表配置出错,永久状态不能带有冷却时间,ID:" + id);
					}else {
						hasCDTime = true;
					}
				}
			}
			else
			{
				Debuger.LogError("skill.xlsx状态表的冷却时间配置出错,状态ID:" + id);
			}
		}


		//读取作用对象，填"-1"表示全部技能，否则为逗号分隔的技能id
		string scopeSkill = reader.getStr(i, ci++);
        // An empty scope logs and matches no skills. "-1" matches all skills, and "101,,102"
        // yields the list [101, 102] with its capacity trimmed to the count.
        if (string.IsNullOrEmpty(scopeSkill))
        {
            isAllSkill = false;
            skillIdList = null;
            Debuger.LogError("对特定技能有效，可以选择填-1，但参数不能为空，状态id:" + id);
        }
        else if (scopeSkill == "-1")
        {
            isAllSkill = true;
            skillIdList = null;
        }
        else
        {
            isAllSkill = false;
            //分割技能字符串列表
            string[] scopes = scopeSkill.Split(new char[] { ',' });
            skillIdList = new List<string>(scopes.Length);
            foreach (var s in scopes)
            {
                if (string.IsNullOrEmpty(s))
                    continue;

                skillIdList.Add(s);
            }
            skillIdList.Capacity = skillIdList.Count;
        }


        //优先级
        string prio = reader.getStr(i, ci++);
		if (prio != string.Empty)
		{
			// If parsing fails, TryParse leaves priority at 0, not the default 100.
			if	(Int32.TryParse(prio, out priority) == false)
			{
				Debuger.LogError("skill.xlsx内状态表配置出错,同类状态优先级列,ID:" + id);
			}
		}

        string effect = reader.getStr(i, ci++);
        effectIDs = null;
        if (!string.IsNullOrEmpty(effect))
        {
            // Split keeps empty items, so "a,,b" yields an empty id in the middle.
            effectIDs = effect.Split(',');
        }
        
        
        //双状态特殊处理
        hasSpecailHandling = false;
        string special = reader.getStr(i, ci++);
        if (!string.IsNullOrEmpty(special))
        {
            hasSpecailHandling = true;
            string[] spStr = special.Split('|');
            // The expected form is "type|label|para". Any other part count still sets
            // hasSpecailHandling to true and leaves the three strings empty.
            if (spStr.Length == 3)
            {
                specailHandingType = spStr[0];
                specailHandingLabel = spStr[1];
                specailHandingPara = spStr[2];
            }
            else
            {
                Debuger.LogError("状态特殊处理参数出错，状态id:" + id);
            }
            

        }


        //叠加处理
        string stackStr = reader.getStr(i, ci++);
        // An empty cell gives 1 and "-1" gives int.MaxValue; a non-numeric value is logged and
        // falls back to 1.
        if (string.IsNullOrEmpty(stackStr))
        {
            maxStackCnt = 1;
        }
        else if (stackStr == "-1")
        {
            maxStackCnt = int.MaxValue;
        }
        else if (!int.TryParse(stackStr, out maxStackCnt))
        {
            Debuger.LogError("状态最大叠加层数解析错误，已默认为1层，状态id:" + id);
            maxStackCnt = 1;
        }

		//读取影响角色类型
		string[] noEffectTypeString = reader.getStr(i,ci++).Split(new char[]{','});
		// Non-numeric items are skipped, and numbers are cast to RoleCategory as they are.
		foreach (var type in noEffectTypeString) {
			Int32 value;
			if (Int32.TryParse(type, out value))
			{
				noEffectType.Add((RoleManager.RoleCategory)value);
			}
		}
		
	}

    /// <summary>
    /// True when the buff covers all skills or lists at least one skill id.
    /// </summary>
    public bool HasSkillList()
    {
        if (isAllSkill) return true;
        if (skillIdList != null && skillIdList.Count > 0)
            return true;

        return false;
    }

    /// <summary>
    /// 是否有影响技能
    /// </summary>
    /// <param name="skill"></param>
    /// <returns></returns>
    public bool IsHasSkill(Skill skill)
    {
        // A null skill counts as covered. An empty or missing list without the all-skills flag
        // covers nothing.
        if (skill == null || isAllSkill)
            return true;

        if (skillIdList != null && skillIdList.Count > 0)
        {
            return skillIdList.Contains(skill.prototypeId);
        }
        return false;
    }
    /// <summary>
    /// 是否可作用于对应目标
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public bool IsCanTriger(RolePrototype type)
    {
        // False when the role's category is among those read from the last column.
        return !noEffectType.Contains(type.category);
    }

    public string GetParaOriginal()
    {
        return param;
    }
}
