/*
 * Summons one or more copies of a role prototype for the event's source. effectImpl parses a '|'
 * separated parameter list into a CreateSummonFollowCxt and creates a SummonFollow or a plain
 * Summon for each copy. It registers LoadEndAddSummonBuffs to run when each summon finishes
 * loading. That callback adds wings and copies the master's forever buffs and the skill-specific
 * summon buffs onto the new role.
 */
using System;
using System.Collections.Generic;
public class CallEvent : BaseEvent
{
    public const string NAME = "召唤角色";

    public CallEvent()
    {

    }

    public override bool effectImpl(BaseRole source, BaseRole target, string param, UnityEngine.Vector3 point)
    {
        string[] p = param.Split('|');
        // Only the prototype id, lifetime and born-position flag are required; every later field
        // is optional and read by position.
        if (p.Length < 3)
        {
            LogEventError("参数个数不对");
            return false;
        }

        CreateSummonFollowCxt ctx = new CreateSummonFollowCxt();

        int i = 0;
        bool useSummonCallPos = true;
        int addProp = -1;
        int copyNum = 1;
        bool useMasterBuffs = true;

        // Defaults for the optional fields, used whenever the parameter list is too short to reach
        // them.
        ctx.lifeTime = 0;
        ctx.playDeadAni = false;
        ctx.maxfollowRange = 0;
        ctx.minfollowRange = 0;
        ctx.uiId = -1;
        ctx.uiSkillId = null;
        ctx.offsetDis = 0;
        ctx.offsetAngle = 0;
        ctx.isCopy = false;
        ctx.firstSkill = null;
        ctx.offsetBornDis = 0;
        ctx.offsetBornAngle = 0;
        ctx.master = source;
        ctx.prototype = RolePrototype.Get(p[0]);
        if (ctx.prototype == null)
        {
            LogEventError("CallEvent effectImpl!");
            return false;
        }
        if (!float.TryParse(p[1], out ctx.lifeTime))
        {
            LogEventError(string.Empty);
            return false;
        }
        if (!int.TryParse(p[2], out i))
        {
            LogEventError(string.Empty);
            return false;
        }
        // 1 places the summon at the skill's target point when a skill is available; any other
        // value uses the prototype's born offset relative to the source.
        useSummonCallPos = (i == 1);



        Skill masterSkill = GetEventSkill();

        if (masterSkill != null && useSummonCallPos)
        {
            ctx.bornPos = masterSkill.m_skillPoint;
        }
        else
        {
            ctx.bornPos = source.transform.TransformPoint(ctx.prototype.bornPos);
        }
        if (p.Length >= 4)
        {
            // Text after a '%' is ignored, so '50%' and '50' both give 50.
            string[] percentParts = p[3].Split('%');
            if (!int.TryParse(percentParts[0], out addProp))
            {
                LogEventError(string.Empty);
                return false;
            }
        }
        // A percentage scales a clone of the source's final attributes, e.g. 50 multiplies them by
        // 0.5, while -1 leaves ctx.attri untouched.
        if (addProp != -1)
        {
            ctx.attri = source.m_attriAgent.RoleAttributeFinalClone(true);
            ctx.attri.MultiplyValue(addProp / 100f);
        }
        ctx.percent = addProp;
        if (p.Length >= 5)
        {
            if (!int.TryParse(p[4], out copyNum))
            {
                LogEventError(string.Empty);
                return false;
            }
        }

        if (p.Length >= 6)
        {
            if (!int.TryParse(p[5], out i))
            {
                LogEventError(string.Empty);
                return false;
            }
            // This flag only decides whether each summon's m_hartred field of view is set to 0; it
            // is separate from use_master_buffs below.
            useMasterBuffs = (i == 1);
        }
        // The ranges are read only as a pair, so a list with seven parts ignores the seventh.
        if (p.Length >= 8)
        {
            if (!float.TryParse(p[6], out ctx.maxfollowRange) || !float.TryParse(p[7], out ctx.minfollowRange))
            {
                LogEventError(string.Empty);
                return false;
            }
        }
        if (p.Length >= 10)
        {
            ctx.uiSkillId = p[8];
            if (!int.TryParse(p[9], out ctx.uiId))
            {
                LogEventError(string.Empty);
                return false;
            }
        }

        if (p.Length >= 12)
        {
            if (!float.TryParse(p[10], out ctx.offsetDis) || !float.TryParse(p[11], out ctx.offsetAngle))
            {
                LogEventError(string.Empty);
                return false;
            }
        }
        if (p.Length >= 13)
        {
            if (!int.TryParse(p[12], out i))
            {
                LogEventError(string.Empty);
                return false;
            }
            // Any nonzero value marks the summon as a copy.
            ctx.isCopy = ((i == 0) ? false : true);
        }
        if (p.Length >= 14)
        {
            ctx.firstSkill = p[13];
        }
        if (p.Length >= 16)
        {
            if (!float.TryParse(p[14], out ctx.offsetBornDis) || !float.TryParse(p[15], out ctx.offsetBornAngle))
            {
                LogEventError(string.Empty);
                return false;
            }
        }
        if (p.Length >= 17)
        {
            if (!int.TryParse(p[16], out ctx.firstSkillStage))
            {
                LogEventError(string.Empty);
                return false;
            }
        }
        // Unlike the other fields, an unparsable value here does not fail the event; it just turns
        // the dead animation off.
        if (p.Length >= 18 && int.TryParse(p[17], out i))
        {
            ctx.playDeadAni = (i == 1);
        }
        else
        {
            ctx.playDeadAni = false;
        }

        if (p.Length >= 19)
        {
            if (!int.TryParse(p[18], out ctx.bornType))
            {
                LogEventError(string.Empty);
                return false;
            }
        }

        //宠物子 buff
        List<string> summon_buff = (masterSkill != null) ? source.buffAgent.m_summonBuffsMgr.TryGetSummonBuffs(masterSkill.prototypeId) : null;

        // 获得主角的永久 buff
        bool use_master_buffs = masterSkill != null && source.buffAgent.m_summonBuffsMgr.UseMasterBuffs(masterSkill.prototypeId);

        // All copies receive the same ctx object and the same buff list reference.
        for (i = 0; i < copyNum; i++)
        {
            Summon summon;
            // A positive max follow range selects SummonFollow; otherwise a plain Summon is
            // created.
            if (ctx.maxfollowRange > 0)
            {
                summon = new SummonFollow(ctx);
            }
            else
            {
                summon = new Summon(ctx,null);
            }

            summon.m_masterSkill = GetEventSkill();
            if (!useMasterBuffs)
            {
                summon.m_hartred.SetFov(0);
            }
            if (masterSkill != null)
            {
                summon.skillLevel = masterSkill.skillLevel;
            }
            // Every copy shares the same ctx and buff list. The params array length tells the
            // callback whether buff data is present.
            if ((summon_buff != null && summon_buff.Count > 0) || use_master_buffs)
            {
                object[] loadEndParams = new object[]{ source, ctx, summon_buff,use_master_buffs };
                summon.SetLoadEnd(LoadEndAddSummonBuffs, loadEndParams);
            }
            else
            {
                object[] loadEndParams = new object[] { source, ctx };
                summon.SetLoadEnd(LoadEndAddSummonBuffs, loadEndParams);
            }
        }
        return true;
    }

