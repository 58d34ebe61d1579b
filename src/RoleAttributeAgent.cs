/*
 * Computes a role's attribute set and keeps its HP and MP in line with it.
 * ImplRefreshRoleAttribute rebuilds a flat value array and a rate array from the prototype (scaled
 * by level and worth), equipment, fashion, many buff sources and registered extras.
 * ImplGetRoleAttribute then combines these arrays at read time with the live buff agent's values
 * and rates, an optional MOBA multiplier and the level HP multiplier. Extras may only be
 * registered between Init and AfterInit, and SetFinalAttribute pins a fixed value set that later
 * refreshes do not rebuild. The static Handel*Buffs helpers run in two modes: folding attribute
 * buffs into arrays, or adding the remaining buffs to the role's buff agent.
 */
using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// 角色属性值容器
/// </summary>
public class RoleAttributeAgent
{
    /// <summary>
    /// When null, the role is treated as a monster: GetGroupUp uses monster worth and level
    /// parameters, and RefreshRoleAttribute recomputes directly.
    /// </summary>
    private RoleData m_roledata;
    private BaseRole m_role;

    private ComAttribute m_attributeValue;//属性值
    private ComAttribute m_attributeRate;//属性率

    /// <summary>
    /// Snapshot taken by InitBeginBattle, without the level HP multiplier or the MOBA fix, and read
    /// back through GetBaseBattleAttribute.
    /// </summary>
    private ComAttribute m_baseBattleAttribute;

    /// <summary>
    /// Null means no extra rates; once set, it is a clone that later calls accumulate into. Init
    /// and SetFinalAttribute clear it.
    /// </summary>
    private ComAttribute m_extraMul = null;//额外加成百分比
    /// <summary>
    /// Same lifecycle as m_extraMul, but its values are added to the flat value array instead of
    /// the rate array.
    /// </summary>
    private ComAttribute m_extraBase;//额外加成值

    /// <summary>
    /// Once SetFinalAttribute sets this, ImplRefreshRoleAttribute only updates m_levelHpMul and
    /// returns; nothing in this class clears it again.
    /// </summary>
    private bool m_setFixAttribute = false;

    /// <summary>
    /// Starts true, is reopened by Init and closed by AfterInit; AddExtraMul and AddExtraBase check
    /// it.
    /// </summary>
    private bool m_canAddExtra = true;
    
    public RoleCapacityAgent capacityAgent ;

    /// <summary>
    /// Reset to 1 on each refresh, then taken from the current room when there is one; only
    /// attribute index 0 is multiplied by it.
    /// </summary>
    public float m_levelHpMul = 1;      //关卡血量倍数
    public AttributeTextToValue.ExAttributesFixData m_mobaLevelFix;//MOBA关卡属性修正

    public ComAttribute m_testAttribute = new ComAttribute();

    /// <summary>
    /// m_role stays null until SetRole is called, and until then the HP and MP setters return
    /// without doing anything.
    /// </summary>
    public RoleAttributeAgent(RoleData roledata)
    {
        m_attributeValue = new ComAttribute();
        m_attributeRate = new ComAttribute();
        m_baseBattleAttribute = new ComAttribute();

        m_roledata = roledata;
        capacityAgent = new RoleCapacityAgent(roledata);
    }

    public void Init()
    {
        m_extraMul = null;
        m_extraBase = null;

        m_canAddExtra = true;
    }

    public void AfterInit()
    {
        m_canAddExtra = false;
    }

    /// <summary>
    /// Cloning keeps later changes to the caller's object out of this agent. Resetting the rates
    /// and dropping the extras makes the given values the base, still combined at read time with
    /// buffs, the MOBA fix and the HP multiplier, and current HP and MP are then refilled to their
    /// maxima.
    /// </summary>
    public void SetFinalAttribute(ComAttribute attri)
    {
        m_setFixAttribute = true;
        var attriCopy = attri.Clone();
        m_attributeValue = attriCopy;
        m_attributeRate.Reset();
        m_extraMul = null;
        m_extraBase = null;

        ReSetHPMP();
    }
    public void SetRole(BaseRole role)
    {
        m_role = role;
    }


