/*
 * Holds one hero's advancement stage and talent levels. Init fills them from saved strings, and
 * server replies update them through SetStage and SetSkill. Its checks combine the HeroStageConfig
 * tables, the summoner's level and item counts to decide whether advancing or upgrading is
 * possible and worth a prompt. Capacity value and rate add the current stage row to the row of
 * each learned talent. Stage and talent changes made through SetStage and SetSkill recalculate the
 * owning RoleData's attributes unless the caller opts out.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class StageRoleAgent
{
    RoleData m_roledata;
    public int m_stage;
    /// <summary>
    /// Keyed by talent type. The constructor and Init give every type configured for the hero an
    /// entry, at level 0 when unlearned, so GetSkill finds them.
    /// </summary>
    public Dictionary<int, HeroStageSkill> m_skills = new Dictionary<int, HeroStageSkill>();

    public StageRoleAgent(RoleData rd)
    {
        m_roledata = rd;
        m_stage = 0;
        var types = HeroStageConfig.GetHeroSkillTypes(m_roledata.roleid);
        foreach (var type in types) {
            m_skills[type] = new HeroStageSkill(type, 0);
        }
    }

    public bool IsInit
    {
        // False only when m_stage is -1, for example when Init parsed "-1".
        get { return (m_stage != -1); }
    }

    public bool CanReset
    {
        get
        {
            foreach (var sk in m_skills.Values) {
                if ((int)sk.lv != 0) {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Adds up the resetCost of each learned talent's current level. Unlearned talents return a
    /// null config and contribute nothing.
    /// </summary>
    public List<CostMaterial> ResetCost
    {
        get
        {
            List<CostMaterial> cms = new List<CostMaterial>();
            foreach (var sk in m_skills.Values) {
                var cfg = sk.GetCfg();
                if (cfg != null) {
                    CostMaterial.Add(cms, cfg.resetCost);
                }
            }
            return cms;
        }
    }

    public void Init(string stageData, string skillData)
    {
        int stage;
        // Stage text that is not a number falls back to stage 0.
        if (!Int32.TryParse(stageData, out stage)) {
            stage = 0;
        }
        m_stage = stage;

        m_skills.Clear();
        // skillData holds "type:lv" pairs separated by '|'. For example, "3:2|5:1" sets type 3 to
        // level 2 and type 5 to level 1. Empty pieces are skipped, and malformed ones are logged
        // and skipped.
        var datas = skillData.Split('|');
        foreach (var jsonstr in datas) {
            if (string.IsNullOrEmpty(jsonstr)) {
                continue;
            }
            var sps = jsonstr.Split(':');
            int type, lv;
            if (sps.Length != 2 || !Int32.TryParse(sps[0], out type) || !Int32.TryParse(sps[1], out lv)) {
                Debuger.LogError("解析英雄天赋格式不正确。" + skillData);
                continue;
            }
            var sk = new HeroStageSkill(type, lv);
            m_skills[sk.type] = sk;
        }
        // Configured types missing from the saved data are added at level 0.
        var types = HeroStageConfig.GetHeroSkillTypes(m_roledata.roleid);
        foreach (var type in types) {
            if (!m_skills.ContainsKey(type)) {
                m_skills[type] = new HeroStageSkill(type, 0);
            }
        }
        m_roledata.m_attriAgent.RefreshRoleAttribute(false);
    }

    public HeroStageCfg GetStageCfg()
    {
        return HeroStageConfig.GetStage(m_roledata.roleid, m_stage);
    }

    public HeroStageCfg GetNextStageCfg()
    {
        // At the top stage there is nothing to advance to, so this returns null without calling
        // GetStage and logging.
        if (m_stage == HeroStageConfig.topStage) {
            return null;
        }
        var nextCfg = HeroStageConfig.GetStage(m_roledata.roleid, m_stage + 1);
        return nextCfg;
    }

    public HeroStageSkill GetSkill(int type)
    {
        HeroStageSkill sk;
        if (!m_skills.TryGetValue(type, out sk)) {
            Debuger.LogError(string.Format("{0}没有这个类型的天赋.{1}", m_roledata.roleid, type));
            return null;
        }
        return sk;
    }

    public bool CanStageUp()
    {
        if (m_stage == HeroStageConfig.topStage) {
            return false;
        }
        // The summoner's level must reach the next row's needLevel. For example, a needLevel of 30
        // with level 29 gives false.
        return GetNextStageCfg() != null && GameData.instance.summoner.level >= GetNextStageCfg().needLevel;
    }

    public bool IsNeedStageUpTip()
    {
        if (!CanStageUp()) {
            return false;
        }
        var cfg = GetNextStageCfg();
        // Every cost entry must be covered. An equipment cost needs an unworn item with the same
        // id at level 1 or below and zero stars. Any other cost needs an owned count of at least
        // num.
        for (int i = 0; i < cfg.cost.Count; i++) {
            var cm = cfg.cost[i];
            if (cm.IsEquip) {
                bool has = false;
                var equips = GameData.instance.summoner.equip.GetEquipList();
                for (int j = 0; j < equips.Count; j++) {
                    var e = equips[j];
                    if (e.itemid == (ObscuredString)cm.itemId && e.roleData == null && (int)e.level <= 1 && (int)e.star == 0) {
                        has = true;
                        break;
                    }
                }
                if (!has) {
                    return false;
                }
            }
            else {
                if (UIGetItemNum.GetitemNum(cm.itemId) < cm.num) {
                    return false;
                }
            }
        }
        return true;
    }

    public bool IsNeedStageSkillUpTip()
    {
        foreach (var skill in m_skills.Values) {
            if (!CanSkillUp(skill.type)) {
                continue;
            }
            // The prompt only counts a talent that is both allowed to rise by stage and
            // affordable.
            if (CanSkillMaterial(skill.type)) {
                return true;
            }
        }
        return false;
    }

    public bool CanSkillUp(int type)
    {
        var sk = GetSkill(type);
        if (sk == null) {
            return false;
        }
        // The stage must have reached the type's unlock stage, and the next level must stay within
        // the current stage's roleSkillLismit. For example, with a limit of 2, level 1 may rise
        // but level 2 may not.
        return m_stage >= HeroStageConfig.GetSkillOpenStage(m_roledata.roleid, type) && (int)sk.lv + 1 <= GetStageCfg().roleSkillLismit;
    }

    public bool CanSkillMaterial(int type)
    {
        var sk = GetSkill(type);
        // A maxed talent has no next config and so reports false.
        if (sk == null || sk.GetNextCfg() == null) {
            return false;
        }
        return UIGetItemNum.IsEnough(sk.GetNextCfg().cost);
    }

    public float GetCapacityValue()
    {
        // Returns 0 before initialisation or when there is no stage row. Learned talents then add
        // nothing either.
        if (!IsInit) {
            return 0;
        }
        float value = 0;
        var cfg = GetStageCfg();
        if (cfg == null) {
            return 0;
        }
        value += cfg.capacityValue;
        foreach (var sk in m_skills.Values) {
            var skcfg = sk.GetCfg();
            if (skcfg != null) {
                value += skcfg.capacityValue;
            }
        }
        return value;
    }

    public float GetCapacityRate()
    {
        if (!IsInit) {
            return 0;
        }
        float value = 0;
        var cfg = GetStageCfg();
        if (cfg == null) {
            return 0;
        }
        value += cfg.capacityRate;
        foreach (var sk in m_skills.Values) {
            var skcfg = sk.GetCfg();
            if (skcfg != null) {
                value += skcfg.capacityRate;
            }
        }
        return value;
    }

    public void SetStage(int stage)
    {
        // A mismatch is only logged. The server's stage is applied regardless.
        if (m_stage + 1 != stage) {
            Debuger.LogError(string.Format("进阶异常，原来阶段:{0} 现在阶段:{1}", m_stage, stage));
        }
        m_stage = stage;
        m_roledata.m_attriAgent.RefreshRoleAttribute(true);
    }

    public void SetSkill(int type, int lv, bool needRefresh = true)
    {
        var sk = GetSkill(type);
        // The level goes straight into the ObscuredInt without range checks against topSkillLv.
        sk.lv = lv;
        if (needRefresh) {
            m_roledata.m_attriAgent.RefreshRoleAttribute(true);
        }
    }
}
