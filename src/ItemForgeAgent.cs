/// <summary>
/// 道具录入代理
/// </summary>
using UnityEngine;

public class ItemForgeAgent
{
    public EquipRoleAgent m_equipAgent;

    public ItemForgeAgent(EquipRoleAgent equipAgent) 
    {
        m_equipAgent = equipAgent;
    }

    /// <summary>
    /// 获取可以升级提示状态
    /// </summary>
    /// <returns>可以升级状态</returns>
    public bool GetHintState(int slotIndex)
    {
        // An empty slot never shows a hint.
        if (m_equipAgent.GetSlotEquips().ContainsKey(slotIndex) == false)
        {
            return false;
        }
        int type = m_equipAgent.GetSlotEquips()[slotIndex].prototype.type;
        float baseValue = m_equipAgent.GetBaseValueById(m_equipAgent.GetSlotEquips()[slotIndex].itemid);
        // Looks for a recipe of the same item type whose target has a strictly higher base value
        // than the equipped item and whose materials are all in the bag. For example, with base
        // 100 equipped, a target of 150 with materials present gives true, while a target of 100
        // is skipped.
        foreach(ItemEvolve itemEvolve in ItemEvolveLoad.itemEvolves.Values)
        {
            if (m_equipAgent.GetBaseValueById(itemEvolve.targetItemId) <= baseValue || itemEvolve.type != type)
            {
                continue;
            }
            if(itemEvolve.IsCanEvolve(GameData.instance.summoner.bag.GetBag()) == true
                && itemEvolve.isUnlock() == true)
            {
                return true;
            }
        }
        return false;
    }
}
