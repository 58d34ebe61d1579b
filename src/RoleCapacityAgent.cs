/*
 * Computes a role's combat capacity from its data. RefreshCapacity adds the flat contributions,
 * multiplies that sum by one plus the sum of all bonus rates, and stores the truncated result in
 * an anti-cheat int that GetCapacity returns. The stored value only changes when RefreshCapacity
 * is called again after the role's data changes.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class RoleCapacityAgent
{
    private RoleData m_roledata;
    /// <summary>
    /// Obscured int from the anti-cheat library; GetCapacity converts it back to a plain int
    /// implicitly.
    /// </summary>
    public ObscuredInt m_capacity = 0;

    public RoleCapacityAgent(RoleData roledata)
    {
        m_roledata = roledata;
    }

    public void RefreshCapacity()
    {
        // With no role data, the previous capacity is kept rather than reset to zero.
        if (m_roledata == null) return;
         
        // Base term: the prototype's base capacity plus a parameter looked up by summoner level,
        // scaled by the global capacity fix.
        float baseValue = (m_roledata.m_rolePrototype.baseCapacity + AttributeLevelParam.GetRoleLevelParam(m_roledata.summonerData.level))*ConfigBattle.instance.m_capacityFix;
        float equipValue = m_roledata.equipAgent.GetEquipCapacityValue(); // 装备提供战力
        float fashionValue = m_roledata.fashionData.GetCapacityValue(); //时装提供战力
        float stageValue = m_roledata.stageAgent.GetCapacityValue(); //觉醒
        float titleValue = m_roledata.summonerData.titleData.GetCapacityValue(); //称号提供战力
        float suitValue = m_roledata.equipAgent.GetSuitCapacityValue(); //套装提供的战力值增加
        float soultSuitValue = m_roledata.summonerData.soulChain.GetSuitCapacityValue(m_roledata.roleid); //罡气套装提供的战力值增加
        float awakenValue = m_roledata.equipAgent.GetAwakenCapacityValue(); // 装备增加觉醒提供战力
        float equipRate = m_roledata.equipAgent.GetEquipCapacityRate();
        float soulRate = m_roledata.summonerData.soulChain.getCapacityRate(m_roledata.roleid);
        float runeRate = m_roledata.summonerData.runeNewData.GetRuneBattleBonusRate();

        float skillRate = m_roledata.skillLevelAgent.GetCapacityRate();
        float fashionRate = m_roledata.fashionData.GetCapacityRate();
        float stageRate = m_roledata.stageAgent.GetCapacityRate();
        float strongRate = ItemStrongTotalLoad.GetCapacityRate(m_roledata.equipAgent); //乾坤鼎精炼加成
        float suitRate = m_roledata.equipAgent.GetSuitCapacityRate(); //套装提供战力加成
        float titleRate = m_roledata.summonerData.titleData.GetCapacityRate(); //称号提供战力加成
        float runeChainRate = m_roledata.summonerData.runeChainData.GetRuneChainBattleBonusRate();
        float awakenRate = m_roledata.equipAgent.GetAwakenCapacityRate();

        // Rates are added together, not compounded. A flat sum of 1000 with rates 0.1 and 0.2
        // gives 1000 * (1 + 0.1 + 0.2) = 1300.
        float allValue = (baseValue + equipValue + fashionValue + stageValue + titleValue + suitValue + soultSuitValue+ awakenValue)
            * (1 + equipRate + soulRate + runeRate + skillRate + fashionRate + stageRate + strongRate + titleRate + suitRate + runeChainRate + awakenRate);
        // The cast truncates toward zero, so 1299.9 is stored as 1299.
        m_capacity = (int)allValue;
    }

    public int GetCapacity()
    {
        return m_capacity;
    }
}