    /// <summary>
    /// The first accepted call stores a clone and later calls add into that clone, so the caller's
    /// object is never changed. Calls after AfterInit and before the next Init are logged and
    /// ignored.
    /// </summary>
    public void AddExtraMul(ComAttribute attri)
    {
        if (!m_canAddExtra)
        {
            Debuger.LogError("这个时候不能添加附加属性");
            return;
        }
        if (m_extraMul != null)
        {
            m_extraMul.AddAttribute(attri);
        }
        else
        {
            m_extraMul = attri.Clone();
        }
    }

    public void AddExtraBase(ComAttribute attri)
    {
        if (!m_canAddExtra)
        {
            Debuger.LogError("这个时候不能添加附加属性");
            return;
        }
        if (m_extraBase != null)
        {
            m_extraBase.AddAttribute(attri);
        }
        else
        {
            m_extraBase = attri.Clone();
        }
    }

    /// <summary>
    /// 用于角色改变属性了，要刷新最终属性,要刷出队装备后，组队生命力
    /// </summary>
    public void RefreshRoleAttribute(bool showAttributeHint = true)
    {
        // The snapshot of attributes and capacity is taken before the refresh, and only when a
        // hint will be shown, so the tip can compare the values before and after.
        AttributeChangeUITip temp = showAttributeHint ? new AttributeChangeUITip(RoleAttributeFinalClone(),capacityAgent.GetCapacity()) : null;
        if (m_roledata != null)
        {
            // Roles that have role data refresh through the summoner's team capacity refresh; only
            // roles without role data call ImplRefreshRoleAttribute here.
            m_roledata.summonerData.RefreshTeamCapacity(false);
        }
        else
        {
            ImplRefreshRoleAttribute();
        }     

        if (showAttributeHint)
        {
            // The change tip is shown only for roles that belong to the local summoner.
            if (m_roledata != null && m_roledata.summonerData == GameData.instance.summoner)
            {
                temp.TipShow(RoleAttributeFinalClone() , capacityAgent.GetCapacity());
            }
        }                
    }

    /// <summary>
    /// Starts from a copy of the prototype attributes, so the prototype itself is left unchanged.
    /// It takes a copy of the prototype's allotment set, scales it by the level factor and then by
    /// the worth set, and adds the result as integers. Player roles use the summoner's level;
    /// monsters use their own role level.
    /// </summary>
    ComAttribute GetGroupUp(RolePrototype prototype)
    {
        ComAttribute attContent = prototype.GetAttributeCopy();

        ComAttribute worthParam;
        float levelParam;
        ComAttribute attAllotClone;

        attAllotClone = AttributeAllotParam.GetCopy(prototype.attributeAllot);

        if (m_roledata != null)
        {
            worthParam = AttributeWorthParam.GetRoleWorthParam();
            levelParam = AttributeLevelParam.GetRoleLevelParam((int)m_roledata.summonerData.level);
        }
        else
        {
            worthParam = AttributeWorthParam.GetMonsterWorthParam();
            levelParam = AttributeLevelParam.GetMonsterLevelParam(m_role.GetRoleLevel());
        }


        attAllotClone.MultiplyValue(levelParam);
        attAllotClone.Multiply(worthParam);
        attContent.AddAttributeInt(attAllotClone);

        return attContent;
    }

