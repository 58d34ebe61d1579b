/*
 * Keeps one role's skill levels keyed by skill id, using each skill's position in the role
 * prototype's activeSkills list as its slot index. Prototypes are always fetched from the skill
 * manager at level 1, so config data comes from level 1 while the levels themselves live in
 * SkillInfo. The level setters all pass through ImplSetSkillLevel. It creates missing entries,
 * validates and stores the level, and, once the role's skill implementation exists, refreshes that
 * slot and rebuilds the role's buffs.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;

public class RoleDataSkill
{
	private RoleData m_roledata = null;	
    //技能信息
    public Dictionary<string,SkillInfo> skillInfos = new Dictionary<string, SkillInfo>();
	
	public RoleDataSkill(RoleData roledata)
	{
		m_roledata = roledata;
	}
	
	/// <summary>
	/// Adds a level-1 entry for each active skill the manager knows. Dictionary.Add throws on an
	/// existing id, so skillInfos must not already hold these ids.
	/// </summary>
	public void InitSkillFromXml()
    {
		if(m_roledata.m_rolePrototype == null)
		{
			return;	
		}
		
		for(int i=0;i<m_roledata.m_rolePrototype.activeSkills.Count;i++)
		{
			SkillPrototype skill = MainThread.instance.skillManager.GetSkillPrototype(m_roledata.m_rolePrototype.activeSkills[i],1);
			if(skill!=null)
			{
                skillInfos.Add(skill.id, new SkillInfo(skill.id, i, 1));
			}
		}
	}
	
	/// <summary>
    /// 初始化技能等级，不再从配置表中读取，只规定技能1为1级，其他为0级
	/// </summary>
	public void InitSkillLevel(bool onlyOneSkill)
	{
        for (int i = 0; i < m_roledata.m_rolePrototype.activeSkills.Count; ++i)
		{
			SkillPrototype skill = MainThread.instance.skillManager.GetSkillPrototype(m_roledata.m_rolePrototype.activeSkills[i],1);
            // With onlyOneSkill, slot 0 gets level 1 and every later slot gets 0; otherwise every
            // slot gets 1.
            int value = 1;
            if (onlyOneSkill && i > 0)
            {
                value = 0;
            }
			if(skill!=null)
			{
                ImplSetSkillLevel(skill.id, value);
			}			
		}
	}
	
	/// <summary>
	/// For example, "a:2|b" sets a to 2 and b to 1. "a:x" sets 0, because int.TryParse writes 0 on
	/// failure. An empty segment gives an empty id, which ImplSetSkillLevel ignores.
	/// </summary>
	public void InitSkillLevelByStr(string levelStr)
	{
        if (string.IsNullOrEmpty(levelStr))
        {
            return;
        }
        //格式 a:2|a:3|a:4	
        string[] SKillNameAndLevels = levelStr.Split('|');
        foreach (string val in SKillNameAndLevels)
        {
            string[] SkillInfo = val.Split(':');
            string skillid = SkillInfo[0];
            int skilllevel = 1;
            if (SkillInfo.Length == 2)
            {
                int.TryParse(SkillInfo[1], out skilllevel);
            }
            ImplSetSkillLevel(skillid, skilllevel);
        }
	}
	
    /// <summary>
    /// 获取技能Index
    /// </summary>
    public int GetSkillIndexByName(string name)
    {
        if (m_roledata.m_rolePrototype == null)
            return -1;

		for(int i=0;i<m_roledata.m_rolePrototype.activeSkills.Count;i++)
		{
            if (m_roledata.m_rolePrototype.activeSkills[i] == name)
            {
				return i;	
			}
		}
		return -1;
    }
	
	/// <summary>
	/// 获取技能图标
	/// </summary>
	public string GetSkillIcon(int id)
	{
        SkillPrototype skill = GetSkillPrototype(id);
        if (skill != null)
        {
            return skill.icon;
        }

		return null;
	}
	
    public string GetSkillId(int id)
    {
        SkillPrototype skill = GetSkillPrototype(id);
        if (skill != null)
        {
            return skill.id;
        }
        return null;
    }

    /// <summary>
    /// id is a slot index, not a skill id. Past the end of the list, or with no prototype, the
    /// result is null, and GetSkillIcon and GetSkillId then return null too.
    /// </summary>
    public SkillPrototype GetSkillPrototype(int id)
    {
        if (m_roledata.m_rolePrototype == null || id >= m_roledata.m_rolePrototype.activeSkills.Count)
        {
            return null;
        }
		//数据表为主,取第1级
        SkillPrototype skill = MainThread.instance.skillManager.GetSkillPrototype(m_roledata.m_rolePrototype.activeSkills[id], 1);
        return skill;
    }

	/// <summary>
	/// 获取技能数量
	/// </summary>
	public int GetSkillCnt()
	{
        if (m_roledata.m_rolePrototype == null)
        {
            return 0;
        }

        return m_roledata.m_rolePrototype.activeSkills.Count;
	}

    /// <summary>
    /// 设置某技能等级
    /// 技能等级是小于RoleData里的那个等级的
    /// 技能等级会影响具体某个技能特征的数值
    /// </summary>
	public void ImplSetSkillLevel(string skillid, int level)
	{
        if (string.IsNullOrEmpty(skillid))
        {
            return;
        }
        // The entry is created at level 1 before the level is validated, so a rejected level still
        // leaves a new skill at 1.
        if (!skillInfos.ContainsKey(skillid))
        {
            skillInfos.Add(skillid, new SkillInfo(skillid, GetSkillIndexByName(skillid), 1));
        }
		// Out-of-range levels are logged and the stored level is kept.
		if(SkillManager.IsLeveRight(level) == true && level <= Const.MAX_ROLE_LEVEL)
		{
            SkillInfo skillVal = null;
            if (skillInfos.TryGetValue(skillid, out skillVal))
            {
                if (skillVal != null)
                {
                    skillVal.RefreshSkillLevel(level);
                }
            }
            else
            {
                Debuger.LogError("找不到对应的技能 " + skillid);
            }
		}
		else
		{
            Debuger.LogError("设置等级出错 skillid=" + skillid + " level=" + level);
		}

        //role可能还没赋值
        if (m_roledata != null && m_roledata.role != null && m_roledata.role.skillAgent != null && m_roledata.role.skillAgent.skillImpl != null)
        {
			int id = GetSkillIndexByName(skillid);
			if(id != -1)
			{
				//刷新技能实现
                m_roledata.role.skillAgent.skillImpl.RefreshSkillLevel(id);
			}
            //刷新Buff，技能等级会影响Buff的数值
            BaseRoleAddBuff.InitBuff(m_roledata.role);
        }
	}

    /// <summary>
    /// 获取某技能等级
    /// </summary>
    public int GetSkillLevel(string skillid)
    {
        // Unknown ids report 1, the same default that new entries get.
        if (skillInfos.ContainsKey(skillid))
        {
            return (int)skillInfos[skillid].m_level;
        }
        return 1;
    }

    /// <summary>
    /// For example, a slot set to 0 by InitSkillLevel displays as 1.
    /// </summary>
    public static int GetSkillLevelForShow(int lv)
    {
        if (lv <= 0)
             return 1;
        else
            return lv;
    }
    
    public class SkillInfo
    {
        public string m_skillid;
        public ObscuredInt m_level;
        public int m_id;
        public float m_capacityRate = 0;
        public List<SkillLevelEventPrototypeNew.DataInClass> m_unlockExtra = new List<SkillLevelEventPrototypeNew.DataInClass>();
        public SkillInfo(string skillid, int id, int level)
        {
            m_skillid = skillid;
            m_id = id;
            RefreshSkillLevel(level);
        }

        /// <summary>
        /// The level is stored before the lookup, so a skill with no level-event table keeps its
        /// old rate and unlock list. With rows for levels 1, 3 and 5 and a level of 4, the rate
        /// becomes 0 because there is no row for 4, and the list holds rows 1 and 3.
        /// </summary>
        public void RefreshSkillLevel(int level)
        {
            m_level = level;
            Dictionary<int, SkillLevelEventPrototypeNew.DataInClass> data = SkillLevelEventPrototypeNew.Get(m_skillid);
            if (data == null)
            {
                return;
            }
            m_capacityRate = 0;
            SkillLevelEventPrototypeNew.DataInClass tdata;
            if (data.TryGetValue(level, out tdata))
            {
                m_capacityRate = tdata.capacityfix;
            }
            else
            {
                m_capacityRate = 0;
            }
            // The list is rebuilt each time, so lowering the level also drops extras.
            m_unlockExtra.Clear();
            foreach (SkillLevelEventPrototypeNew.DataInClass val in data.Values)
            {
                if (val.level <= level && !m_unlockExtra.Contains(val))
                {
                    m_unlockExtra.Add(val);
                }
            }
        }
    }
}
