/*
 * Shortens the running cooldown of skills on the target, either by seconds or by a percentage of
 * each skill's CD. param is "selector|amount". A selector of 0 picks the skill that owns this
 * event, -1 picks every target skill, and anything else is read as a comma list of skill names.
 */
using System.Collections.Generic;
using UnityEngine;

public class MinusSkillCDEvent : BaseEvent
{
	public const string NAME = "减少冷却";
	
	public override bool effectImpl(BaseRole source, BaseRole target, string param, Vector3 point)
	{
		if( target == null || target.transform == null )
			return false;

        int day;
        string[] names = null;
        float time;
        string[] strarr = param.Split('|');
        if (strarr.Length < 2)
        {
            LogEventError(string.Empty); return false;
        }
        // A non-numeric selector such as "a,b" fails to parse and takes a value other than 0 or
        // -1, so it is split into names. A numeric selector other than 0 or -1 is also split and
        // looked up as a name.
        if (!int.TryParse(strarr[0], out day))
            day = 10086;
		
		if(day != 0 && day != -1)
			names = strarr[0].Split(',');

        bool isPercentTime = false;
        // "50%" becomes 0.5, and each skill then loses half of its own CD, so the amount scales
        // with that skill.
        if (strarr[1].EndsWith("%"))
        {
            isPercentTime = true;
            strarr[1] = strarr[1].Substring(0, strarr[1].Length-1);
            if (!float.TryParse(strarr[1], out time))
            { LogEventError(string.Empty); return false; }

            time /= 100f;
        }
        else if (!float.TryParse(strarr[1], out time))
        { LogEventError(string.Empty); return false; }

		Skill curSkill = GetEventSkill();
		
		List<Skill> skills = new List<Skill>();
		if(day == 0)
		{
			if(curSkill != null)
				skills.Add(curSkill);
		}else if(day == -1)
		{
			skills.AddRange(target.skillAgent.skillImpl.skills);
		}else
		{
			foreach(string name in names)
			{
				if(string.IsNullOrEmpty(name)) continue;
				
				Skill skill = target.skillAgent.skillImpl.GetSkillByName(name);
				if(skill == null) continue;
				
				skills.Add(skill);
			}
		}
		
		foreach(Skill skill in skills)
		{
            if (isPercentTime)
            {
                // 随着技能等级而变的
                skill.MinusSkillPlayingCD(skill.CD * time);
            }
            else
            {
                skill.MinusSkillPlayingCD(time);
            }
		}
		
		return true;
	}
}
