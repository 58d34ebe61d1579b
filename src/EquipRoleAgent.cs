/*
 * Manages the equipment worn by one role: a dictionary from slot index, starting at 1, to Equip,
 * plus sub-agents that are each constructed with a reference to this agent. PutOn and PutOff keep
 * Equip.roleData pointing at the wearer, so equip setters can call
 * RefreshEquipAttributeAddShowChange, which forwards to the role's attribute agent. Capacity
 * methods sum per-equip, suit and awaken contributions from config tables, and ImplRefreshAttribut
 * adds up the equips' attributes. Init rebuilds the slots from a list of equip ids and refreshes
 * once at the end.
 */
using System.Collections.Generic;
using UnityEngine;

public class EquipRoleAgent
{
    private RoleData roleData;

    public ItemStrongTotalLoad.StrongTotleInfo curStrongTotalInfo;//当前装备强化信息

    public EquipForgeAgent m_forgeAgentNew;//装备锻造
    public EquipUpgradeAgent m_upgradeAgentNew;//装备进阶天命进阶
    public EquipResolve m_resolveAgentNew;//神器熔解
    public EquipStrengthAgent m_strengthAgentNew;//装备强化
    public EquipForwardAgent m_forwardAgentNew;//装备投注
    public EquipAwakenAgent m_AwakenAgentNew;//装备觉醒
    public ItemForgeAgent m_forgeAgent;

    //如果装备强化自动购买，则需要临时存下来合成结果函数
    RequestServerCallBack requsetServerCallBack;    //购买成功才会调用的回调
    /// <summary>
    /// Stored by RequestBuyMatrials together with its callback. While that callback is non-null,
    /// further purchase requests are refused.
    /// </summary>
    Dictionary<string, int> needBuys;    //需要去服务器购买的东西

    public EquipRoleAgent(RoleData roleData)
    {
        // The field initializer already creates this dictionary; the constructor assigns a fresh
        // one before any sub-agent is built.
        m_slotsEquip = new Dictionary<int, Equip>();
        this.roleData = roleData;
        m_forgeAgentNew = new EquipForgeAgent(this);
        m_upgradeAgentNew = new EquipUpgradeAgent(this);
        m_resolveAgentNew = new EquipResolve(this);
        m_strengthAgentNew = new EquipStrengthAgent(this);
        m_forwardAgentNew = new EquipForwardAgent(this); ;
        m_AwakenAgentNew = new EquipAwakenAgent(this);
        m_forgeAgent = new ItemForgeAgent(this);
    }

    //key为slot索引，从1开始
    private Dictionary<int, Equip> m_slotsEquip = new Dictionary<int, Equip>();
    #region 穿脱装备
    /// <summary>
    /// Sets the back-link first, then empties the slot through PutOff with refresh off. That clears
    /// the previous occupant's roleData and avoids a second attribute refresh.
    /// </summary>
    public void PutOn(int slotid, Equip equip, bool refreshAttri = true)
    {
        Equip oldEquip = null;
        equip.roleData = roleData;
        PutOff(slotid, false);
        if (m_slotsEquip.TryGetValue(slotid, out oldEquip))
        {
            m_slotsEquip[slotid] = equip;
        }
        else
        {
            m_slotsEquip.Add(slotid, equip);
        }

        if (refreshAttri)
        {
            RefreshEquipAttributeAddShowChange();
        }

        // Wings are updated even when refreshAttri is false, so Init still updates wings once per
        // equip it puts on.
        WingsManage.AddWingsAfterChangeEquip(roleData);
    }

    public void PutOff(int slotid, bool refreshAttri = true)
    {
        // An empty slot is a no-op, with no attribute refresh and no wings update.
        if (m_slotsEquip.ContainsKey(slotid))
        {
            // Clearing the back-link stops later setters on the removed equip from refreshing this
            // role.
            m_slotsEquip[slotid].roleData = null;
            m_slotsEquip[slotid] = null;
            m_slotsEquip.Remove(slotid);
            if (refreshAttri)
            {
                RefreshEquipAttributeAddShowChange();
            }

            WingsManage.AddWingsAfterChangeEquip(roleData);
        }
    }
    #endregion
    #region 装备遍历

