/*
 * Loads and serves the static MOBA rules: scalar settings, a per-level table, per-role kill
 * experience, and kill titles with the buffs they grant. Init must run before the lookups. It
 * reloads the scalars, clears the three dictionaries and refills them from three CSV tables,
 * skipping duplicate keys with a logged error so the first row for a key wins. The other classes
 * read this data through GetLevelInfo, GetRoleExp and TriggerTitleBuffs. All state is static, so a
 * second Init replaces the data for every caller.
 */
using System.Collections.Generic;
using UnityEngine;

public class MobaRuleConfig
{
    /// <summary>
    /// One row of the level table. m_needExp is the experience needed to leave this level, and
    /// m_levelCorrection is the multiplier GetRoleExp applies when the level gap equals this row's
    /// level.
    /// </summary>
    public class HeroLevelPrototype
    {
        public int m_level = 1;
        public int m_needExp = 1;
        public string m_levelAttributes = null;
        public string m_levelAttributesOther = null;
        public float m_levelResurgenceTime = 1.0f;
        public float m_levelCorrection = 1.0f;
        public AttributeTextToValue.ExAttributesFixData m_attriFixData = null;
        public AttributeTextToValue.ExAttributesFixData m_attriFixDataOther = null;

        public HeroLevelPrototype() { }

        /// <summary>
        /// The caller must set m_level first so that parse errors report the right level. A failed
        /// parse logs the level and the text and leaves whatever the parser returned in the out
        /// field.
        /// </summary>
        public void SetAttributeText(string attriText, string attriTextOther)
        {
            m_levelAttributes = attriText;
            m_levelAttributesOther = attriTextOther;
            m_attriFixData = null;
            m_attriFixDataOther = null;
            if (!AttributeTextToValue.TryPraseExAttributesFixData(attriText, out m_attriFixData))
            {
                Debuger.LogError(string.Format("mobaHeroLevel等级英雄属性修改百分比配置出错，等级：{0}，错误属性：{1}", m_level, attriText));
            }
            if (!AttributeTextToValue.TryPraseExAttributesFixData(attriTextOther, out m_attriFixDataOther))
            {
                Debuger.LogError(string.Format("mobaHeroLevel等级杂兵属性修改百分比配置出错，等级：{0}，错误属性：{1}", m_level, attriTextOther));
            }
        }
    }

    /// <summary>
    /// m_roleExp is paid when the killer has a battle team and m_roleExpOther when it does not.
    /// </summary>
    public class KillRoleExp
    {
        public string m_roleId;
        public string m_roleType;
        public int m_roleExp;
        public int m_roleExpOther;

        public KillRoleExp() { }
    }

    /// <summary>
    /// A kill title with display data, an optional sound and the buffs it grants to the killer and
    /// the team.
    /// </summary>
    public class TitleProtatype
    {
        public string m_id;
        public string m_titleName;
        public string m_spriteName;
        public string m_triggerBuffs;
        public string m_sndId;
        List<string> m_selfBuffs;
        List<string> m_teamBuffs;

        public TitleProtatype() { }

        /// <summary>
        /// The format is "buffId|flag" entries separated by commas, where flag 0 means self and 1
        /// means team, so "a|0,b|1,c" gives self [a] and team [b]. Entries without exactly one '|'
        /// or with another flag are dropped.
        /// </summary>
        public void SetTriggerBuffs(string triggerBuffs)
        {
            m_triggerBuffs = triggerBuffs;
            string[] sprBuffs = triggerBuffs.Split(',');
            // Split returns at least one element for non-null text, so both lists are created even
            // when no entry matches.
            if (sprBuffs != null && sprBuffs.Length > 0)
            {
                m_selfBuffs = new List<string>();
                m_teamBuffs = new List<string>();
                for(int i=0; i < sprBuffs.Length; ++i)
                {
                    string[] buffType = sprBuffs[i].Split('|');
                    if (buffType.Length == 2)
                    {
                        if (buffType[1] == "0")
                        {
                            m_selfBuffs.Add(buffType[0]);
                        }
                        else if (buffType[1] == "1")
                        {
                            m_teamBuffs.Add(buffType[0]);
                        }
                    }
                }
            }
        }