    /// <summary>
    /// Rebuild order: prototype base, group scaling, equipment and fashion, buff sources, extras,
    /// limits, capacity, HP and MP refill, then the configured HP percentage. Later steps depend on
    /// the arrays being complete.
    /// </summary>
    public void ImplRefreshRoleAttribute()
    {
        m_levelHpMul = 1;
        // Done before the fixed-attribute return, so roles set through SetFinalAttribute still
        // pick up the room's HP multiplier.
        if (MainThread.instance.roomManager != null && MainThread.instance.roomManager.GetCurrentRoom() != null)
        {
            m_levelHpMul = MainThread.instance.roomManager.GetCurrentRoom().mMapLevelInfo.m_levelHpMul;
        }


        if (m_setFixAttribute)
        {
            return;
        }

        m_attributeValue.Reset();
        m_attributeRate.Reset();

        // Prefers the live role's prototype and falls back to the role data's prototype; with
        // neither available, the arrays stay reset to zero.
        RolePrototype tempPrototype = (m_role != null && m_role.prototype != null) ? m_role.prototype : m_roledata != null ? m_roledata.m_rolePrototype : null;


        if (tempPrototype == null)
        {
            Debuger.LogError("refreshRoleAttribute error");
            return;
        }

        // Move speed is set first, so any move speed in the group scaling adds to the prototype
        // value.
        m_attributeValue.SetAttribute((int)ATTRIBUTEINDEX.MOVE_SPEED, tempPrototype.moveSpeed);
        m_attributeValue.AddAttributeInt(GetGroupUp(tempPrototype));
        #region 加上装备，符文等的影响
        if (m_roledata != null)
        {
            if (m_roledata.equipAgent != null)
            {
                m_attributeValue.AddAttribute(m_roledata.equipAgent.ImplRefreshAttribut());
            }
            if(m_roledata.fashionData!=null)
            {
                m_attributeValue.AddAttribute(m_roledata.fashionData.GetAttribute());            
            }
            // Every helper runs in fold mode (true), adding only the attribute buffs that apply to
            // all skills into the arrays; the other buffs are handled by a separate battle-mode
            // pass.
            RoleAttributeAgent.HandelEquipBuffs(m_roledata, ref m_attributeValue, ref m_attributeRate, true);

            RoleAttributeAgent.HandelSkillBuffs(m_roledata, ref m_attributeValue, ref m_attributeRate, true);

            RoleAttributeAgent.HandelRuneBuffs(m_roledata, ref m_attributeValue, ref m_attributeRate, true);

            RoleAttributeAgent.HandelFashionBuffs(m_roledata, ref m_attributeValue, ref m_attributeRate, true);

            RoleAttributeAgent.HandelSoulChainBuffs(m_roledata, ref m_attributeValue, ref m_attributeRate, true);

            RoleAttributeAgent.HandelStageBuffs(m_roledata, ref m_attributeValue, ref m_attributeRate, true);
            RoleAttributeAgent.HandelTitleNameBuffs(m_roledata, ref m_attributeValue, ref m_attributeRate, true);

            RoleAttributeAgent.HandelChainRuneBuffs(m_roledata, ref m_attributeValue, ref m_attributeRate, true);
        }
        #endregion
        // Extras are added after every other source, so they are also subject to the limits
        // applied below.
        if (m_extraBase != null)
        {
            m_attributeValue.AddAttribute(m_extraBase);
        }

        if (m_extraMul != null)
        {
            m_attributeRate.AddAttribute(m_extraMul);
        }


        m_attributeValue.SetSomeAttributeLimit();
        m_attributeRate.SetSomeAttributeLimit();

        RefreshCapacity();

        // ReSetHPMP refills current HP to the new maximum before SetConfigHP may scale it down, so
        // the order matters.
        ReSetHPMP();

        SetConfigHP();
    }

    /// <summary>
    /// 设置怪物的hp
    /// </summary>
    public void SetConfigHP()
    {
        if (m_role == null)
        {
            return;
        }
        MonsterParam tempdata = m_role.GetRoomParamData();
        if (tempdata != null && tempdata.m_setHpMul)
        {
            m_role.hp = (int)(m_role.max_hp * tempdata.hpPercent);
            if (m_role.hp <= 0)
            {
                m_role.hp = 1;
            }
        }
    }

    /// <summary>
    /// 设置MOBA关卡属性修正
    /// </summary>
    /// <param name="data"></param>
    public void SetMobaLevelAttributeFix(AttributeTextToValue.ExAttributesFixData data)
    {
        m_mobaLevelFix = data;
    }

    /// <summary>
    /// 重设MAX HP MP
    /// </summary>
    public void ResetMaxHPMP()
    {
        if (m_role == null)
        {
            return;
        }
        m_role.max_hp = (int)GetRoleAttribute((int)ATTRIBUTEINDEX.HP);
        m_role.max_mp = (int)GetRoleAttribute((int)ATTRIBUTEINDEX.MP);
    }

