/*
 * Loads module-unlock rows from a CSV into a static dictionary keyed by the id string, and answers
 * lookups against it. Init must run before any query, because every other method reads
 * s_moduleOpenDict. Init clears the dictionary first, so calling it again reloads the data rather
 * than appending to it. ModulePrototype holds one row and decides unlocking itself:
 * IsConditionReach checks live summoner data, while IsGuideOpen compares against a value the
 * caller passes in.
 */
using UnityEngine;
using System.Collections.Generic;
using Csv;

public class GameModuleConfig 
{ 
    /// <summary>
    /// Filled only by Init. Keys are the raw id text from the first CSV column, so "7" and "07" are
    /// separate keys even though both parse to m_idNum 7.
    /// </summary>
    public static Dictionary<string, ModulePrototype> s_moduleOpenDict = new Dictionary<string, ModulePrototype>();
    public enum ModuleCondition { Level = 1, Function = 2 } // ModulePrototype.m_condition: 1 summoner level, 2 a task done (opened through the guide)

    public static bool GetModulePrototype( string moduleId, out ModulePrototype prototype )
    {
        ModulePrototype proto;

        if ( s_moduleOpenDict.TryGetValue( moduleId, out proto ) )
        {
            prototype = proto;
            return true;
        }

        prototype = null;
        return false;
    }

    /// <summary>
    /// Collects every loaded module whose m_defaultState is 1. The order follows dictionary
    /// enumeration, which is not guaranteed to match the CSV row order.
    /// </summary>
    public static List<ModulePrototype> GetAllGuideOpenModules()
    {
        List<ModulePrototype> list = new List<ModulePrototype>();
        foreach ( KeyValuePair<string, ModulePrototype> pair in s_moduleOpenDict )
        {
            if ( pair.Value.m_defaultState == 1 )
            {
                list.Add( pair.Value );
            }
        }
        return list;
    }

    public static bool IsClosedModule( string moduleId )
    {
        ModulePrototype proto;
        if ( s_moduleOpenDict.TryGetValue( moduleId, out proto ) && proto.m_condition == -1 )
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// An id with no loaded row counts as reached, so an unknown module id is not blocked here.
    /// </summary>
    public static bool IsModuleConditionReach( string moduleId )
    {
        ModulePrototype proto;
        if ( s_moduleOpenDict.TryGetValue( moduleId, out proto ) )
        {
            return proto.IsConditionReach();
        }

        return true;
    }

    /// <summary>
    /// Returns false only for a loaded module with m_defaultState 1. Any other module, including an
    /// unknown id, reports true.
    /// </summary>
    public static bool IsGuideOpenedModule( string moduleId )
    {
        ModulePrototype proto;
        if ( s_moduleOpenDict.TryGetValue( moduleId, out proto ) && proto.m_defaultState == 1 )
        {
            return false;
        }

        return true;
    }

    public static void Init()
    {
        s_moduleOpenDict.Clear();

        CsvReader csvReader = new CsvReader();
        csvReader.LoadURL("Data/Config/story/moduleOpen.csv", ',', false, true);
        // i is the column cursor. Each read below takes i++, so the fields come in a fixed column
        // order: id, name, default state, type, condition, condition parameter, root id, icon,
        // word, sound, not-open tip.
        int i = 0;
        string id = string.Empty;
        for ( int t = 0; t < csvReader.getYCount(); t++ )
        {
            i = 0;
            id = csvReader.getStr(t, i++);

            if (string.IsNullOrEmpty(id) )
            {
                Debuger.LogError( "存在模块编号为空！" );
                continue;
            }

            // The duplicate check runs before parsing, so a later row with the same id text is
            // logged and dropped, and the first row wins.
            if ( s_moduleOpenDict.ContainsKey( id ) )
            {
                Debuger.LogError( "重复模块编号，id=" + id );
                continue;
            }

            ModulePrototype proto = new ModulePrototype();
            proto.m_id = id;
            // A row whose id does not parse falls back to -1 and is dropped without a log. An id
            // written as "-1" is dropped the same way.
            proto.m_idNum = Csv.Util.IntParse(id, -1);
            if ( proto.m_idNum == -1)
            {
                continue;
            }
            proto.m_name = csvReader.getStr( t, i++ );
            if ( string.IsNullOrEmpty( proto.m_name ) )
            {
                Debuger.LogError( "模块开启的名称为空，模块id:" + id );
                continue;
            }
            proto.m_defaultState = csvReader.getInt( t, i++, 0 );
            proto.m_type = csvReader.getInt( t, i++, 0 );
            // A missing condition defaults to -1, which IsClosedModule and IsConditionReach both
            // treat as closed.
            proto.m_condition = csvReader.getInt( t, i++, -1 );
            proto.m_conditionParam = csvReader.getStr( t, i++ );
            proto.m_rootModuleId = csvReader.getInt( t, i++, -1 );
            // When the root column yields -1, the module becomes its own root. For example, id
            // "105" with an empty root gets m_rootModuleId 105, and UIModuleOpen then lays it out
            // as a root module.
            if ( proto.m_rootModuleId == -1 )
            {
                proto.m_rootModuleId = proto.m_idNum;
            }
            proto.m_icon = csvReader.getStr( t, i++ );
            proto.m_word = csvReader.getStr( t, i++ );
            proto.m_sndId = csvReader.getStr( t, i++ );
            proto.m_noOpenTip = csvReader.getStr( t, i++ );
            
            s_moduleOpenDict.Add( id, proto );
        }
    }
}

public class ModulePrototype
{
    public string m_num;
    public string m_id;                 //模块编号
    public int m_idNum;                 // id整形格式
    public string m_name;               //名称
    public int m_defaultState;          //默认显示状态 0表示不引导开启，1表示引导开放
    public int m_type;                  //开启类型 0 战斗Level开启，1召唤师等级开启，2任务完成开启
    public int m_condition;             //开启条件 -1停用，0表示战斗Level完成，1表示召唤师等级，2表示任务完成,3表示直接开启
    public string m_conditionParam;     //开启条件的参数
    public int m_rootModuleId;          //根模块编号
    public string m_icon;               // 图标
    public string m_word;               // 显示文本
    public string m_sndId;              // 播放音效
    public string m_noOpenTip;          // 模块未开启的提示

