/*
 * Holds one skill's configuration, parsed from a single CSV row. The columns are read strictly in
 * order through the running index n, so adding or moving a column shifts every later field. Most
 * cells are parsed leniently, falling back to defaults or a logged error when a value is missing
 * or malformed, but the attack-range cell uses float.Parse and throws. While parsing, the
 * constructor asks the passed SkillManager for the skill's event group and input prototype, then
 * copies the events and sorts them by frame. Several gameplay numbers are stored in obscured types
 * from the anti-cheat library.
 */
using System.Collections.Generic;
using System;
using CodeStage.AntiCheat.ObscuredTypes;
public class SkillPrototype
{
    public int newid;
    public string id;
    public int stage = STAGE_DEFAULT;
    public int triggerLevel;
    public string name;
    public string icon;
    public SkillType jinengType;
    public ObscuredInt consumeMp;
    public ObscuredInt costMp;
    public ObscuredFloat cd;
    public ObscuredFloat duration;
    public UnityEngine.WrapMode durationMode;
    /// <summary>
    /// Set from the damage-type column, where 1 means true, and exposed as IsMagicDamage.
    /// </summary>
    private bool m_isSkillDamage;

    public string animation;
    public bool useAnimtionTime = true;
    public bool useAnimationFade = false;
    public string damageEffect;
    public SkillStopType stopType;
    public UnityEngine.Vector2 stopRange;
    public MoveType m_moveType;
    public float skillRotateSpeed = -1;
    public float skillMoveSpeed = -1;
    public float killEffectRate = 1f;
    public float hurtEffectRate = 1f;
    public float idelRate = 1f;
    public float skillPrepareTime = 0.1f;
    public SkillRangeTip m_rangetip;
    public float idelTime;
    public SkillInputPrototype inputPrototype;
   
    public int isImmuneEventLable;
    public ObscuredFloat m_angle = 30;
    public ObscuredFloat m_distance = SkillPrototype.defaultAttackDistance;        //有效距离  
    public bool m_needCheckPlay = false;
    public const float defaultAttackDistance = 4.9f;
    public const float defaultAttackAngle = 16.0f;
    public const int STAGE_DEFAULT = 1;
    public string m_eventprototypeid;
    [UnityEngine.SerializeField]
    private List<EventPrototype> m_eventprototypes;
    public List<string> damageBuffs;
    public bool noFreshSkillIconOnEnd;
    public bool canTriggerAttriSkill;
    public int triggerAttriSkillNum = 1;


    public string damageAdjustValue { get; private set; }
    public string damageAdjustRate { get; private set; }

    public enum SkillType
    {
        NORMAL = 0,
        DOUSAN = 1,
        QTE = 2,
        DEAD = 3,
        TWICE = 4,
        CHANGE_OUT = 5,
        CHANGE_IN = 6,
        SKILL = 7,
        TEAM_ACTIVE = 8,						//组合技
        TEAM_PASSIVE = 9,						//组合技被打断
        DOUBLE_CLICK = 10,                              //双击
    }

    public enum MoveType
    {
        NULL = 0,
        MOVE = 1,
        ROTATE = 2,
    }

    public enum SkillStopType                 //受击表现类型
    {
        CanStop = 0,            //可以受击
        BaTi = 1,               //霸体有buff
        BaTiNoBuff = 2,         //有霸体无buff
        Wudi = 3                //无敌
    }

    private int SortEvent(EventPrototype a, EventPrototype b)
    {
        return a.frame - b.frame;
    }