    public void ReSetHPMP()
    {
        if (m_role == null)
        {
            return;
        }

        m_role.hp = m_role.max_hp = (int)GetRoleAttribute((int)ATTRIBUTEINDEX.HP);
        m_role.m_mp = m_role.max_mp = (int)GetRoleAttribute((int)ATTRIBUTEINDEX.MP);
    }

    /// <summary>
    /// 战前的初始化属性
    /// </summary>
    public void InitBeginBattle()
    {
        var copy = new ComAttribute();
        for (int i = 0; i < (int)ATTRIBUTEINDEX.MAX; i++)
        {
            copy.SetAttribute(i, ImplGetRoleAttribute(i, false,false));
        }
        m_baseBattleAttribute = copy;
    }

    /// <summary>
    /// 测试里面，角色战前所有属性归0，重置基本属性，包括最大血量和射速等（因为不属于buff）
    /// </summary>
    public void TestResetBaseBattleAttribute()
    {
        m_extraMul = null;
        m_extraBase = null;

        m_role.buffAgent.Reset();//测试不要buff什么的过去
        
        ImplRefreshRoleAttribute();

        InitBeginBattle();

        BaseRoleAddBuff.InitBuff(m_role);
    }

    public float GetBaseBattleAttribute(int index)
    {
        return m_baseBattleAttribute.GetAttribute(index);
    }

    public int GetRoleAttributInt(int index)
    {
        float value = GetRoleAttribute(index);
        return (int)value;
    }

    /// <summary>
    /// Scales by 100 and keeps two decimals; for example, 0.125 becomes "12.50%".
    /// </summary>
    public string GetRoleAttributPercent(int index)
    {
        float value = GetRoleAttribute(index) * 100;
        return string.Format("{0:F2}%", value);
    }


    /// <summary>
    /// Computes (base × fix + buffValue) × (1 + baseRate × fix + buffRate). For example, base 100,
    /// fix 1, buff 20, rate 0.1 and buff rate 0.2 give 120 × 1.3 = 156. Index 0 is then multiplied
    /// by m_levelHpMul when non-zero and withHpMul is true, and negative results are clamped to 0.
    /// </summary>
    float ImplGetRoleAttribute(int index, bool withHpMul=true, bool  useMobaFx=true)
    {        
        float basevalue = m_attributeValue.GetAttribute(index);
        float baserate = m_attributeRate.GetAttribute(index);
        float bufvalue;
        float bufrate;
        if (m_role == null)
        {
            bufvalue = bufrate = 0;
        }
        else if (m_role.buffAgent == null)
        {
            bufvalue = bufrate = 0;
            Debuger.LogError("m_role.buffAgent==null 这里不应该出现的");
        }
        else
        {
            bufvalue = m_role.buffAgent.BufAttributeValue().GetAttribute(index);
            bufrate = m_role.buffAgent.BufAttributeRate().GetAttribute(index);
        }
         
        float fixMul = 1;
        // The MOBA multiplier applies only inside a MOBA level with fix data set, and it scales
        // the base value and base rate but never the buff parts.
        if (useMobaFx && m_mobaLevelFix != null)
        {
            if (LevelLogicManage.instance.IsMobaLevel())
            {
                fixMul = m_mobaLevelFix.GetExAttributesFixMul(index);
            }
        }
        float value = (basevalue * fixMul + bufvalue) * (1 + baserate * fixMul + bufrate);

        if (index == 0 && value != 0 && withHpMul == true)
        {
            value *= m_levelHpMul;
        }

        if (value < 0)
        {
            value = 0;
        }

        return value;
    }
    /// <summary>
    /// 暴露上层的获取属性在这里的实现
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public float GetRoleAttribute(int index, bool withHpMul = true)
    {        
        return ImplGetRoleAttribute(index, withHpMul);
    }

    /// <summary>
    /// 角色移动速度,没有就是配置表速度*1
    /// </summary>
    /// <returns></returns>
    public float GetRoleTrueMoveSpeed()
    {
        if (m_role.baseController == null)
        {
            return 0;
        }
        if (m_role.baseController.movectrl.m_skillMoveSpeed == -1)
        {
            float speed = GetRoleAttribute((int)ATTRIBUTEINDEX.MOVE_SPEED);
             
            if( LevelLogicManage.instance.IsMainCity())
            {
                return speed * ConfigBattleLocal.instance.MainCityMoveSpeed;
            }  

            return speed;
        }
        return m_role.baseController.movectrl.m_skillMoveSpeed;
    }