    /// <summary>
    /// Returns the live dictionary, not a copy. Changing it while a caller iterates it, for example
    /// through PutOn or PutOff, makes that enumeration throw InvalidOperationException.
    /// </summary>
    public Dictionary<int, Equip> GetSlotEquips()
    {
        return m_slotsEquip;
    }
    #endregion
    #region 装备战力计算
    /// <summary>
    /// 装备战力
    /// </summary>
    public float GetEquipCapacityValue()
    {
        // Sums CountEquipValue over the worn equipment, giving 0 when nothing is worn.
        float result = 0f;
        foreach (var slotEquipInfo in m_slotsEquip)
        {
            result += CountEquipValue(slotEquipInfo.Value);
        }
        return result;
    }

    /// <summary>
    /// 装备强化战力
    /// </summary>
    public float GetEquipCapacityRate()
    {
        // Each equip adds its prototype BonusRatio times the strengthen attriRateUp, which counts
        // as 1 when no config row exists. For example, 0.05 × 1.2 adds 0.06.
        float result = 0f;
        foreach (var slotEquipInfo in m_slotsEquip)
        {
            float upRate = 1;
            var strengthConfigInfo = UIEquipStrengthenConfigLoad.GetStrengthByKey(slotEquipInfo.Value.prototype.quality, slotEquipInfo.Value.star);
            if (strengthConfigInfo != null)
            {
                upRate = strengthConfigInfo.attriRateUp;
            }
            result += ItemPrototypeLoad.GetItemPrototype(slotEquipInfo.Value.itemid).BonusRatio * upRate;
        }
        return result;
    }

    /// <summary>
    /// 装备套装加成战力
    /// </summary>
    public float GetSuitCapacityValue()
    {
        float result = 0;
        // Suit rows come from UIEquipSuitConfigLoad based on this agent's worn set. Each row adds
        // the value for its type, stage and number.
        List<EquipSuitConfig> configInfos = UIEquipSuitConfigLoad.GetConfigList(this);
        foreach (var configInfo in configInfos)
        {
            result += UIEquipSuitConfigLoad.GetSuitUpCapacityValue(configInfo.type, configInfo.stage, configInfo.number);
        }
        return result;
    }
    /// <summary>
	/// 装备套装加成战力
	/// </summary>
    public float GetSuitCapacityRate()
    {
        float result = 0;
        List<EquipSuitConfig> configInfos = UIEquipSuitConfigLoad.GetConfigList(this);
        foreach (var configInfo in configInfos)
        {
            result += UIEquipSuitConfigLoad.GetSuitUpCapacityRate(configInfo.type, configInfo.stage, configInfo.number);
        }
        return result;
    }

    /// <summary>
    /// 装备觉醒属性增加战力值
    /// </summary>
    public float GetAwakenCapacityValue()
    {
        // Counts only applied awaken entries. Pending newAwakenData on each equip does not
        // contribute.
        float result = 0;
        foreach (Equip euip in m_slotsEquip.Values)
        {
            foreach (AwakenData awakenData in euip.equipAwakenDataDic.Values)
            {
                result += UIEquipAwakenAttriConfigLoad.Get(awakenData.type, awakenData.quality, awakenData.level).capacityValue;
            }
        }
        return result;
    }
    /// <summary>
	/// 装备套装觉醒加成战力
	/// </summary>
    public float GetAwakenCapacityRate()
    {
        float result = 0;
        foreach (Equip equip in m_slotsEquip.Values)
        {
            foreach (AwakenData awakenData in equip.equipAwakenDataDic.Values)
            {
                result += UIEquipAwakenAttriConfigLoad.Get(awakenData.type, awakenData.quality, awakenData.level).capacityRate;
            }
        }
        return result;
    }


    //当装备穿脱和强化之后都通知下属性更新
    public void RefreshEquipAttributeAddShowChange(bool isShow = true)
    {
        //通知属性
        roleData.m_attriAgent.RefreshRoleAttribute(isShow);
    }

    public string GetRoleID()
    {
        return roleData.roleid;
    }

