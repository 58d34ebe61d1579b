/*
 * Loads skill-related CSV tables into lookup dictionaries, then hands out prototypes and Skill
 * instances built from them. Each Init method reads its files through a Csv.CsvReader and clears
 * its own dictionary first, and some of them set a completion flag that feeds loadOver.
 * SkillPrototype rows look up event groups and skill inputs through this manager while they are
 * built. So InitSkillEvent and InitSkillInput have to run before InitSkill, or those links come
 * back null with an error logged. Getters return null on an empty or unknown id, and most of them
 * log the miss.
 */
using System.Collections.Generic;
using System.IO;
using System;
using Object = UnityEngine.Object;

public class SkillManager
{
    public bool skillLoadOver = false;
    public bool ufoLoadOver = false;
    private bool skillLevelParaLoadOver = false;
    private bool skillLevelTipLoadOver = false;
    private bool skillLevelCostLoadOver     = false;
    public bool eventLoadOver = false;

    /// <summary>
    /// Keyed by skill id and then by stage, so one id can have several stage variants.
    /// </summary>
    private Dictionary<string, Dictionary<int, SkillPrototype>> skillPrototypes = new Dictionary<string, Dictionary<int, SkillPrototype>>();
    private Dictionary<string, UFOPrototype> ufoPrototypes = new Dictionary<string, UFOPrototype>();
    private Dictionary<string, List<EventPrototype>> m_eventprototypes = new Dictionary<string, List<EventPrototype>>();

    /// <summary>
    /// True only when all six flags are set. InitSkillEvent, InitSkillUFO and InitLevelTip each set
    /// their own flag at the end of a load.
    /// </summary>
    public bool loadOver => skillLoadOver && ufoLoadOver && skillLevelParaLoadOver && skillLevelTipLoadOver && skillLevelCostLoadOver     && eventLoadOver;
    //--------------------------------------------------------
    public const int SKILL_LEVEL_MIN = 0;
    public const int SKILL_CNT = 3;
    public const int SLAVE_CNT = 2;

    //-------------------------------------------
    public Dictionary<string, SkillLevelTipPrototype> levelTip = new Dictionary<string, SkillLevelTipPrototype>();

    // -----------------------------------------------------
    public SkillPrototype GetSkillPrototype(string id, int stage = SkillPrototype.STAGE_DEFAULT)
    {
        if (string.IsNullOrEmpty(id)) return null;
        Dictionary<int, SkillPrototype> dic;
        if (skillPrototypes.TryGetValue(id, out dic))
        {
            SkillPrototype prototype;
            if (dic.TryGetValue(stage, out prototype))
            {
                return prototype;
            }
            else
            {
                Debuger.LogError("no skill id=" + id + " stage=" + stage);
                return null;
            }
        }
        Debuger.LogError("no skill id:" + id);
        return null;
    }

    public UFOPrototype GetUFOPrototype(string id)
    {
        if (string.IsNullOrEmpty(id)) return null;
        if (ufoPrototypes.ContainsKey(id))
            return ufoPrototypes[id];
        Debuger.LogError("no ufoPrototypes id:" + id);
        return null;
    }

    /// <summary>
    /// Keyed by the role model id in the first column of the damage-effects table.
    /// </summary>
    Dictionary<string, DamageInfo> damageEffects = new Dictionary<string, DamageInfo>();
    private Dictionary<string, SkillInputPrototype> skillinputs = new Dictionary<string, SkillInputPrototype>();

    /// <summary>
    /// The check below only covers the id, and a missing stage is logged inside GetSkillPrototype.
    /// TEAM_ACTIVE prototypes get a TeamSkill, whose stop time is kept on the team. m_skillType is
    /// set only for NORMAL and SKILL; other types keep whatever Skill assigns.
    /// </summary>
    public Skill CreateSkill(BaseRole role, string skillPrototypeId, int stage = SkillPrototype.STAGE_DEFAULT)
    {
        if (string.IsNullOrEmpty(skillPrototypeId)) return null;
        if (!skillPrototypes.ContainsKey(skillPrototypeId))
        {
            Debuger.LogError("找不到技能id:" + skillPrototypeId);

            return null;
        }

        Skill skill = null;
        SkillPrototype skillPrototype = GetSkillPrototype(skillPrototypeId,stage);
        if (skillPrototype == null)
        {
            return null;
        }
        if (skillPrototype.jinengType == SkillPrototype.SkillType.TEAM_ACTIVE)
        {
            skill = new TeamSkill(role, skillPrototype);
        }
        else
        {
            skill = new Skill(role, skillPrototype);
        }
        if (skill.skillPrototype.jinengType == SkillPrototype.SkillType.NORMAL)
        {
            skill.m_skillType = Skill.SkillType.NormalAttack;
        }
        else if (skill.skillPrototype.jinengType == SkillPrototype.SkillType.SKILL)
        {
            skill.m_skillType = Skill.SkillType.ActiveSkill;
        }
        return skill;
    }