    public SkillPrototype(Csv.CsvReader reader, int i, SkillManager skillmanage)
    {
        // Created before any parsing, so eventprototypes is non-null even for rows rejected below.
        m_eventprototypes = new List<EventPrototype>();

        int n = 0;
        // A non-integer first column ends parsing here. id stays null, so SkillManager drops the
        // row.
        if (!int.TryParse(reader.getStr(i, n++), out newid))
        {
            return;
        }
        id = reader.getStr(i, n++);
        if (!int.TryParse(reader.getStr(i, n++), out stage))
        {
            stage = 1;
        }
        if(!int.TryParse(reader.getStr(i,n++), out triggerLevel))
        {
            triggerLevel = 0;
        }
        name = reader.getStr(i, n++);
        icon = reader.getStr(i, n++);

        // Anything up to the first colon is dropped before the atlas prefix is added, so
        // "old:fire" and "fire" both become "icon/skill/atlas_skill:fire".
        int idx = icon.IndexOf(':');
        if (idx != -1)
            icon = icon.Substring(idx + 1);

        icon = "icon/skill/atlas_skill:" + icon;

        int temp = 0;
        if (int.TryParse(reader.getStr(i, n++),out temp))
        {
            stopType = (SkillStopType)temp;
        }
        
        jinengType = (SkillType)reader.getInt(i, n++,0);

        temp = 0;
        if (int.TryParse(reader.getStr(i, n++),out temp))
        {
            m_isSkillDamage = temp == 1;
        }
        else
        {
            Debuger.LogError("skill.xlsx内技能表配置出错,伤害类型 :" + this.id);
        }

        

        // One value sets both costs. With two or more, "20|10" gives costMp 20 and consumeMp 10,
        // and any further values are ignored.
        List<int> costs = StringUtils.ParseIntList(reader.getStr(i, n++), '|');
        if (costs.Count == 0)
            consumeMp = costMp = 0;
        else if (costs.Count == 1)
            consumeMp = costMp = costs[0];
        else
        {
            costMp = costs[0];
            consumeMp = costs[1];
        }

        damageAdjustValue = reader.getStr(i, n++);
        damageAdjustRate = reader.getStr(i, n++);

        if (string.IsNullOrEmpty(damageAdjustValue))
        {
            damageAdjustValue = "0";
        }
        if (string.IsNullOrEmpty(damageAdjustRate))
        {
            damageAdjustRate = "0";
        }

        m_rangetip = new SkillRangeTip(reader.getStr(i, n++));

        float durationValue = 0;
        string duraStr = reader.getStr(i, n++);
        // Milliseconds are converted to seconds, so 1500 becomes 1.5. -1 is kept as the marker
        // IsDuration checks, and an empty cell gives 0.
        if (!float.TryParse(duraStr, out durationValue) && duraStr != string.Empty )
        {
            Debuger.LogError("skill.xlsx内技能表配置出错,持续时间:" + this.id);
        }
        else if (durationValue == -1)
        {
            duration = -1;
        }
        else
        {
            duration = durationValue / 1000f;
        }

        int tempmode = reader.getInt(i, n++, 0);
        // 0 maps to Loop, and any other number is cast straight to WrapMode.
        if (tempmode == 0)
        {
            durationMode = UnityEngine.WrapMode.Loop;
        }
        else
        {
            durationMode = (UnityEngine.WrapMode)tempmode;
        }

        this.damageEffect = reader.getStr(i, n++);

        string attackStr = reader.getStr(i, n++);
        // Accepts "angle|distance" or "angle|distance|flag", where a flag of "1" sets
        // m_needCheckPlay; "60|5" gives angle 60 and distance 5. An empty cell keeps 30 and
        // defaultAttackDistance, and any other part count logs an error.
        if (attackStr.Length > 0)
        {
            string[] attackArrray = attackStr.Split('|');
            if (attackArrray.Length == 2)
            {
                m_angle = float.Parse(attackArrray[0]);
                m_distance = float.Parse(attackArrray[1]);
            }
            else if (attackArrray.Length == 3)
            {
                m_angle = float.Parse(attackArrray[0]);
                m_distance = float.Parse(attackArrray[1]);
                m_needCheckPlay = attackArrray[2] == "1";
            }
            else
            {
                Debuger.LogError("技能表 攻击判断参数有误 skillid=" + id);
            }
        }

        string cdStr = reader.getStr(i, n++);
        float cdValue = 0;
        if (!float.TryParse(cdStr, out cdValue) && cdStr != string.Empty)
        {
            Debuger.LogError("skill.xlsx内技能表配置出错,持续时间:" + this.id);
        }

        // A cd of -1 is stored as int.MaxValue, and an empty cell gives 0.
        if (cdValue == -1)
        {
            cdValue = int.MaxValue; //int类型的值
        }

        cd = cdValue;

        string animStr = reader.getStr(i, n++);
        // The cell reads as "name|useTime|fade". Each flag is true only for 1, and a missing or
        // unparsable flag keeps its default of true or false.
        string[] animA = animStr.Split('|');

        animation = animA[0];

        int temInt;

        if (animA.Length >= 2 && int.TryParse(animA[1], out temInt))
        {
            useAnimtionTime = temInt == 1;
        }

        if (animA.Length >= 3 && int.TryParse(animA[2], out temInt))
        {
            useAnimationFade = temInt == 1;
        }

        m_eventprototypeid = reader.getStr(i, n++);
        // AddRange copies the group's entries into this prototype's own list, so the sort at the
        // end does not reorder the manager's shared list. An unknown group id is logged by the
        // manager and leaves the list empty.
        if (m_eventprototypeid != string.Empty)
        {
            List<EventPrototype> prototypes = skillmanage.GetEventGroup(m_eventprototypeid);
            if (prototypes != null)
            {
                m_eventprototypes.AddRange(prototypes);
            }
        }

        //技能过程中操作方式 0 不能移动不能旋转
        int mtype = 0;
        string[] moves = reader.getStr(i, n++).Split('|');
        // The cell reads as "type|rotateSpeed|moveSpeed", and an empty type gives MoveType.NULL. A
        // speed that fails to parse is logged and left at 0 by TryParse rather than the -1
        // default.
        if (moves[0] != string.Empty && !int.TryParse(moves[0], out mtype))
        {
            Debuger.LogError("skill.xlsx内技能表配置出错,技能期间操作方式:" + this.id);
        }
        else
        {
            m_moveType = (MoveType)mtype;
        }
        if (moves.Length >= 2 && !float.TryParse(moves[1], out skillRotateSpeed))
        {
            Debuger.LogError("skill.xlsx内技能表配置出错,技能期间操作方式:" + this.id);
        }
        if (moves.Length >= 3 && !float.TryParse(moves[2], out skillMoveSpeed))
        {
            Debuger.LogError("skill.xlsx内技能表配置出错,技能期间操作方式:" + this.id);
        }

        // Split always yields at least one part, so idelTime is always parsed and falls to 0 when
        // the text is not a number. idelRate keeps 1 only when the second part is absent.
        string[] idelMax = reader.getStr(i, n++).Split('|');
        if (idelMax.Length >= 1)
        {
            float.TryParse(idelMax[0], out idelTime);
        }
        if (idelMax.Length >= 2)
        {
            float.TryParse(idelMax[1], out idelRate);
        }

        string hitStr = reader.getStr(i, n++);
        if (!float.TryParse(hitStr, out killEffectRate))
        {
            killEffectRate = 1f;
        }

        string hurtStr = reader.getStr(i, n++);
        if(!float.TryParse(hurtStr, out this.hurtEffectRate))
        {
            this.hurtEffectRate = 1f;
        }

        inputPrototype = skillmanage.GetSkillInput(reader.getStr(i, n++));
        isImmuneEventLable = reader.getInt(i, n++, 0);
        // An unparsable value defaults to 3, and the result is scaled by 1/24, so 3 becomes 0.125
        // and 24 becomes 1.
        if (!float.TryParse(reader.getStr(i, n++), out skillPrepareTime))
        {
            skillPrepareTime = 3f;
        }
        skillPrepareTime = 0.041666668f*skillPrepareTime;
        damageBuffs = StringUtils.ParseStrList(reader.getStr(i, n++),',');

        // Only the exact text "1" counts as true.
        noFreshSkillIconOnEnd = reader.getStr(i, n++) == "1" ? true : false;
        canTriggerAttriSkill = reader.getStr(i, n++) == "1" ? true : false;
        if (!int.TryParse(reader.getStr(i, n++), out triggerAttriSkillNum))
        {
            triggerAttriSkillNum = 1;
        }

        // 排序，以防表中没有按frame从小到大排
        m_eventprototypes.Sort(SortEvent);
    }

    public bool IsMagicDamage
    {
        get
        {
            return m_isSkillDamage;
        }
    }


    /// <summary>
    /// False only when duration was configured as -1.
    /// </summary>
    public bool IsDuration()
    {
        return !(duration == -1);
    }

    public float attackAngle
    {
        get
        {
            return m_angle;
        }
    }

    public float attackDistance
    {
        get
        {
            return m_distance;
        }
    }

    /// <summary>
    /// Falls back to the attack distance when the range tip's length is 0.
    /// </summary>
    public float tipDistance
    {
        get
        {
            return m_rangetip.length == 0 ? (float)m_distance : m_rangetip.length;
        }
    }

    public List<EventPrototype> eventprototypes
    {
        get
        {
            return m_eventprototypes;
        }
    }
}
