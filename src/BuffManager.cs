/*
 * Loads buff type definitions, buff prototypes and buff effect prototypes from CSV tables into
 * three string-keyed dictionaries, then serves lookups and builds runtime objects from them. Buff
 * instances come from a static pool whose factory resolves the prototype (from the manager on
 * MainThread.instance when none is passed), picks a Buff subclass by the prototype's type string
 * and applies its raw parameter string; CreateBuff and Create then set duration and skill.
 * GetBuffEffect picks a visual effect class by the effect prototype's type string. Each Init
 * method clears its dictionary first, so calling it again reloads that table.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Csv;
using UnityEngine;

public class BuffManager
{
    /*
     附带状态带来的的硬直
     */
    public const string BUF_STIFF = "僵直";

    private Dictionary<string, BuffTypeDefine> buffTypes;
    private Dictionary<string, BuffPrototype> buffPrototypes;
    private Dictionary<string, BuffEffectPrototype> buffEffectPrototypes;

    public const String BUFF_BATI_ID = "default_baoti";
    public const String BUFF_EMPTY_ID = "default_empty";
    public const String BUFF_STIFF_ID = "default_stiff";
    public const String BUFF_XIAOLONG_ID = "xiaolong_buff";
    public const String BUFF_CHANGE_MP = "100_1";
    public const String BUFF_CHANGE_MP2 = "3013";

    public BuffManager()
    {
        buffTypes = new Dictionary<string, BuffTypeDefine>();
        buffPrototypes = new Dictionary<string, BuffPrototype>();
        buffEffectPrototypes = new Dictionary<string, BuffEffectPrototype>();
    }

    /// <summary>
    /// Static and shared by every BuffManager; its factory reads prototypes from
    /// MainThread.instance.buffManager, not from the instance that calls CreateBuff.
    /// </summary>
    public static NewObjectPool<Buff> buffPool = new NewObjectPool<Buff>(CreateFactory);


    /// <summary>
    /// Role and monster effect tables fill one dictionary, so an effect id must be unique across
    /// both; the first row with an id wins and later ones are logged and skipped.
    /// </summary>
    public void InitBuffEffectData()
    {
        buffEffectPrototypes.Clear();
        

        CsvReader reader = new CsvReader();

        //解析表skillstatusEffectsRole.csv
        reader.LoadURL("Data/Config/skill/skillstatusEffectsRole.csv", ',', false, true);

        for (int i = 0; i < reader.getYCount(); i++)
        {
            // A row whose constructor throws is logged with its first column and skipped, so one
            // bad row does not stop the rest of the table from loading.
            try
            {
                var prototype = new BuffEffectPrototype(reader, i);
                if (buffEffectPrototypes.ContainsKey(prototype.effectID))
                {
                    Debuger.LogError("skillstatusEffectsRole.csv配置表出错：\"" + prototype.effectID + "\" has already exists in the dictionary.");
                }
                else
                {
                    buffEffectPrototypes.Add(prototype.effectID, prototype);
                }
            }
            catch (Exception e)
            {
                Debuger.LogError(string.Format("InitBuffEffectData id:{0} error:{1}!", reader.getStr(i, 0), e.Message));
            }
        }

        reader.LoadURL("Data/Config/skill/skillstatusEffectsMonster.csv", ',', false, true);
        for (int i = 0; i < reader.getYCount(); i++)
        {
            try
            {
                var prototype = new BuffEffectPrototype(reader, i);
                if (buffEffectPrototypes.ContainsKey(prototype.effectID))
                {
                    Debuger.LogError("skillstatusEffectsMonster.csv配置表出错：\"" + prototype.effectID + "\" has already exists in the dictionary.");
                }
                else
                {
                    buffEffectPrototypes.Add(prototype.effectID, prototype);
                }
            }
            catch (Exception e)
            {
                Debuger.LogError(string.Format("InitBuffEffectData id:{0} error:{1}!", reader.getStr(i, 0), e.Message));
            }
        }
    }

    public void InitBuffTypeData()
    {
        // Clearing first means a reload drops types that are no longer in the table.
        buffTypes.Clear();

        CsvReader reader = new CsvReader();
        
        //buffTypeDataTable
        reader.LoadURL("Data/Config/skill/buffTypeData.csv", ',', false, true);

        for (int i = 0; i < reader.getYCount(); i++)
        {
            BuffTypeDefine buffTypeDefine = new BuffTypeDefine(reader, i);
            // Rows with an empty name are skipped without a log.
            if (string.IsNullOrEmpty(buffTypeDefine.name))
                continue;
            if (buffTypes.ContainsKey(buffTypeDefine.name))
            {
                Debuger.LogError("skillstatusEffects.csv配置表出错：\"" + buffTypeDefine.name + "\" has already exists in the dictionary.");
            }
            else
            {
                buffTypes.Add(buffTypeDefine.name, buffTypeDefine);
            }
        }
    }

    /// <summary>
    /// Shared by both prototype tables; the first row with an id is kept and later duplicates are
    /// logged and ignored.
    /// </summary>
    private void InitBuffPrototype(Csv.CsvReader reader, int index)
    {
        BuffPrototype proto = new BuffPrototype(reader, index);
        if (buffPrototypes.ContainsKey(proto.id))
        {
            Debuger.ErrorLog("buffData.csv配置表出错：{0} has already exists in the dictionary.", new object[] { proto.id });
        }
        else
        {
            buffPrototypes.Add(proto.id, proto);
        }
    }

    /// <summary>
    /// The role table is read before the monster table, so when both define an id the role row is
    /// the one kept.
    /// </summary>
    public void InitBuffData()
    {
        buffPrototypes.Clear();

        CsvReader reader = new CsvReader();

        //buffDataRole数据读取
        reader.LoadURL("Data/Config/skill/buffDataRole.csv", ',', false, true);

        for (int i = 0; i < reader.getYCount(); i++)
        {
            InitBuffPrototype(reader, i);
        }
        
        //怪物状态读取
        reader.LoadURL("Data/Config/skill/buffDataMonster.csv", ',', false, true);

        for (int i = 0; i < reader.getYCount(); i++)
        {
            InitBuffPrototype(reader, i);
        }
    }

    /// <summary>
    /// Null or empty ids return null without a log; an unknown id logs and returns null.
    /// </summary>
    public BuffEffectPrototype GetBuffEffectPrototype(String effectID)
    {
        if (string.IsNullOrEmpty(effectID))
            return null;
        
        if (buffEffectPrototypes.ContainsKey(effectID))
        {
            return buffEffectPrototypes[effectID];
        }
        Debuger.LogError("skillstatusEffects.csv配置表中没有定义该状态效果，效果id:" + effectID);
        return null;
    }

    public BuffPrototype GetBuffPrototype(string prototypeId)
    {
        if (string.IsNullOrEmpty(prototypeId))
            return null;

        if (buffPrototypes.ContainsKey(prototypeId))
        {
            return buffPrototypes[prototypeId];
        }
        Debuger.LogError("缺少状态,id= " + prototypeId);
        return null;
    }

    /// <summary>
    /// Missing names return null without a log; BuffPrototype.buffType handles that case. A null
    /// name makes TryGetValue throw ArgumentNullException.
    /// </summary>
    public BuffTypeDefine GetBuffType(string name)
    {
        BuffTypeDefine typeDefine = null;
        buffTypes.TryGetValue(name, out typeDefine);
        return typeDefine;
    }

    //创建buff表现
    public BuffEffect GetBuffEffect(BaseRole role, string buffID)
    {
        BuffEffectPrototype proto = GetBuffEffectPrototype(buffID);
        if (proto == null)
            return null;
        if (proto.effectType == "状态特效")
        {
            BuffAddEffectObj obj = new BuffAddEffectObj();
            obj.Init(role, proto);
            return obj;
        }
        else if (proto.effectType == "骨骼状态特效")
        {
            BuffAddEffectObj2 obj = new BuffAddEffectObj2();
            obj.Init(role, proto);
            return obj;
        }
        else if (proto.effectType == "mesh特效")
        {
            BuffAddMeshEffect obj = new BuffAddMeshEffect();
            obj.Init(role, proto);
            return obj;
        }
        else if (proto.effectType == "改材质")
        {
            //免疫改变材质
            if (role.buffAgent.ImmuneChangeMat == true)
                return null;

            BuffchangeMat obj = new BuffchangeMat();
            obj.Init(role, proto);
            return obj;
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Passing null as the pool parameter makes CreateFactory look the prototype up by id; a failed
    /// lookup gives null, which InitBuff tolerates and which is returned as is.
    /// </summary>
    public Buff CreateBuff(string prototypeId, Skill skill = null)
    {
        Buff buf = buffPool.Create(prototypeId, null);
        InitBuff(buf, skill);
        return buf;
    }

    /// <summary>
    /// Passing the prototype as the pool parameter lets CreateFactory use it directly instead of
    /// looking it up; a null prototype returns before the pool is touched.
    /// </summary>
    public Buff Create(BuffPrototype prototype, Skill skill = null)
    {
        if (prototype == null)
            return null;
        Buff buf = buffPool.Create(prototype.id, prototype);
        InitBuff(buf, skill);
        return buf;
    }

    /// <summary>
    /// Copies the prototype's length and destroy type onto the buff and attaches the skill, which
    /// may be null; buf.prototype must already be set, as CreateFactory does.
    /// </summary>
    void InitBuff(Buff buf, Skill skill)
    {
        if (buf != null)
        {
            buf.SetTimeLen(buf.prototype.m_timeLen, buf.prototype.destroyType);
            buf.SetBuffSkill(skill);
        }
    }


    /// <summary>
    /// Every call returns a new instance; the types from "空状态" through BUF_STIFF share the plain
    /// Buff class. An unmatched type string returns null and CreateFactory logs it.
    /// </summary>
    static Buff GetBuff(string typeName)
    {
        switch(typeName)
        {
            case "空状态":
            case "禁魔":
            case "眩晕":
            case "定身":
            case "绝望":
            case "免伤":
            case "封印":
            case BUF_STIFF:
                return new Buff();

            case "恐惧":
                return new BuffChangeCtrl();

            case "变身":
            case "变敌人身":
                return new BuffChangeModel();

            case "增减属性":
                return new BuffChangeAttribute();

            case "事件响应":
                return new BuffChangeEventRate();

            case "事件响应2":
                return new BuffChangeEventEx();

            case "攻击敌方伤害加剧":
                return new BuffChangeAddDamage();

            case "受到的伤害加剧":
                return new BuffChangeReduceDamage();

            case "增减血":
                return new BuffChangeHp();

            case "增减怒气":
                return new BuffChangeMp();

            case "属性增减血":
                return new BuffAttributesChangeHp();

            case "切换普攻":
                return new BuffChangeAttack();

            case "隐身":
                return new BuffHide();

            case "抖动":
                return new BuffShake();

            case "触发状态":
                return new BuffTriggerBuff();
            case "清除免疫状态":
                return new BuffClearImmun();

            case "触发技能":
                return new BuffTriggerSkill();

            case "镜头跟随动作":
                return new BuffCameraFollowAnimation();

            case "霸体":
                return new BuffBaTi();

            case "连击触发":
                return new BuffComboTrigger();

            case "血量触发":
                return new BuffHPTrigger();

            case "技能触发状态":
                return new BuffSkillsTriggerBuffs();

            case "印记触发":
                return new BuffStampTrigger();

            case "受击修正":
                return new BuffChangeHurtMove();

            case "光环":
                return new BuffHalo();

            case "击飞处理":
                return new BuffHandelJifei();

            case "失去焦点":
                return new BuffImmuneEvent();

            case "受击位移放缩":
                return new BuffHurtMoveMul();

            case "屏蔽怒气消耗":
                return new BuffShieldMP();

            case "修改技能事件":
                return new BuffChangeSkillEvent();

            case "属性攻击":
                return new BuffAttriAddAttack();


            case "生命偷取护盾":
                return new BuffVampireProtect();

            case "修改状态时间":
                return new BuffChangeBuffTime();


            case "条件伤害加剧":
                return new BuffTypeAddDamage();

            case "增减被暴击伤害":
                return new BuffChangeTargetBaoji();

            case "护盾":
                return new BuffBaseShield();

            //受伤害触发的状态（可配置类型）
            case "伤害标签触发":
                return new BuffDamageLabelTrigger();

            //使得状态在不受到伤害的情况下也能触发
            case "无伤害触发":
                return new BuffNoDamageTrigger();

            case "濒死触发":
                return new BuffBoZang();

            case "不死":
                return new BuffNoDead();

            case "召唤物出生状态":
                return new BuffSummonBuff();

            case "冰冻":
                return new BuffFrozen();

            case "嘲讽":
                return new BuffProvoke();

            case "取消敌人自动攻击":
                return new BuffDisableEnemyAutoAttack();

            case "无视嘲讽":
                return new BuffImmuneProvoke();

            case "自动远离":
                return new BuffAutoFlee();
            case "自动躲闪":
                return new BuffAutoHedge();
        }
        return null;
    }


    /// <summary>
    /// A non-null para is cast to BuffPrototype, so passing another type throws
    /// InvalidCastException.
    /// </summary>
    static Buff CreateFactory(string id, object para)
    {
        BuffPrototype prototype;
        if (para == null)
        {
            prototype = MainThread.instance.buffManager.GetBuffPrototype(id);
        }
        else
        {
            prototype = (BuffPrototype)para;
        }

        // A failed id lookup has already been logged by GetBuffPrototype unless the id was empty,
        // so this returns null without logging again.
        if (prototype == null)
            return null;
        Buff buf = GetBuff(prototype.type);
        if (buf == null)
        {
            Debuger.LogError(string.Format("程序没有实现buff type={0}, buff id={1}", prototype.type, prototype.id));
            return null;
        }
        buf.prototype = prototype;
        // The raw parameter string from the table is handed to the buff unparsed.
        buf.SetParam(prototype.GetParaOriginal());
        return buf;
    }
    
}