    /// <summary>
    /// A row whose first column does not parse as an integer leaves prototype.id null and is
    /// dropped here. For a repeated id and stage the first row wins and later ones are logged.
    /// </summary>
    private void InitSkill(Csv.CsvReader reader, int index)
    {
        SkillPrototype prototype = new SkillPrototype(reader, index , this);
        if (!string.IsNullOrEmpty(prototype.id))
            {
                Dictionary<int, SkillPrototype> dic;
                if (!skillPrototypes.TryGetValue(prototype.id, out dic))
                {
                    dic = new Dictionary<int, SkillPrototype>();
                    skillPrototypes.Add(prototype.id, dic);
                }

                if (!dic.ContainsKey(prototype.stage))
                {
                    dic.Add(prototype.stage, prototype);
                }
                else
                {
                    Debuger.LogError("技能表 重复 id = " + prototype.id + " stage=" +prototype.stage);
                }

            }
    }

    public void InitSkill()
    {
        var reader = new Csv.CsvReader();

        reader.LoadURL(@"Data/Config/skill/skillDataRole.csv", ',', false, true);

        // The table is cleared only before the role file. Monster rows are added to the same
        // table, so a monster row reusing a role id and stage is rejected as a duplicate.
        skillPrototypes.Clear();

        for (int i = 0; i < reader.getYCount(); i++)
        {
            InitSkill(reader, i);
        }

        reader.LoadURL(@"Data/Config/skill/skillDataMonster.csv", ',', false, true);
        for (int i = 0; i < reader.getYCount(); i++)
        {
            InitSkill(reader, i);
        }
    }
	public void InitDamageEffect()
	{
		damageEffects.Clear();

		var reader = new Csv.CsvReader();

		reader.LoadURL(@"Data/Config/skill/skillDamageEffects.csv", ',', false, true);
		
		for (int i = 0; i < reader.getYCount(); i++)
		{
			int n = 0;

			string roleModelId = reader.getStr(i, n++);
			string effectName = reader.getStr(i, n++);
			// Splitting an empty cell gives one empty element, which the check below turns into a
			// null buff array.
			string[] buffs = reader.getStr(i, n++).Split(',');

			// A repeated role model id keeps the first row without logging.
			if (!string.IsNullOrEmpty(roleModelId) && !damageEffects.ContainsKey(roleModelId))
			{
                DamageInfo damageInfo = new DamageInfo();
                damageInfo.effectName = effectName;
                if (buffs.Length == 0 || string.IsNullOrEmpty(buffs[0]))
                {
                    damageInfo.buffs = null;
                }
                else
                {
                    damageInfo.buffs = buffs;
                }

                damageEffects.Add(roleModelId, damageInfo);
			}
		}
	}
    public void InitSkillInput()
    {
        skillinputs.Clear();

        var reader = new Csv.CsvReader();

        reader.LoadURL(@"Data/Config/skill/skillinput.csv", ',', false, true);

        for (int i = 0; i < reader.getYCount(); i++)
        {
            // Rows for which Create returns null are skipped, and a repeated id keeps the first
            // prototype.
            SkillInputPrototype prototype = SkillInputPrototype.Create(reader, i,this);
            if (prototype == null)
            {
                continue;
            }
            if (!skillinputs.ContainsKey(prototype.id))
            {
                skillinputs.Add(prototype.id, prototype);
            }
        }
    }

    /// <summary>
    /// Appends the row's event to the list for its group id, creating the list on first use. Row
    /// order within a group holds until the sort in InitSkillEvent.
    /// </summary>
    private void InitEvent(Csv.CsvReader reader, int index)
    {
        List<EventPrototype> list = null;

        EventPrototype eventprototype = new EventPrototype(reader, index);
        if (!m_eventprototypes.TryGetValue(eventprototype.groupId, out list))
        {
            list = new List<EventPrototype>();
            m_eventprototypes.Add(eventprototype.groupId, list);
        }
        list.Add(eventprototype);
    }

    public void InitSkillEvent()
    {
        m_eventprototypes.Clear();

        var reader = new Csv.CsvReader();
        
        reader.LoadURL(@"Data/Config/skill/skillEventDataRole.csv", ',', false, true);

        for (int i = 0; i < reader.getYCount(); i++)
        {
            InitEvent(reader, i);
        }

        reader.LoadURL(@"Data/Config/skill/skillEventDataMonster.csv", ',', false, true);

        for (int i = 0; i < reader.getYCount(); i++)
        {
            InitEvent(reader, i);
        }

        foreach (var kv in m_eventprototypes)
        {
            // Once both files are in, each list's spare capacity is trimmed to its final count and
            // its events are ordered by frame, smallest first.
            kv.Value.Capacity = kv.Value.Count;

            SortEventList(kv.Value);
        }

        eventLoadOver = true;
    }

    public static void SortEventList(List<EventPrototype> list)
    {
        list.Sort(SortEvent);
    }