    public ModulePrototype()
    {
    }

    /// <summary>
    /// Checks live game state. Condition 3 always passes and -1 always fails. Condition 1 compares
    /// m_conditionParam with the summoner level, and 0 compares it with the current battle level
    /// node parsed as an integer. Any other value, including 2, falls through to false. For
    /// example, param "10" passes at level 10 or above, while an unparsable param logs an error and
    /// fails.
    /// </summary>
    public bool IsConditionReach()
    {
		switch (m_condition)
		{
		case -1:
			return false;
		case 3:
			return true;
		case 1:
			{
				int level = (int)GameData.instance.summoner.level;
				int param = int.MaxValue;
				if (int.TryParse(m_conditionParam, out param))
				{
					if (param <= level)
					{
						return true;
					}
				}
				else
				{
					Debuger.LogError("解析系统模块开启条件参数出错，id=" + m_id + ", param=" + m_conditionParam);
				}
			}
			break;
		case 0:
				{
					string level = GameData.instance.summoner.battleRecord.GetCurrentLevelNode(true);
					int lv = 0;
					int param = int.MaxValue;
					if (int.TryParse(level, out lv) && int.TryParse(m_conditionParam, out param))
					{
						if (param <= lv)
						{
							return true;
						}
					}
					else
					{
						Debuger.LogError("解析系统模块开启条件参数出错，id=" + m_id + ", param=" + m_conditionParam);
					}
				}
			break;
		}

		return false;
    }

	/// <summary>
	/// Unlike IsConditionReach, this tests a value supplied by the caller, and only for modules
	/// with m_defaultState 1. Condition 1 compares numerically, so param "12" meets a condition
	/// parameter of "10". Conditions 0 and 2 need an exact string match, so "012" does not match
	/// "12".
	/// </summary>
	public bool IsGuideOpen(string param)
	{
		if(m_defaultState == 1)
		{
			switch (m_condition)
			{
			case 1:	
				{
				int value = -1;
				int paramValue = int.MaxValue;
				if (int.TryParse(param, out value) && int.TryParse(m_conditionParam, out paramValue))
				{
					if (paramValue <= value)
					{
						return true;
					}
				}
				else
				{
					Debuger.LogError("解析系统模块开启条件参数出错，id=" + m_id + ", param=" + m_conditionParam);
				}
				}
				break;
			case 0:
			case 2:
				if (param == m_conditionParam)
				{
					return true;
				}
				break;
			}
		}

		return false;
	}
}