        public void PlaySnd()
        {
            // Plays at the listener position, and does nothing when no sound id is configured.
            if (string.IsNullOrEmpty(m_sndId)) return;
            SndManage.PlayEffectSnd(m_sndId, SndManage.ListenerPosition);
        }

        /// <summary>
        /// Applies every team buff to each role from the role manager that is alive after creation.
        /// </summary>
        public void TeamTriggerBuffs(RoleBattleTeam battleTeam) {
            List<BaseRole> rList = MainThread.instance.roleManager.GetRoles();
            //强制队友
            if (m_teamBuffs != null && m_teamBuffs.Count > 0)
            {
                foreach (BaseRole r in rList)
                {
                    if (!r.afterCreateAndAlive)
                    {
                        continue;
                    }
                    for (int i = 0; i < m_teamBuffs.Count; ++i)
                    {
                        r.buffAgent.CreateAndBuffTemp(m_teamBuffs[i], null);
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing when isMeTeam is false. Otherwise it applies team buffs to each living Role
        /// or Npc that is not an enemy of the battle player. TriggerBuffs calls it only after
        /// checking that m_teamBuffs is non-empty.
        /// </summary>
        public void TeamTriggerBuffs(bool isMeTeam)
        {
            List<BaseRole> rList = MainThread.instance.roleManager.GetRoles();
            BaseRole battlePlayer = MainThread.instance.roleManager.battlePlayer;
            foreach (BaseRole r in rList)
            {
                if (isMeTeam)
                {
                    if (r is Role || r is Npc)
                    {
                        if (!r.IsEnemy(battlePlayer) && r.afterCreateAndAlive)
                        {
                            for (int i = 0; i < m_teamBuffs.Count; ++i)
                            {
                                r.buffAgent.CreateAndBuffTemp(m_teamBuffs[i], null);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Self buffs go to the given role only if it is alive after creation; team buffs are
        /// applied regardless of that role's state.
        /// </summary>
        public void TriggerBuffs(BaseRole role, bool isMeTeam)
        {
            if (m_selfBuffs != null && m_selfBuffs.Count > 0 && role != null && role.afterCreateAndAlive)
            {
                //强制自身
                for (int i = 0; i < m_selfBuffs.Count; ++i)
                {
                    role.buffAgent.CreateAndBuffTemp(m_selfBuffs[i], null);
                }
            }
            if (m_teamBuffs != null && m_teamBuffs.Count > 0)
            {
                TeamTriggerBuffs(isMeTeam);
            }
        }
    }

    /// <summary>
    /// Highest level number read from the level table, never below 1.
    /// </summary>
    public static int MaxHeroLevel = 1;
    static Dictionary<int, HeroLevelPrototype> s_levelPrototypes = new Dictionary<int, HeroLevelPrototype>();
    static Dictionary<string, KillRoleExp> s_killRoleExpDict = new Dictionary<string, KillRoleExp>();
    static Dictionary<string, TitleProtatype> s_titlePrototyes = new Dictionary<string, TitleProtatype>();

    /// <summary>
    /// These defaults apply until LoadRuleConfig overwrites them from the rule file.
    /// </summary>
    public static float KillContinueClampTime = 10f;
    public static int HeroKill01Num = 4;
    public static int HeroKill02Num = 5;
    public static int HeroKill03Num = 6;
    public static int HeroKill04Num = 8;
    public static int KillRoleDefaultExp = 10;
    public static float HeroResurgenceTime = 10f;
    public static float HeroChangeCDTime = 3.0f;
    public static float BattleStartDelayTime = 1.0f;
    public static float BattleEndDelayTime = 3.0f;
    public static float HeroSoundVolumeFix = 0.5f; //镜头外音量消减比例

    public static HeroLevelPrototype GetLevelInfo(int level)
    {
        HeroLevelPrototype value = null;
        if (s_levelPrototypes.TryGetValue(level, out value))
        {
            return value;
        }
        return null;
    } 

    public static AttributeTextToValue.ExAttributesFixData GetHeroLevelAttributesFix(int level)
    {
        HeroLevelPrototype value = null;
        if (s_levelPrototypes.TryGetValue(level, out value))
        {
            return value.m_attriFixData;
        }
        return null;
    }

    public static AttributeTextToValue.ExAttributesFixData GetOtherLevelAttributesFix(int level)
    {
        HeroLevelPrototype value = null;
        if (s_levelPrototypes.TryGetValue(level, out value))
        {
            return value.m_attriFixDataOther;
        }
        return null;
    }

    /// <summary>
    /// Unknown ids give KillRoleDefaultExp whichever flag is passed. For hero-team kills a gap of 1
    /// or more scales by the correction of the level row matching the gap, rounded up: 100 with a
    /// gap of 2 and a correction of 1.5 gives 150.
    /// </summary>
    public static int GetRoleExp(string roleId, bool isHeroKill, int levelGap) {
        int roleExp = 0;
        KillRoleExp value = null;
        if (s_killRoleExpDict.TryGetValue(roleId, out value)) {
            if (isHeroKill)
            {
                roleExp = value.m_roleExp;
                if (levelGap >= 1)
                {
                    HeroLevelPrototype lvlInfo = GetLevelInfo(levelGap);
                    if (lvlInfo != null)
                    {
                        roleExp = Mathf.CeilToInt(roleExp * lvlInfo.m_levelCorrection);
                    }
                }
            }
            else {
                roleExp = value.m_roleExpOther;
            }
        } else {
            roleExp = KillRoleDefaultExp;
        }
        return roleExp;
    }

    public static TitleProtatype GetTitlePrototype(string titleId) {
        TitleProtatype result = null;
        if (s_titlePrototyes.TryGetValue(titleId, out result)) {
            return result;
        }
        return null;
    }

    /// <summary>
    /// Applies the title's buffs and returns the title, or returns null with no buffs when the id
    /// is unknown.
    /// </summary>
    public static TitleProtatype TriggerTitleBuffs(string titleId, BaseRole role, bool isMeTeam) {
        TitleProtatype result = null;
        if (s_titlePrototyes.TryGetValue(titleId, out result))
        {
            result.TriggerBuffs(role, isMeTeam);
            return result;
        }
        return null;
    }

    static ConfigLoad _ruleConfig = new ConfigLoad();

    private static void LoadRuleConfig()
    {
        // The two battle delay values use TryGetFloatValue with fallbacks of 1 and 3; the others
        // are read directly.
        _ruleConfig.Load("Data/Config/moba/mobaRuleConfig.csv");
        KillContinueClampTime = _ruleConfig.GetFloatValue("killClampTime");
        HeroKill01Num = _ruleConfig.GetIntValue("kill01Num");
        HeroKill02Num = _ruleConfig.GetIntValue("kill02Num");
        HeroKill03Num = _ruleConfig.GetIntValue("kill03Num");
        HeroKill04Num = _ruleConfig.GetIntValue("kill04Num");
        KillRoleDefaultExp = _ruleConfig.GetIntValue("KillMinDefaultExp");
        HeroResurgenceTime = _ruleConfig.GetFloatValue("HeroResurgenceTime");
        HeroChangeCDTime = _ruleConfig.GetFloatValue("HeroChangeCDTime");
        _ruleConfig.TryGetFloatValue("BattleStartDelayTime", out BattleStartDelayTime, 1f);
        _ruleConfig.TryGetFloatValue("BattleEndDelayTime", out BattleEndDelayTime, 3f);
    }

    public static void Init() 
    {
        // The scalars load first because HeroResurgenceTime and KillRoleDefaultExp serve as column
        // defaults below.
        LoadRuleConfig();
        s_levelPrototypes.Clear();
        s_killRoleExpDict.Clear();
        s_titlePrototyes.Clear();

        int iColum = 0;
        Csv.CsvReader cReader = new Csv.CsvReader();
        // Reset before reading so a reload with fewer levels lowers it.
        MaxHeroLevel = 1;

        //等级信息文本
        cReader.LoadURL("Data/Config/moba/mobaHeroLevel.csv", ',');
        for (int i = 0; i < cReader.getYCount(); i++)
        {
            iColum = 0;
            // Columns are level, needed experience, hero attribute text, other attribute text,
            // revival time and correction; a missing level reads as 1.
            int lvl = cReader.getInt(i, iColum++, 1);
            if (s_levelPrototypes.ContainsKey(lvl))
            {
                Debuger.LogError(string.Format("mobaHeroLevel配置了相同等级的数据，等级:{0}", lvl));
                continue;
            }
            if (lvl > MaxHeroLevel) MaxHeroLevel = lvl;
            HeroLevelPrototype newData = new HeroLevelPrototype();
            newData.m_level = lvl;
            newData.m_needExp = cReader.getInt(i, iColum++, 1);
            newData.SetAttributeText(cReader.getStr(i, iColum++), cReader.getStr(i, iColum++));
            newData.m_levelResurgenceTime = cReader.getFloat(i, iColum++, HeroResurgenceTime);
            newData.m_levelCorrection = cReader.getFloat(i, iColum++, 1);
            s_levelPrototypes.Add(lvl, newData);
        }

        //角色经验
        cReader.LoadURL("Data/Config/moba/mobaRoleExp.csv", ',');
        // The "-1" row is the hero-kill entry used by MobaCampData; without it an error is logged
        // and hero kills fall back to KillRoleDefaultExp.
        bool hasDefaultRoleExp = false;
        for (int i = 0; i < cReader.getYCount(); i++)
        {
            iColum = 0;
            string id = cReader.getStr(i, iColum++);
            // Rows with an empty id are skipped before the duplicate check.
            if (string.IsNullOrEmpty(id)) continue;
            if (s_killRoleExpDict.ContainsKey(id))
            {
                Debuger.LogError(string.Format("mobaRoleExp配置了角色经验，角色:{0}", id));
                continue;
            }
            if (id == "-1") hasDefaultRoleExp = true;
            KillRoleExp newData = new KillRoleExp();
            newData.m_roleId = id;
            newData.m_roleType = cReader.getStr(i, iColum++);
            newData.m_roleExp = cReader.getInt(i, iColum++, KillRoleDefaultExp);
            newData.m_roleExpOther = cReader.getInt(i, iColum++, KillRoleDefaultExp);
            s_killRoleExpDict.Add(id, newData);
        }
        if(!hasDefaultRoleExp)
            Debuger.LogError("moba玩法的mobaRoleExp.csv里没有配置id=\"-1\"的英雄经验!!");

        //称号技能
        cReader.LoadURL("Data/Config/moba/mobaKillTitle.csv", ',');
        for (int i = 0; i < cReader.getYCount(); i++)
        {
            iColum = 0;
            // Columns are id, title name, sprite name, buff text and sound id; unlike the
            // experience table, an empty id is not skipped here.
            string id = cReader.getStr(i, iColum++);
            if (s_titlePrototyes.ContainsKey(id))
            {
                Debuger.LogError(string.Format("mobaKillTitle配置相同的称号:{0}", id));
                continue;
            }
            TitleProtatype newData = new TitleProtatype();
            newData.m_id = id;
            newData.m_titleName = cReader.getStr(i, iColum++);
            newData.m_spriteName = cReader.getStr(i, iColum++);
            newData.SetTriggerBuffs(cReader.getStr(i, iColum++));
            newData.m_sndId = cReader.getStr(i, iColum++);
            s_titlePrototyes.Add(id, newData);
        }
    }
}
