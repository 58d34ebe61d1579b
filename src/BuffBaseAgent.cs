/*
 * Holds the buff state of one role. It has the list of active buffs, a table from string to int
 * for stack records, and one manager object per buff mechanic. It also has two fixed arrays of
 * flag and value slots, addressed by the Type and Value enums. Only the constructor has code, and
 * it leaves every value slot at zero except HurtMoveMul.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class BuffBaseAgent
{
    /// <summary>
    /// Array slots are indexed by casting these entries to int. TypeCnt is the count, so new
    /// entries must go before it, and the m_buffType array then grows with them.
    /// </summary>
    public enum Type
    {
        NoMove, //不能移动
        NoAttack, //不能攻击
        NoSkill, //不能释放技能
        NoSlave,//不能召唤
        NoDoubleSkill,//不能释放二连
        HandelJifei,//处理技能特效
        HandelJifeiAniRate,//处理技能动画播放速度
        ShieldMP,//吸收mp
        HasBoZang,
        ImmuneChangeMat,
        ImmuneProvoke,//免疫挑衅
        Frozen,//冻结
        IsBaTi,//霸体
        IsBuffBati,//buf 霸体
        NoDamage,//无伤害
        DisableEnemyAutoAttack,//禁止自动攻击
        AutoFlee,//自动吸引火力
        AutoHedge,//自动抵挡
        StopYMove,//停止y方向运动
        StopXMove,//停止x方向的移动
        ImmuneNormalAttack,//免疫平A
        ImmuneEvent,//免疫某个元素
        TypeCnt
    }
    /// <summary>
    /// ValueCnt sizes m_buffValue in the same way, so keep it last.
    /// </summary>
    public enum Value
    {
        AddMPRate, //增加的mp比例
        AddPojiRate,//增加的破击率
        AddBaojiRate,//增加的暴击率
        ChangeTargetBaoji,//改变目标的暴击率
        HurtMoveMul,//被受击移动倍率
        ShieldMPEndTime,
        ValueCnt
    }
    public BuffEventManage m_eventRate = new BuffEventManage();
    /// <summary>
    /// Unlike most managers, this one is not created here, so it stays null until something assigns
    /// it. The same holds for m_buffBoZang and m_shDamageTimes.
    /// </summary>
    public BuffHaloMgr m_haloMgr;
    public BuffDamageManage m_damage = new BuffDamageManage();
    public BuffPojiManage m_poji = new BuffPojiManage();
    public BuffBoZang m_buffBoZang;
    public BuffTriggerBuffMgr m_triggerBuffs = new BuffTriggerBuffMgr();
    public BuffImmunFlagMgr m_immunFlagTypes = new BuffImmunFlagMgr();
    public BuffCDTimesMgr m_cdTimesMgr = new BuffCDTimesMgr();
    public BuffHurtEffect m_hurtEffectMgr = new BuffHurtEffect();
    public BuffComboTriggerMgr m_comboTrigerMgr = new BuffComboTriggerMgr();
    public BuffHPTriggerMgr m_hpTriggerMgr = new BuffHPTriggerMgr();
    public BuffSkillTriggerMgr m_skillTriggerMgr = new BuffSkillTriggerMgr();
    public BuffStampTriggerMgr m_stampTriggerMgr = new BuffStampTriggerMgr();
    protected BuffSH_DamageTimes m_shDamageTimes;
    public BuffAddAttackMgr m_addAttackMgr = new BuffAddAttackMgr();
    public BuffTimeChangeMgr m_buffTimeChangeMgr = new BuffTimeChangeMgr();
    public TypeAddDamageMgr m_typeAddDamageMgr = new TypeAddDamageMgr();
    public DamageLabelTriggerMgr m_damageLabelTriggerMgr = new DamageLabelTriggerMgr();
    public NoDamageBuffMgr m_noDamageBuffsMgr = new NoDamageBuffMgr();
    public SummonBuffsMgr m_summonBuffsMgr = new SummonBuffsMgr();
    public BuffChangeSkillEventMgr m_changeSkillEventMgr = new BuffChangeSkillEventMgr();
    public BuffVampireProtectHP m_vampireProtectHP = new BuffVampireProtectHP();
    public BuffBaseShieldMgr m_baseShieldMgr = new BuffBaseShieldMgr();
    public BuffChangeTargetBaojiMgr m_changeBaojiMgr = new BuffChangeTargetBaojiMgr();
    public BuffChangeAttributeMgr m_changeAttributeMgr = new BuffChangeAttributeMgr();

    protected ComAttribute m_attributeValue = new ComAttribute();
    protected ComAttribute m_attributeRate = new ComAttribute();
    /// <summary>
    /// One slot per Type entry, stored as an obscured int rather than a plain int.
    /// </summary>
    protected ObscuredInt[] m_buffType = new ObscuredInt[((int)Type.TypeCnt)];
    protected ObscuredFloat[] m_buffValue = new ObscuredFloat[(int)Value.ValueCnt];

    protected List<Buff> m_buffs = new List<Buff>();
    protected Dictionary<string, int> m_buffStackRecords = new Dictionary<string, int>();

    public BuffBaseAgent()
    {
        // HurtMoveMul is a multiplier, so it starts at 1 to leave movement when hit unchanged
        // until a buff changes it. The other value slots start at 0.
        m_buffValue[(int)Value.HurtMoveMul] = 1;
    }
}