    private void LoadEndAddSummonBuffs(IObject obj, object endParams)
    {
        BaseRole role = (BaseRole)obj;
        object[] os = (object[])endParams;
        BaseRole master = (BaseRole)os[0];
        CreateSummonFollowCxt ctx = (CreateSummonFollowCxt)os[1];
        List<string> summon_buff = (os.Length > 2 ? ((List<string>)os[2]) : null);
        bool use_master_buffs = (os.Length > 3 ? ((bool)os[3]) : false);
        // Wings are added only for a summon at exactly 100 percent of the master's attributes, and
        // only while the master has role data and is alive after creation.
        if (ctx.percent == 100)
        {
            if(master.m_roledata!=null && master.afterCreateAndAlive)
            {
                WingsManage.AddWings(role.model, master.m_roledata);
            }
        }

        if (use_master_buffs)
        {
            // Forever buffs are read from the master at load time, not when the event fired.
            List<Buff> forever_buff = master.buffAgent.GetCurForeverBuffs();
            role.buffAgent.AddForeverBuffs(forever_buff);
        }
        
        if (summon_buff != null)
        {
            // Each listed name creates a temporary buff on the summon, so a name listed twice is
            // applied twice.
            foreach (string buff_name in summon_buff)
            {
                role.buffAgent.CreateAndBuffTemp(buff_name); 
            }



        }

    }


}