    /// <summary>
    /// value = strengthen ratio × capacityFix × (initialValue + qualityFix × levelFix ×
    /// zhandouliqualityFix) × forward ratio. For example, 1 × 2 × (100 + 1.5 × 10 × 2) × 1 = 260.
    /// </summary>
    private float CountEquipValue(Equip equip)
    {
        //1、得特定参数
        float capacityFix = ConfigBattle.instance.m_capacityFix;    //战力修正系数
        float initialValue = ItemPrototypeLoad.GetItemPrototype(equip.itemid).InitialValue;//基础战力
        ItemQuality itemQuality = ItemQualityLoad.Get(equip.prototype.quality);
        float qualityFix = itemQuality.qualityFix;//品质修正
        float zhandouliqualityFix = itemQuality.zhandouliqualityFix;
        float levelFix = AttributeLevelParam.GetRoleLevelParam(equip.level);//等级修正

        //2、按照战力公式计算战力
        float value = UIEquipStrengthenConfigLoad.GetStrengthAttriUpRatio(equip.prototype.quality, equip.star)
            * capacityFix * (initialValue + qualityFix * levelFix * zhandouliqualityFix)
            * UIEquipForwardConfigLoad.GetUpRatio(equip.forwardType, equip.forwardLevel);
        return value;
    }
    #endregion
    #region 装备属性计算
    /// <summary>
    /// 计算当前装备属性信息
    /// </summary>
    public ComAttribute ImplRefreshAttribut()
    {
        // Adds a clone of each equip's cached attribute into a new ComAttribute, skipping null
        // slot values. An empty slot set gives an empty attribute.
        ComAttribute attri = new ComAttribute();
        foreach (var slotEquipInfo in m_slotsEquip)
        {
            if (slotEquipInfo.Value != null)
            {
                attri.AddAttribute(slotEquipInfo.Value.GetAttribute());
            }
        }
        return attri;
    }
    #endregion
    /// <summary>
    /// Array index i maps to slot i + 1. Entries that do not parse as int, or that equal -1, or
    /// whose id the summoner does not own leave that slot empty.
    /// </summary>
    public void Init(string[] equipStr)
    {
        //即使是为空，也要清除已有的
        m_slotsEquip.Clear();
        for (int i = 0; i < equipStr.Length; i++)
        {
            int equipid;
            if (!int.TryParse(equipStr[i], out equipid) || equipid == -1)
            {
                continue;
            }
            Equip equip = roleData.summonerData.equip.GetEquip(equipid);
            if (equip != null)
            {
                // Refresh is off per equip so that the single refresh after the loop, with isShow
                // false, covers all of them.
                PutOn(i + 1, equip, false);
            }
        }
        RefreshEquipAttributeAddShowChange(false);
    }

    #region 与策划的溢价、消耗相关
    /// <summary>
    /// 通过物品id获得基础合成价格
    /// </summary>
    public float GetBaseValueById(string itemid)
    {
        return -1f;
    }
    /// <summary>
    /// 通过装备的阶级获取添加率
    /// </summary>
    public float GetAddRateByLevel(int slotid, int level)
    {
        return -1f;
    }
    #endregion
    #region 购物流程中自动购买东西相关
    /// <summary>
    /// 请求购买材料
    /// </summary>
    /// <param name="callBack">购买完成的回调函数</param>
    /// <param name="needBuys">需要购买的信息</param>
    /// <param name="matrials">这些材料不可购买</param>
    public void RequestBuyMatrials(EquipRoleAgent.RequestServerCallBack callBack, Dictionary<string, int> needBuys, List<string> matrials)
    {
        //如果已有自动购买不继续进行
        if (this.requsetServerCallBack != null)
        {
            // While a purchase is pending, a hint is shown and the new request is dropped; the
            // stored callback and needBuys are left unchanged.
            MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("购买处理中..."));
            return;
        }

        this.requsetServerCallBack = callBack;
        this.needBuys = needBuys;
    }

    //物品购买控制脚本，第二个参数为购买的物品信息，有几个就将需要购买的物品数量减几
    //该函数用于装备合成时 物品数量限制为1
    //物品分解时，该函数不条用
    public delegate void RequestServerCallBack(Dictionary<string, int> needBuys);
    #endregion
}