    //从小到大排序
    static int SortEvent(EventPrototype a, EventPrototype b)
    {
        if (a.frame == b.frame) return 0;
        return a.frame - b.frame;
    }

    public void InitSkillUFO()
    {
        ufoPrototypes.Clear();

        Csv.CsvReader reader = new Csv.CsvReader();

        reader.LoadURL(@"Data/Config/skill/skillUfoDataRole.csv", ',', false, true);

        string ufoId;
        for (int i = 0; i < reader.getYCount(); i++)
        {
            // Each role-file row is guarded, so a failing row is logged with its id and skipped.
            // Monster-file rows below are not guarded, and an exception there leaves ufoLoadOver
            // false.
            try
            {
                ufoId = reader.getStr(i, 0);
                if (string.IsNullOrEmpty(ufoId))
                {
                    continue;
                }
                UFOPrototype prototype = new UFOPrototype(reader, i);
                if (ufoPrototypes.ContainsKey(prototype.id))
                {
                    Debuger.LogError("飞出物id重复 " + prototype.id);
                }
                else
                {
                    ufoPrototypes.Add(prototype.id, prototype);
                }
            }
            catch (Exception e)
            {

                Debuger.LogError(string.Format("InitSkillUFO id:{0} error:{1}!", reader.getStr(i, 0), e.Message));
            }
        }


        reader.LoadURL(@"Data/Config/skill/skillUfoDataMonster.csv", ',', false, true);
        for (int i = 0; i < reader.getYCount(); i++)
        {
            ufoId = reader.getStr(i, 0);
            if (string.IsNullOrEmpty(ufoId))
            {
                continue;
            }
            UFOPrototype prototype = new UFOPrototype(reader, i);
            if (ufoPrototypes.ContainsKey(prototype.id))
            {
                Debuger.LogError("飞出物id重复 " + prototype.id);
            }
            else
            {
                ufoPrototypes.Add(prototype.id, prototype);
            }
        }
        ufoLoadOver = true;
    }

	public void InitLevelTip()
	{
		levelTip.Clear();
		Csv.CsvReader reader = new Csv.CsvReader();
        reader.LoadURL(@"Data/Config/skill/skillLevelTipData.csv", ',', false, true);
		for (int i = 0; i < reader.getYCount(); i++)
		{
			SkillLevelTipPrototype prototype = new SkillLevelTipPrototype(reader, i);
			// Dictionary.Add throws on a repeated skill id, which ends the load before
			// skillLevelTipLoadOver is set.
			levelTip.Add(prototype.skillid, prototype);
		}
        skillLevelTipLoadOver = true;
	}

    public void PrintLoadState()
    {
        if (!skillLoadOver)
        {
        }

        if (!ufoLoadOver)
        {
        }

        if (!eventLoadOver)
        {
        }
    } 

    public List<EventPrototype> GetEventGroup(string groupid)
    {
        // Returns the shared list itself, already sorted by frame. SkillPrototype copies its
        // entries into its own list rather than keeping this one.
        if (string.IsNullOrEmpty(groupid)) return null;
        List<EventPrototype> eventlist = null;
        if (m_eventprototypes.TryGetValue(groupid, out eventlist))
        {
            return eventlist;
        }
        Debuger.LogError("没有事件组 id:" + groupid);
        return null;
    }

    public SkillInputPrototype GetSkillInput(string id)
    {
        if (string.IsNullOrEmpty(id)) return null;
        SkillInputPrototype prototype;
        if (skillinputs.TryGetValue(id, out prototype))
        {
            return prototype;
        }
        Debuger.LogError("没有技能操作 id:" + id);
        return null;
    }

    /// <summary>
    /// Unlike the other getters, this one logs nothing on a miss and has no empty-id check.
    /// </summary>
    public SkillLevelTipPrototype GetSkillLevelTip(string skillid)
    {
        SkillLevelTipPrototype prototype = null;
        if (!levelTip.TryGetValue(skillid, out prototype))
        {
            return null;
        }
        return prototype;
    }

    /// <summary>
    /// Accepts 0 up to, but not including, Const.MAX_ROLE_LEVEL.
    /// </summary>
    public static bool IsLeveRight(int level)
    {
        return level >= SKILL_LEVEL_MIN && level < Const.MAX_ROLE_LEVEL;
    }

	/// <summary>
	/// The id is the role model id used as the key in InitDamageEffect.
	/// </summary>
	public DamageInfo GetDamageEffect(string id)
	{
		if (string.IsNullOrEmpty(id)) return null;
		DamageInfo info;
		if (damageEffects.TryGetValue(id, out info))
		{
			return info;
		}
		Debuger.LogError("找不到受伤特效 id=" + id);
		return null;
	}

    /// <summary>
    /// buffs is null when the table cell was empty; otherwise it holds the comma-separated names.
    /// </summary>
    public class DamageInfo
    {
        public string effectName;
        public string[] buffs;
    }

    public class LevelUpCost
    {
        public int skillPoint;
        public int goldPoint;
    }
}