    /// <summary>
    /// Reads every index through GetRoleAttribute, so the copy includes current buffs and the MOBA
    /// fix.
    /// </summary>
    public ComAttribute RoleAttributeFinalClone( bool withHpMul=true)
    {
        ComAttribute att = new ComAttribute();
        for (int i = 0; i < (int)ATTRIBUTEINDEX.MAX; i++)
        {
            att.SetAttribute(i, GetRoleAttribute(i, withHpMul));
        }
        return att;
    }

    void RefreshCapacity()
    {
        capacityAgent.RefreshCapacity();
    }

    public int GetRoleCapacity()
    {
        return capacityAgent.GetCapacity();
    }

    public bool BuffAddToSummoner(string type)
    {
        return true;
    }

    /// <summary>
    /// Each unlocked extra's buff ids go to HandelBuff. In battle mode, when the role exists, each
    /// trigger parameter also creates one trigger buff; empty parameters are logged and skipped.
    /// </summary>
    public static void HandelSkillBuffs(RoleData roledata, ref ComAttribute attributeValue, ref ComAttribute attributeRate, bool addAtribute)
    {
        if(roledata.skillLevelAgent!=null && roledata.skillLevelAgent.skilldata!=null)
        {
            foreach(var skillinfo in roledata.skillLevelAgent.skilldata.skillInfos.Values)
            {
                foreach (var data in skillinfo.m_unlockExtra)
                {
                    foreach (var bufid in data.buffid)
                    {
                        HandelBuff(roledata, bufid, ref attributeValue, ref attributeRate, addAtribute);
                    }

                    string[] param = data.GetSkillTriggerBuffParams();
                    if (roledata.role!= null&&!addAtribute&& param != null)
                    {
                        foreach(var str in param)
                        {
                            if (string.IsNullOrEmpty(str))
                            {
                                Debuger.LogError("技能升级配置表， '技能触发状态' 参数为空，技能id：" + data.skillID);
                            }
                            else
                            {
                                var skillTriggerBuff = MainThread.instance.buffManager.CreateBuff("skill_triggerBuffs",null);
                                skillTriggerBuff.SetParam(str);
                                // Raises the stack cap on the created buff's prototype, so
                                // repeated trigger buffs are not limited by stacking.
                                skillTriggerBuff.prototype.maxStackCnt = int.MaxValue;
                                roledata.role.buffAgent.AddBuffBattle(skillTriggerBuff);
                            }    
                        }                        
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// Runs only when the summoner has a soul chain; a null buff list ends the method.
    /// </summary>
    public  static void HandelSoulChainBuffs(RoleData roledata, ref ComAttribute attributeValue, ref ComAttribute attributeRate, bool addAtribute)
    {
        if (roledata.summonerData.soulChain!=null)
        {
            var buffNames = roledata.GetSoulChaineBuffs();
            if (buffNames == null)
            {
                return;
            }
            foreach (var bufName in buffNames)
            {
                HandelBuff(roledata, bufName, ref attributeValue, ref attributeRate, addAtribute);
            }
        }
    }

    /// <summary>
    /// Buffs come from the item prototype of each current fashion entry; null entries and unknown
    /// items are skipped.
    /// </summary>
    public static void HandelFashionBuffs(RoleData roledata, ref ComAttribute attributeValue, ref ComAttribute attributeRate, bool addAtribute)
    {
        if(roledata.fashionData!=null)
        {
            var fashionInfoList = roledata.fashionData.GeiCurListInfo();
            foreach(var fashionInfo in fashionInfoList)
            {
                if(fashionInfo != null)
                {
                    var fashionItemProto = MainThread.instance.itemManager.GetItemPrototype(fashionInfo.m_prop_id);
                    if(fashionItemProto != null)
                    {
                        foreach (var bufName in fashionItemProto.buffs)
                        {
                            HandelBuff(roledata, bufName, ref attributeValue, ref attributeRate, addAtribute);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Requires an initialized stage agent with a config; it processes both config buff lists and
    /// then the buffs of each stage skill that has a config.
    /// </summary>
    public static void HandelStageBuffs(RoleData roledata, ref ComAttribute attributeValue, ref ComAttribute attributeRate, bool addAtribute)
    {
        var stageAgent = roledata.stageAgent;
        if(stageAgent==null || !stageAgent.IsInit)
        {
            return;
        }

        HeroStageCfg cfg = stageAgent.GetStageCfg();
        if(cfg==null)
        {
            return;
        }

        foreach (var bufName in cfg.buffs)
        {
            HandelBuff(roledata, bufName, ref attributeValue, ref attributeRate, addAtribute);
        }

        foreach (var bufName in cfg.buffs2)
        {
            HandelBuff(roledata, bufName, ref attributeValue, ref attributeRate, addAtribute);
        }

        
        foreach(var skill in stageAgent.m_skills.Values)
        {
            HeroStageSkillCfg skillcfg = skill.GetCfg();
            if(skillcfg==null)
            {
                continue;
            }

            foreach(var bufName in skillcfg.buffs)
            {
                HandelBuff(roledata, bufName, ref attributeValue, ref attributeRate, addAtribute);
            }
        }



    }

    /// <summary>
    /// Hole ids that are null or "0" are skipped; each other id is paired with its star level to
    /// find the rune state buff.
    /// </summary>
    public static void HandelRuneBuffs(RoleData roledata, ref ComAttribute attributeValue, ref ComAttribute attributeRate, bool addAtribute)
    {
        if (roledata.summonerData == null || roledata.summonerData.runeNewData==null)
        {
            return;
        }
        RuneNewData runedata = roledata.summonerData.runeNewData;
        List<string> holeids = runedata.m_rune_hole_id;
        if (holeids != null)
        {
            foreach (string id in holeids)
            {
                if (id != null && id != "0") 
                {
                    int star = runedata.RuneStar(id);
                    RuneStateInfo info = RuneStateInfo.runeInfo(id, star);
                    if (info != null)
                    {
                        HandelBuff(roledata,info.m_state_id, ref attributeValue, ref attributeRate, addAtribute);
                    }
                }
            }
        }     
    }
    /// <summary>
    /// Equipment buffs are strengthened one at a time, and the other sources (total star, suits,
    /// awakening) are added directly.
    /// </summary>
    public static void HandelEquipBuffs(RoleData roledata,ref ComAttribute attributeValue, ref ComAttribute attributeRate, bool addAtribute)
    {
        if (roledata.equipAgent == null)
        {
            return;
        }


        int baseStar = 0;
        Dictionary<int, Equip>.ValueCollection collection = roledata.equipAgent.GetSlotEquips().Values;
        foreach (var equip in collection)
        {
            if (baseStar > (int)equip.star)
            {
                baseStar = (int)equip.star;
            }

            //装备自身buffs
            foreach (var buffName in equip.prototype.buffs)
            {
                // Fresh arrays for each buff keep the strengthen adjustment limited to that buff;
                // its contribution is added only when the strengthen lookup returns true.
                ComAttribute strengthenAttributeRate1 = new ComAttribute();
                ComAttribute strengthenAttributeValue1 = new ComAttribute();
                HandelBuff(roledata, buffName, ref strengthenAttributeValue1, ref strengthenAttributeRate1, addAtribute);

                //强化条目处理
                if (UIEquipStrengthenConfigLoad.ChangeBuffAttributeByStrength(equip.prototype.quality, (int)equip.star, strengthenAttributeValue1, strengthenAttributeRate1) == true)
                {
                    attributeValue.AddAttribute(strengthenAttributeValue1);
                    attributeRate.AddAttribute(strengthenAttributeRate1);
                }
            }
        }

        //强化总星级数效果处理
        List<string> totalStarBuff = ItemStrongTotalLoad.GetBuffsByStar(roledata.equipAgent);
        if (totalStarBuff != null)
        {
            foreach (var buffName in totalStarBuff)
            {
                HandelBuff(roledata, buffName, ref attributeValue, ref attributeRate, addAtribute);
            }
        }

        //套装效果
        List<EquipSuitConfig> suitConfigList = UIEquipSuitConfigLoad.GetConfigList(roledata.equipAgent);
        if (suitConfigList.Count > 0)
        {
            for (int j = 0; j < suitConfigList.Count; j++)
            {
                List<List<string>> suitBuffList = UIEquipSuitConfigLoad.GetConfigStateIdList(suitConfigList[j].type, suitConfigList[j].stage,suitConfigList[j].number);
                for (int k = 0; k < suitBuffList.Count; k++)
                {
                    for (int n = 0; n < suitBuffList[k].Count; n++)
                    {
                        HandelBuff(roledata, suitBuffList[k][n], ref attributeValue, ref attributeRate, addAtribute);
                    }
                }
            }
        }

        //装备英雄觉醒效果
        List<string> stateIdList = UIEquipAwakenAttriConfigLoad.GetHeroAwakenBuffList(roledata.equipAgent);
        if (stateIdList.Count > 0)
        {
            foreach (var buffName in stateIdList)
            {
                HandelBuff(roledata, buffName, ref attributeValue, ref attributeRate, addAtribute);
            }
        }
    }

    /// <summary>
    /// Uses the current title id; null and empty state ids are skipped.
    /// </summary>
    public static void HandelTitleNameBuffs(RoleData roledata, ref ComAttribute attributeValue, ref ComAttribute attributeRate, bool addAtribute)
    {
        if (roledata.summonerData == null || roledata.summonerData.runeNewData == null)
        {
            return;
        }
        TitileNameData titleData = roledata.summonerData.titleData;
        TitileNameInfo titleInfo = TitileNameInfo.GetTitleInfo(titleData.m_currentId);
        if (titleInfo != null)
        {
           foreach (var stateId in titleInfo.titleStateId)
           {
                if (stateId != null && stateId != string.Empty)
                {
                    HandelBuff(roledata, stateId, ref attributeValue, ref attributeRate, addAtribute);
                }
            }
        }
    }

    /// <summary>
    /// Each chain id's info is looked up, and entries with no info are skipped.
    /// </summary>
    public static void HandelChainRuneBuffs(RoleData roledata, ref ComAttribute attributeValue, ref ComAttribute attributeRate, bool addAtribute)
    {
        if (roledata.summonerData == null || roledata.summonerData.runeNewData == null)
        {
            return;
        }
        UIRuneChainData runeChainData = roledata.summonerData.runeChainData;
        List<UIRuneChainData.ChainIdAndNum> chainIdList = runeChainData.m_chainIdList;
        for (int i = 0; i < chainIdList.Count; i++)
        {
            UIRuneChainInfo runeChainInfo = UIRuneChainInfo.GetInfoWithId(chainIdList[i].chainId);
            if (runeChainInfo != null)
            {
                HandelBuff(roledata, runeChainInfo.m_stateId, ref attributeValue, ref attributeRate, addAtribute);
            }
        }
    }

    /// <summary>
    /// A buff counts as an attribute buff only when its type string matches exactly.
    /// </summary>
    public static bool IsAttributeBuff(BuffPrototype prototype)
    {
       

        return prototype.type == "增减属性";
    }

    /// <summary>
    /// Unknown buff ids are ignored. Fold mode adds only attribute buffs that apply to all skills
    /// into the arrays; battle mode adds every other buff to the role's buff agent, so each buff is
    /// handled by exactly one of the two passes. Battle mode needs roledata.role to be set.
    /// </summary>
    private static void  HandelBuff(RoleData roledata,string buffid,ref ComAttribute attributeValue, ref ComAttribute attributeRate, bool addAtribute)
    {
        BuffPrototype prototype = MainThread.instance.buffManager.GetBuffPrototype(buffid);
        if (prototype == null)
        {
            return;
        }
        bool isAttributeBuff = IsAttributeBuff(prototype);
        if (addAtribute)
        {
            if (isAttributeBuff && prototype.isAllSkill)
            {
                BuffChangeAttribute.AddBuffToAttribute(buffid, attributeValue, attributeRate);                
            }
        }
        else
        {
            if (!isAttributeBuff)
            {

                Buff buff = MainThread.instance.buffManager.Create(prototype, null);
                roledata.role.buffAgent.AddBuffBattle(buff);
            }
            else if (!prototype.isAllSkill)
            {               
                Buff buff = MainThread.instance.buffManager.Create(prototype, null);
                roledata.role.buffAgent.AddBuffBattle(buff);
            }
        }

    }
    
    /// <summary>
    /// Recomputes the attributes and then builds a per-source breakdown. Each source runs in fold
    /// mode into the scratch arrays sv and sr, which are reset between sources so the sections do
    /// not mix.
    /// </summary>
    public void PrintAttribute()
    {
        string str = string.Empty;
        SummonerData summerData = m_roledata.summonerData;
        BaseRole role = m_roledata.role;

        ImplRefreshRoleAttribute();
        str += "\r\n最终属性\r\n" + RoleAttributeFinalClone();

        var valueAll = m_attributeValue.Clone();
        str += "\r\n值总和\r\n" + valueAll.AddAttribute(m_role.buffAgent.BufAttributeValue());
        var rateAll = m_attributeRate.Clone();
        str += "\r\n率总和\r\n" + rateAll.AddAttribute(m_role.buffAgent.BufAttributeRate());


        ComAttribute sv = new ComAttribute();
        ComAttribute sr = new ComAttribute();
        HandelSkillBuffs(role.m_roledata,ref sv,ref sr,true);
        str += "\r\n技能属性值\r\n" + sv;
        str += "\r\n技能属性率\r\n" + sr;
        sv.Reset();
        sr.Reset();

       
        HandelFashionBuffs(role.m_roledata, ref sv, ref sr, true);
        if (m_roledata.fashionData != null)
        {
            sv.AddAttribute(m_roledata.fashionData.GetAttribute());
        }
        str += "\r\n时装属性值\r\n" + sv;
        str += "\r\n时装属性率\r\n" + sr;
        sv.Reset();
        sr.Reset();


        HandelRuneBuffs(role.m_roledata,ref sv,ref sr,true);
        str += "\r\n符文属性值\r\n" + sv;
        str += "\r\n符文属性率\r\n" + sr;
        sv.Reset();
        sr.Reset();

        HandelEquipBuffs(role.m_roledata,ref sv,ref sr,true);
        if (m_roledata.equipAgent != null)
        {
            sv.AddAttribute(m_roledata.equipAgent.ImplRefreshAttribut());
        }
        str += "\r\n装备属性值\r\n" + sv;
        str += "\r\n装备属性率\r\n" + sr;
        sv.Reset();
        sr.Reset();

        HandelSoulChainBuffs(role.m_roledata, ref sv, ref sr, true);
        str += "\r\n斗魂链接属性值\r\n" + sv;
        str += "\r\n斗魂链接属性率\r\n" + sr;
        sv.Reset();
        sr.Reset();

        HandelStageBuffs(role.m_roledata, ref sv, ref sr, true);
        str += "\r\n英雄进阶属性值\r\n" + sv;
        str += "\r\n英雄进阶属性率\r\n" + sr;
        sv.Reset();
        sr.Reset();

        HandelTitleNameBuffs(role.m_roledata, ref sv, ref sr, true);
        str += "\r\n称号属性值\r\n" + sv;
        str += "\r\n称号号属性率\r\n" + sr;
        sv.Reset();
        sr.Reset();
        // Only the rate section is recorded for rune chains; the value array is not reset after
        // this step.
        HandelChainRuneBuffs(role.m_roledata, ref sv, ref sr, true);
        str += "\r\n符文连携属性率\r\n" + sr;
        sr.Reset();


        str += "\r\n附加属性值\r\n" + (m_extraBase != null ? m_extraBase.ToString() : "空");
        str += "\r\n附加属性率\r\n" + (m_extraMul != null ? m_extraMul.ToString() : "空");
        str += "\r\n状态属性值\r\n" + m_role.buffAgent.BufAttributeValue();
        str += "\r\n状态属性率\r\n" + m_role.buffAgent.BufAttributeRate();
    }
    /// <summary>
    /// Writes one index of m_testAttribute.
    /// </summary>
    public void SetTestAttribute(int index, float v)
    {
        m_testAttribute.SetAttribute(index, v);
    }
}
