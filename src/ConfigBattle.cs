/*
 * Holds battle tuning values on a static instance. Values start from the field initializers and
 * are overwritten by Init from configBattle.csv through a local ConfigLoad. Every loaded float
 * uses GetFloatValue, so a key that is missing or not a number sets the field to 0 instead of
 * keeping its initializer; only a missing key is logged. The three static distances are not read
 * from the file.
 */
using UnityEngine;

public class ConfigBattle {
    public static ConfigBattle instance = new ConfigBattle();

    public static float minDistance = 5f;
    public static float farDistance = 10f;
    public static float outBattleDistance = 20f;
    public float m_attack = 1f;
    public float m_attackfix = 0.1f;
    public float m_skill = 1f;
    public float m_skillfix = 0.1f;
    public float m_criticalTimes = 2f;
    public float m_reboundMaxRate = 0.5f;//反弹伤害比例上限
    public float m_checkDamageMul = 2f;//同步伤害，校对允许误差倍数
    public float m_floatMaxRate = 1.05f;
    public float m_floatMinRate = 0.95f;
    public float m_capacityFix = 1f;//属性战力修正
    public float m_roleVampireMul = 1f;
    public float m_otherRoleVampireMul = 1f;
    public string[] m_pvpBuffs;
    public string m_runeBattleMeBuff = string.Empty;
    public float m_maxArmorPenetration = 0.5f;
    public float m_maxSpellPenetration = 0.5f;
    public float m_maxCoolingDown = 0.5f;
    public static void Init()
    {
        ConfigLoad cconfig = new ConfigLoad();
        cconfig.Load("Data/Config/configBattle.csv");
        instance.m_attack = cconfig.GetFloatValue("attackDamage");
        instance.m_attackfix = cconfig.GetFloatValue("attackDamageFix");
        instance.m_skill = cconfig.GetFloatValue("skillDamage");
        instance.m_skillfix = cconfig.GetFloatValue("skillDamageFix");
        instance.m_criticalTimes = cconfig.GetFloatValue("criticalTimes");
        instance.m_reboundMaxRate = cconfig.GetFloatValue("ReboundMaxRate");
        instance.m_floatMaxRate = cconfig.GetFloatValue("floatMaxRate");
        instance.m_floatMinRate = cconfig.GetFloatValue("floatMinRate");
        instance.m_checkDamageMul = cconfig.GetFloatValue("CheckDamageMul");
        // The value is split on commas, so "a,b" gives two entries, while a missing or empty value
        // gives one empty string.
        instance.m_pvpBuffs = cconfig.GetValue("pvpBuffs").Split(',');
        instance.m_capacityFix = cconfig.GetFloatValue("CapacityFix");
        instance.m_roleVampireMul = cconfig.GetFloatValue("RoleVampireMul");
        instance.m_otherRoleVampireMul = cconfig.GetFloatValue("OtherRoleVampireMul");
        // Becomes an empty string when the key is missing.
        instance.m_runeBattleMeBuff = cconfig.GetValue("RuneBattleMeBuff");
        instance.m_maxArmorPenetration = cconfig.GetFloatValue("MaxArmorPenetration");
        instance.m_maxSpellPenetration = cconfig.GetFloatValue("MaxSpellPenetration");
        instance.m_maxCoolingDown = cconfig.GetFloatValue("MaxCoolingDown");
    }
}
